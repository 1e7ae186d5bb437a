// The device's part for the Android app: boots the stand-in phone (stubs/Android) with the app
// installed and launches its MainLauncher activity, as tapping the app's icon does. The phone
// prints each activity, dialog and toast it shows. What the user does is read from standard
// input, one command a line, until the input ends or the app closes ("help" lists them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using Android.App;
using Android.Emulation;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;
using FoodSafety.Core.ViewModels;
using FoodSafety.Core.ViewModels.Helpers;
using FoodSafety.Core.ViewModels.Tab;
using SignaturePad;
using ZXing.Mobile;
using Task = FoodSafety.Core.Models.Task;

namespace FoodSafety.Droid.Start
{
    public static class Program
    {
        /// <summary>
        /// Printed as is by the help command. The examples name commands, properties and rows that
        /// Act and Rows look up by reflection and by name, so renaming a view-model member leaves
        /// this text out of step.
        /// </summary>
        const string Help =
            "type <text>         type into the field of the dialog in front\n" +
            "press <button>      press a button of the dialog in front (e.g. press Test, press OK)\n" +
            "pick <entry>        pick an entry of the dialog's list (e.g. a company)\n" +
            "menu <item>         pick an item of the context menu, else of the screen's options\n" +
            "                    menu (e.g. menu Settings, menu Invalidate task)\n" +
            "set <Name> <value>  what a bound field does: set the screen's view-model property\n" +
            "                    (e.g. set UserName emma)\n" +
            "do <Name> [row]     what a bound button or row does: run the command a row binds\n" +
            "                    (a task number, a step number of the task shown, a category,\n" +
            "                    a target type or target; a target's switch flips first), else the\n" +
            "                    screen's (on the main screen, the tab's) command, for that row\n" +
            "                    (e.g. do LoginCommand, do ShowTaskCommand 1001, do AssignCommand\n" +
            "                    1008, do ScanCheckCommand 2, do ManagerSignCommand Food,\n" +
            "                    do TargetInvertActivity Freezer 2)\n" +
            "tab <label>         bring a tab to the front (e.g. tab Open)\n" +
            "hold <row>          long-press a row of the list in front (e.g. hold 1009)\n" +
            "tap <view id>       tap a view of the screen or dialog by its layout id\n" +
            "                    (e.g. tap manager_title_date_selector, the manager's date)\n" +
            "date <yyyy-mm-dd>   set the date picker in front\n" +
            "scan <code>         hold a code in front of the camera for the next scan\n" +
            "sign                draw a stroke on the signature pad\n" +
            "back                press Back\n" +
            "network on|off      switch the phone's network\n" +
            "screen              show what the screen shows: its list, button and dialog\n" +
            "quit";

        /// <summary>Boots the stand-in phone with the app and launches its MainLauncher activity.</summary>
        public static Device Boot(string dataFolder = null)
        {
            // Loads the app from the assembly that holds Setup, and passes dataFolder on
            // unchanged, null included.
            var device = Device.Boot(typeof(Setup).Assembly, dataFolder);
            // Main's loop runs only while a top activity exists, so the launch has to happen
            // before the first command is read.
            device.LaunchMainActivity();
            return device;
        }

        public static void Main(string[] args)
        {
            using (var device = Boot())
            {
                Console.WriteLine("[device] data folder " + device.DataFolder + "; type help for the commands");
                // The loop ends in three cases: the app closes its last activity, ReadLine returns
                // null at end of input, or the user types quit.
                while (device.TopActivity != null)
                {
                    // The prompt is left out when input is piped, so a script's output holds only
                    // the device's own lines.
                    if (!Console.IsInputRedirected)
                        Console.Write("> ");
                    var line = Console.ReadLine();
                    if (line == null || line.Trim() == "quit")
                        break;
                    // A failing command only prints its message and the loop continues. A typo or
                    // a missing dialog does not end the session.
                    try
                    {
                        Act(device, line.Trim());
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("[start] " + e.Message);
                    }
                }
            }
        }

        /// <summary>Does what one command line says, as the user would on the phone.</summary>
        public static void Act(Device device, string line)
        {
            // Splits only at the first space, so the argument keeps its inner spaces: "set
            // UserName emma jones" gives the command "set" and the argument "UserName emma jones".
            var parts = line.Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                // An empty line does nothing instead of being reported as an unknown command.
                case "":
                    break;
                case "help":
                    Console.WriteLine(Help);
                    break;
                case "type":
                    // Fails before typing anything if no dialog is showing or the dialog in front
                    // has no field.
                    device.TypeText(device.ShowingDialog?.Field ?? throw new InvalidOperationException("No dialog with a field is showing"), argument);
                    break;
                case "press":
                    device.PressButton(argument);
                    break;
                case "pick":
                    device.PickItem(argument);
                    break;
                case "menu":
                    // A showing context menu takes precedence. The activity's options menu is read
                    // only when there is none, and that read goes through device.Run like the
                    // other reads of screen state.
                    var menu = device.ShowingContextMenu ?? device.Run(() => device.TopActivity.OptionsMenu);
                    // Items are matched by exact title, and the first match wins.
                    var item = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).FirstOrDefault(i => i.Title == argument)
                        ?? throw new InvalidOperationException("The menu has no item " + argument);
                    // Checks ShowingContextMenu again to tell which menu was used, because each
                    // kind of menu is picked through its own device call.
                    if (menu == device.ShowingContextMenu)
                        device.PickContextMenuItem(item.ItemId);
                    else
                        device.PickMenuItem(item.ItemId);
                    break;
                case "set":
                    var nameAndValue = argument.Split(new[] { ' ' }, 2);
                    // Looks the property up on the activity's view model, not on the tab's. On the
                    // main screen, set therefore reaches the screen's view model and not the
                    // current tab's.
                    var property = ViewModel(device).GetType().GetProperty(nameAndValue[0])
                        ?? throw new InvalidOperationException("The view model has no property " + nameAndValue[0]);
                    // The value is always passed as a string, so reflection throws for a property
                    // of any other type, and Main prints that error. A missing value sets the
                    // empty string.
                    device.Run(() => property.SetValue(ViewModel(device), nameAndValue.Length > 1 ? nameAndValue[1] : ""));
                    break;
                case "do":
                    var nameAndRow = argument.Split(new[] { ' ' }, 2);
                    // On the main screen this is the current tab's view model; elsewhere it is the
                    // activity's.
                    var screen = device.Run(() => ScreenViewModel(device));
                    // Row throws when the name matches no row. Without a second word, row stays
                    // null and the screen's command runs with a null parameter.
                    var row = nameAndRow.Length > 1 ? Row(screen, nameAndRow[1]).row : null;
                    // A row runs the command it binds itself; else the screen's command runs for the row.
                    var owner = row?.GetType().GetProperty(nameAndRow[0]) != null ? row : screen;
                    // A property that exists but does not hold an ICommand is treated as missing,
                    // and the error names the row or the view model, whichever owner was chosen.
                    var command = owner.GetType().GetProperty(nameAndRow[0])?.GetValue(owner) as ICommand
                        ?? throw new InvalidOperationException("The " + (owner == row ? "row" : "view model") + " has no command " + nameAndRow[0]);
                    device.Run(() =>
                    {
                        // A target's switch flips the Inactive it binds, then runs its command.
                        if (owner is WrappedTargetType type)
                            type.TargetType.Inactive = !type.TargetType.Inactive;
                        if (owner is WrappedTargetField target)
                            target.TheField.Inactive = !target.TheField.Inactive;
                        // A command the row binds itself gets null. A screen command gets the row
                        // object, which is a group header or a child row, or null when no row was
                        // named.
                        command.Execute(owner == row ? null : row);
                    });
                    break;
                case "tab":
                    // Null from Tabs means the screen has no TabHost, so this fails everywhere
                    // except the main screen.
                    var widget = Tabs(device)?.TabWidget ?? throw new InvalidOperationException("The screen has no tabs");
                    // Tabs are found by their label text: "tab Open" matches a label reading
                    // "Open" or "Open Tab", and the first match is clicked.
                    device.Click(Enumerable.Range(0, widget.ChildCount).Select(widget.GetChildAt).OfType<TextView>()
                        .FirstOrDefault(t => t.Text == argument || t.Text == argument + " Tab") ?? throw new InvalidOperationException("No tab " + argument));
                    break;
                case "hold":
                    // The row is resolved in the view model first, so a name that matches no row
                    // fails before the list is searched.
                    var held = Row(device.Run(() => ScreenViewModel(device)), argument);
                    // Off the main screen ScreenFragment is null, so Views yields nothing and the
                    // command fails. Otherwise the first expandable list in the fragment's view
                    // tree receives the long-press.
                    var list = Views(ScreenFragment(device)?.View).OfType<ExpandableListView>().FirstOrDefault() ?? throw new InvalidOperationException("The screen has no list to long-press");
                    // A group header, whose child index is -1, is packed as a group position.
                    // Every other row is packed as child index within its group, so "hold 1009" on
                    // the third task of the second category packs group 1, child 2.
                    device.LongPress(list, new ExpandableListView.ExpandableListContextMenuInfo(null, held.child < 0
                        ? ExpandableListView.GetPackedPositionForGroup(held.group) : ExpandableListView.GetPackedPositionForChild(held.group, held.child), 0));
                    break;
                case "tap":
                    // Resolves the layout name to an id at run time, with no package given.
                    var id = device.Resources.GetIdentifier(argument, "id", null);
                    // The dialog in front is searched before the activity, so when both have a
                    // view with this id, the dialog's view is tapped.
                    device.Click(device.ShowingDialog?.FindViewById(id) ?? device.TopActivity?.FindViewById(id) ?? throw new InvalidOperationException("No view " + argument));
                    break;
                case "date":
                    // Only the exact yyyy-MM-dd form parses; any other text throws and Main
                    // reports it.
                    var date = DateTime.ParseExact(argument, "yyyy-MM-dd", null);
                    var picker = device.ShowingDialog as DatePickerDialog ?? throw new InvalidOperationException("No date picker is showing");
                    // DatePicker counts months from 0, so month 3 of the parsed date is passed as
                    // 2, while year and day go through unchanged.
                    device.Run(() => picker.DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day));
                    break;
                case "scan":
                    // The code is handed to the scanner class before the app asks for it, as the
                    // help text describes for the next scan.
                    MobileBarcodeScanner.Present(argument);
                    break;
                case "sign":
                    // Looks only in the top activity, so a pad inside a dialog is not found.
                    var pad = device.TopActivity?.FindViewById<SignaturePadView>(Resource.Id.SignaturePadView) ?? throw new InvalidOperationException("No signature pad is showing");
                    // Draws the same fixed three-point stroke every time, inside device.Run like
                    // the other changes to views.
                    device.Run(() => pad.AddStroke(new PointF(100, 300), new PointF(700, 100), new PointF(1500, 450)));
                    break;
                case "back":
                    device.PressBack();
                    break;
                case "network":
                    // Any argument other than exactly "on", including a typo, switches the network
                    // off.
                    device.NetworkConnected = argument == "on";
                    break;
                case "screen":
                    var tabs = Tabs(device);
                    // Unlike ViewModel, this yields null rather than throwing when the screen has
                    // no view model, so screen still prints a status line.
                    var shown = device.Run(() => ScreenFragment(device)?.ViewModel ?? (device.TopActivity as IMvxAndroidView)?.ViewModel);
                    var options = device.Run(() => device.TopActivity?.OptionsMenu);
                    // Builds a single status line from the parts that apply: tabs with the current
                    // tag, the manager's date, the check screen's button text, the signature pad
                    // state, the options menu, the dialog and the context menu. Each part that
                    // does not apply adds nothing.
                    Console.WriteLine("[screen] " + device.TopActivity?.GetType().Name + ": " + device.TopActivity?.Title
                        + (tabs == null ? "" : " | tabs " + string.Join(", ", Enumerable.Range(0, tabs.TabWidget.ChildCount)
                            .Select(i => ((TextView)tabs.TabWidget.GetChildAt(i)).Text)) + " (current " + tabs.CurrentTabTag + ")")
                        + (shown is ManagerTabViewModel day ? " | date " + day.ManagerShortDateText : "")
                        + (shown is EmployeeTaskViewModel check ? " | button " + check.DoneButtonText : "")
                        + (shown is SignatureViewModel ? " | pad " + (device.TopActivity.FindViewById<SignaturePadView>(Resource.Id.SignaturePadView).IsBlank ? "blank" : "signed") : "")
                        + (options == null || options.Size() == 0 ? "" : " | menu " + string.Join(", ", Enumerable.Range(0, options.Size()).Select(i => options.GetItem(i).Title)))
                        + (device.ShowingDialog == null ? "" : " | dialog " + device.ShowingDialog)
                        + (device.ShowingContextMenu == null ? "" : " | context menu " + device.ShowingContextMenu.HeaderTitle + " "
                            + string.Join(", ", device.ShowingContextMenu.Items.Select(i => i.Title))));
                    // Rows are listed only when the screen has a view model. Group headers, whose
                    // child index is -1, print flush left, and their rows print indented by two
                    // spaces.
                    foreach (var (name, shownRow, _, child) in shown == null ? Enumerable.Empty<(string, object, int, int)>() : device.Run(() => Rows(shown).ToList()))
                        Console.WriteLine("[row] " + (child < 0 ? "" : "  ") + Text(shownRow, name));
                    break;
                default:
                    throw new InvalidOperationException("Unknown command " + parts[0] + "; type help");
            }
        }

        /// <summary>
        /// Null on any screen without a TabHost. The other helpers rely on this to tell the main
        /// screen from the rest.
        /// </summary>
        static TabHost Tabs(Device device) => device.TopActivity?.FindViewById(Android.Resource.Id.TabHost) as TabHost;

        /// <summary>On the main screen the current tab's fragment, else null.</summary>
        static MvxFragment ScreenFragment(Device device) =>
            Tabs(device) == null ? null : (MvxFragment)device.TopActivity.FragmentManager.FindFragmentByTag(Tabs(device).CurrentTabTag);

        /// <summary>On the main screen the current tab's view model, else the screen's.</summary>
        static object ScreenViewModel(Device device) => ScreenFragment(device)?.ViewModel ?? ViewModel(device);

        /// <summary>A row of the list in front by its name.</summary>
        static (string name, object row, int group, int child) Row(object screen, string name)
        {
            // The name must match exactly, and the first match wins, so the same name in two
            // groups resolves to the earlier group. A default tuple has a null row, which is how a
            // missing match is detected.
            var found = Rows(screen).FirstOrDefault(r => r.name == name);
            return found.row != null ? found : throw new InvalidOperationException("The list in front has no row " + name);
        }

        /// <summary>
        /// The rows of the list in front, as its layout binds them: each group's header (child -1)
        /// then its rows. A task is named by its number, a step by its place, the rest by name.
        /// </summary>
        static IEnumerable<(string name, object row, int group, int child)> Rows(object screen)
        {
            // Each screen type is mapped to a sequence of (header, header name, rows). The two
            // task screens have a single group with no header, and any other screen yields no
            // rows.
            var groups = screen switch
            {
                EmployeeTabViewModel tab => tab.Categories.Select(c => ((object)c, c.Description, (IEnumerable)c.Tasks)),
                OpenTabViewModel tab => tab.WrappedCategories.Select(c => ((object)c, c.Description, (IEnumerable)c.OpenTasks)),
                ManagerTabViewModel tab => tab.WrappedCategories.Select(c => ((object)c, c.TheCategory.Description, (IEnumerable)c.Tasks)),
                TargetTabViewModel tab => tab.WrappedTargetType.Select(t => ((object)t, t.TargetType.Name, (IEnumerable)t.Targets)),
                EmployeeTaskViewModel task => new[] { ((object)null, (string)null, (IEnumerable)task.WrappedTaskFields) },
                ManagerTaskViewModel task => new[] { ((object)null, (string)null, (IEnumerable)task.WrappedTaskFields) },
                _ => Enumerable.Empty<(object, string, IEnumerable)>()
            };
            // The counter advances for every group, including a group without a header, so the
            // task screens' single group is group 0.
            int group = 0;
            foreach (var (header, name, rows) in groups)
            {
                // A null header is skipped, so on the task screens only the step rows are yielded.
                if (header != null)
                    yield return (name, header, group, -1);
                int child = 0;
                foreach (var row in rows)
                {
                    // Open tasks arrive wrapped and the other tabs' tasks arrive bare; both are
                    // named by task number.
                    var task = (row as WrappedOpenTask)?.TheTask ?? row as Task;
                    var target = (row as WrappedTargetField)?.TheField;
                    // The name is the task number if there is one, else the target's name, else
                    // the 1-based place, so the third step of a task is named "3".
                    yield return (task?.TaskNumber ?? target?.Name ?? (child + 1).ToString(), row, group, child);
                    child++;
                }
                group++;
            }
        }

        /// <summary>A row as the phone shows it: its text, values, switch and status colour.</summary>
        static string Text(object row, string name)
        {
            // Both wrapped and bare tasks print the same way, as in Rows.
            var task = (row as WrappedOpenTask)?.TheTask ?? row as Task;
            if (task != null)
                return string.Join(" | ", new[] { task.TaskNumber + " " + task.Description + (string.IsNullOrWhiteSpace(task.Target) ? "" : " - " + task.Target),
                    task.CreateCompleteText, task.SignedOffText, task.BackgroundColor.A == 0 ? "" : "colour " + task.BackgroundColor }.Where(t => !string.IsNullOrEmpty(t)));
            // Employee and manager steps are wrapped differently, but both show description,
            // selected value, comment and, for scannable steps, whether the step was scanned.
            var field = (row as WrappedEmployeeTaskField)?.TheField ?? (row as WrappedManagerTaskField)?.TheField;
            if (field != null)
                return name + ". " + field.Description + ": " + field.SelectedValue?.Value
                    + (string.IsNullOrEmpty(field.Comment) ? "" : " | comment " + field.Comment)
                    + (field.ScannableStep ? " | " + (field.Scanned ? "scanned" : "not scanned") : "");
            // Null here means the row is neither a target type nor a target, so the switch text is
            // shown only for those two.
            var inactive = (row as WrappedTargetType)?.TargetType.Inactive ?? (row as WrappedTargetField)?.TheField.Inactive;
            if (inactive != null)
                return name + " | switch " + (inactive.Value ? "inactive" : "active");
            var category = (row as WrappedManagerCategory)?.TheCategory;
            // Everything else, such as a category header, shows its name, and a manager's category
            // adds its sign-off text.
            return name + (category == null ? "" : " " + category.SignedOffText);
        }

        /// <summary>
        /// Walks the tree depth-first, yielding each view before its children; a null view yields
        /// nothing.
        /// </summary>
        static IEnumerable<View> Views(View view) =>
            view == null ? Enumerable.Empty<View>()
            : new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Views(group.GetChildAt(i))) : Enumerable.Empty<View>());

        /// <summary>
        /// Throws when the top activity is not an MvvmCross view or has no view model, so set and
        /// do fail with this message.
        /// </summary>
        static object ViewModel(Device device) =>
            (device.TopActivity as IMvxAndroidView)?.ViewModel ?? throw new InvalidOperationException("The screen has no view model");
    }
}
