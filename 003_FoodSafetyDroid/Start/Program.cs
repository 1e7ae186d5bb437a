// The device's part for the Android app: boots the stand-in phone (stubs/Android) with the app
// installed and launches its MainLauncher activity, as tapping the app's icon does. The phone
// prints each activity, dialog and toast it shows. What the user does is read from standard
// input, one command a line, until the input ends or the app closes ("help" lists them).
using System;
using System.Linq;
using System.Windows.Input;
using Android.Emulation;
using Android.Widget;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;

namespace FoodSafety.Droid.Start
{
    public static class Program
    {
        const string Help =
            "type <text>         type into the field of the dialog in front\n" +
            "press <button>      press a button of the dialog in front (e.g. press Test)\n" +
            "pick <entry>        pick an entry of the dialog's list (e.g. a company)\n" +
            "menu <item>         pick an item of the screen's options menu (e.g. menu Settings)\n" +
            "set <Name> <value>  what a bound field does: set the screen's view-model property\n" +
            "                    (e.g. set UserName emma)\n" +
            "do <Name> [row]     what a bound button or row does: run the screen's (on the main\n" +
            "                    screen, the tab's) view-model command, for a task number or a\n" +
            "                    step number of the task shown (e.g. do LoginCommand,\n" +
            "                    do ShowTaskCommand 1001, do TaskPopupCommand 1)\n" +
            "back                press Back\n" +
            "network on|off      switch the phone's network\n" +
            "screen              show what the screen shows\n" +
            "quit";

        /// <summary>Boots the stand-in phone with the app and launches its MainLauncher activity.</summary>
        public static Device Boot(string dataFolder = null)
        {
            var device = Device.Boot(typeof(Setup).Assembly, dataFolder);
            device.LaunchMainActivity();
            return device;
        }

        public static void Main(string[] args)
        {
            using (var device = Boot())
            {
                Console.WriteLine("[device] data folder " + device.DataFolder + "; type help for the commands");
                while (device.TopActivity != null)
                {
                    if (!Console.IsInputRedirected)
                        Console.Write("> ");
                    var line = Console.ReadLine();
                    if (line == null || line.Trim() == "quit")
                        break;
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
            var parts = line.Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "":
                    break;
                case "help":
                    Console.WriteLine(Help);
                    break;
                case "type":
                    device.TypeText(device.ShowingDialog?.Field ?? throw new InvalidOperationException("No dialog with a field is showing"), argument);
                    break;
                case "press":
                    device.PressButton(argument);
                    break;
                case "pick":
                    device.PickItem(argument);
                    break;
                case "menu":
                    var menu = device.Run(() => device.TopActivity.OptionsMenu);
                    var item = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).FirstOrDefault(i => i.Title == argument)
                        ?? throw new InvalidOperationException("The menu has no item " + argument);
                    device.PickMenuItem(item.ItemId);
                    break;
                case "set":
                    var nameAndValue = argument.Split(new[] { ' ' }, 2);
                    var property = ViewModel(device).GetType().GetProperty(nameAndValue[0])
                        ?? throw new InvalidOperationException("The view model has no property " + nameAndValue[0]);
                    device.Run(() => property.SetValue(ViewModel(device), nameAndValue.Length > 1 ? nameAndValue[1] : ""));
                    break;
                case "do":
                    var nameAndRow = argument.Split(' ');
                    var screen = device.Run(() => ScreenViewModel(device));
                    var command = screen.GetType().GetProperty(nameAndRow[0])?.GetValue(screen) as ICommand
                        ?? throw new InvalidOperationException("The view model has no command " + nameAndRow[0]);
                    var row = nameAndRow.Length > 1 ? Row(screen, nameAndRow[1]) : null;
                    device.Run(() => command.Execute(row));
                    break;
                case "back":
                    device.PressBack();
                    break;
                case "network":
                    device.NetworkConnected = argument == "on";
                    break;
                case "screen":
                    var tabs = device.TopActivity?.FindViewById(Android.Resource.Id.TabHost) as TabHost;
                    Console.WriteLine("[screen] " + device.TopActivity?.GetType().Name + ": " + device.TopActivity?.Title
                        + (tabs == null ? "" : " | tabs " + string.Join(", ", Enumerable.Range(0, tabs.TabWidget.ChildCount)
                            .Select(i => ((TextView)tabs.TabWidget.GetChildAt(i)).Text)) + " (current " + tabs.CurrentTabTag + ")")
                        + (device.ShowingDialog == null ? "" : " | dialog " + device.ShowingDialog));
                    break;
                default:
                    throw new InvalidOperationException("Unknown command " + parts[0] + "; type help");
            }
        }

        /// <summary>On the main screen the current tab's view model, else the screen's.</summary>
        static object ScreenViewModel(Device device)
        {
            var tabs = device.TopActivity?.FindViewById(Android.Resource.Id.TabHost) as TabHost;
            return tabs == null ? ViewModel(device) : ((MvxFragment)device.TopActivity.FragmentManager.FindFragmentByTag(tabs.CurrentTabTag)).ViewModel;
        }

        /// <summary>The row a command is run for: a step of the task shown, else a task by its number.</summary>
        static object Row(object screen, string number)
        {
            if (screen.GetType().GetProperty("Task")?.GetValue(screen) is Core.Models.Task shown)
                return shown.Fields[int.Parse(number) - 1];
            var controller = Core.Controllers.TasksController.Instance;
            return controller.UserCategories.Concat(controller.UnassignedCategories).Concat(controller.AllCategories)
                .SelectMany(c => c.Tasks).FirstOrDefault(t => t.TaskNumber == number)
                ?? throw new InvalidOperationException("No task " + number);
        }

        static object ViewModel(Device device) =>
            (device.TopActivity as IMvxAndroidView)?.ViewModel ?? throw new InvalidOperationException("The screen has no view model");
    }
}
