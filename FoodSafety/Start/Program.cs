// The phone platform's part for the Forms app: Forms.Init on the headless platform (stubs/
// Forms.Headless), the app's platform services (PlatformServices.cs), the UTC time endpoint the
// configuration names, then the app, shown as a phone shows it. Like a phone platform it also runs
// the background sync of every user stored on the device, when the app starts and then every
// sync interval. Each page shown, alert, toast and popup is printed. What the user does is read
// from standard input, one command a line, until the input ends ("help" lists them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonServiceLocator;
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using FoodSafety.ViewModels.Interfaces;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Headless;

namespace FoodSafety.Start
{
    public static class Program
    {
        const string Help =
            "type <field> <text>    type into the entry, editor or search bar named or bound so\n" +
            "                       (e.g. type Username grower1; the second one bound so: type Email#2 ...)\n" +
            "pick <field> <value>   pick an item of the picker named or bound so, or set a date or time picker\n" +
            "                       (e.g. pick SelectedWeather Nublado, pick FromDate 2024-03-01, pick StartTimeSpan 07:30)\n" +
            "toggle <switch> on|off switch the switch named or bound so (e.g. toggle IsRememberMe on)\n" +
            "press <button>         press the button or toolbar item with that text or bound command\n" +
            "                       (e.g. press Login, press SyncCommand; the second one so: press +#2)\n" +
            "tap <text>             tap what shows that text, a list row or a label, or the label bound so\n" +
            "                       (e.g. tap Español, tap SelectRanchText, tap R101)\n" +
            "answer ok|cancel       answer the confirm dialog in front, or the next one\n" +
            "scan <code>            hold a code in front of the camera for the next scan\n" +
            "back                   press Back\n" +
            "network on|off         switch the phone's network\n" +
            "screen                 show what the page shows\n" +
            "quit";

        static Task _pending = Task.CompletedTask;

        static readonly MethodInfo GetContext = typeof(BindableObject).GetMethod("GetContext", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>The last background sync of the stored users the platform started.</summary>
        public static Task BackgroundSync { get; private set; } = Task.CompletedTask;

        /// <summary>Starts the app as the phone platform does, with its data in dataFolder (else FOODSAFETY_DATA, else ./data).</summary>
        public static App Boot(string dataFolder = null)
        {
            if (dataFolder != null)
                Environment.SetEnvironmentVariable("FOODSAFETY_DATA", dataFolder);
            Forms.Init();
            Zumero.UtcTimeEndpoint.Start();
            var app = HeadlessPlatform.Run(() => new App());
            HeadlessPlatform.LoadApplication(app);

            // The background sync every stored user gets from the platform: now and every
            // configured interval, off the UI thread, for as long as this app runs.
            var locator = ServiceLocator.Current;
            var minutes = locator.GetInstance<IApplicationContextService>().Configuration?.SyncInterval ?? 15;
            Task SyncAllUsers() => BackgroundSync = Task.Run(() => locator.GetInstance<IUserDataSyncService>().SyncAllUsersData());
            SyncAllUsers().LogTaskExceptions();
            Device.StartTimer(TimeSpan.FromMinutes(minutes), () =>
            {
                if (Application.Current != app)
                    return false;
                SyncAllUsers().LogTaskExceptions();
                return true;
            });
            return app;
        }

        /// <summary>Waits until the page on screen has loaded what it loads on a worker thread.</summary>
        public static void WaitReady()
        {
            for (var quiet = 0; quiet < 3; quiet++)
            {
                if (!HeadlessPlatform.WaitUntil(() => ThreadPool.PendingWorkItemCount == 0 && !((Screen?.BindingContext as IBaseViewModel)?.IsBusy ?? false)))
                    throw new TimeoutException("The page stayed busy.");
                Thread.Sleep(20);
            }
        }

        public static void Main(string[] args)
        {
            Boot();
            WaitReady();
            Console.WriteLine("[start] data folder " + HeadlessPlatform.DataFolder + ", sync server " + Zumero.ZumeroClient.ServerFolder + "; type help for the commands");
            while (true)
            {
                if (!Console.IsInputRedirected)
                    Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    break;
                try
                {
                    Act(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("[start] " + e.Message);
                }
            }
        }

        /// <summary>Does what one command line says, as the user would on the phone.</summary>
        public static void Act(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            var nameAndText = argument.Split(new[] { ' ' }, 2);
            switch (parts[0])
            {
                case "":
                    break;
                case "help":
                    Console.WriteLine(Help);
                    break;
                case "type":
                    Type(nameAndText[0], nameAndText.Length > 1 ? nameAndText[1] : "");
                    break;
                case "toggle":
                    var toggle = Enabled(Find<Switch>(nameAndText[0]), "The switch " + nameAndText[0]);
                    HeadlessPlatform.Run(() => toggle.IsToggled = argument.EndsWith(" on"));
                    break;
                case "pick":
                    Pick(nameAndText[0], nameAndText.Length > 1 ? nameAndText[1] : "");
                    break;
                case "press":
                    Press(argument);
                    break;
                case "tap":
                    Tap(argument);
                    break;
                case "answer":
                    Acr.UserDialogs.UserDialogs.Answer(argument == "ok");
                    Wait(_pending);
                    break;
                case "scan":
                    ZXing.Mobile.MobileBarcodeScanner.Present(argument);
                    break;
                case "back":
                    HeadlessPlatform.Run(() => HeadlessPlatform.Application.MainPage.Navigation.PopAsync());
                    break;
                case "network":
                    ((ConnectivityImplementation)CrossConnectivity.Current).IsConnected = argument == "on";
                    break;
                case "screen":
                    Console.WriteLine(HeadlessPlatform.Run(Describe));
                    break;
                default:
                    throw new InvalidOperationException("Unknown command " + parts[0] + "; type help");
            }
        }

        /// <summary>The page in front: the top popup, else the page shown.</summary>
        public static Page Screen => PopupNavigation.PopupStack.LastOrDefault() ?? HeadlessPlatform.CurrentPage;

        /// <summary>Everything on the page in front: its views, toolbar items and list rows.</summary>
        public static List<Element> Elements()
        {
            var all = new List<Element>();
            void Walk(Element element)
            {
                all.Add(element);
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Walk(child);
                foreach (var headerOrFooter in new[] { (element as ListView)?.HeaderElement, (element as ListView)?.FooterElement })
                    if (headerOrFooter != null)
                        Walk(headerOrFooter);
                if (element is ListView list && list.ItemsSource != null)
                    foreach (var cell in list.TemplatedItems)
                        Walk(cell);
                if (element is View view)
                    all.AddRange(view.GestureRecognizers.OfType<Element>());
            }

            return HeadlessPlatform.Run(() =>
            {
                if (Screen != null)
                {
                    Walk(Screen);
                    all.AddRange(Screen.ToolbarItems);
                }

                return all;
            });
        }

        /// <summary>True when the element is named so (x:Name) or one of its properties is bound to that path.</summary>
        public static bool Is(Element element, string nameOrBinding) =>
            element.StyleId == nameOrBinding || Paths(element).Any(path => path == nameOrBinding || path?.EndsWith("." + nameOrBinding) == true);

        /// <summary>The paths the element's properties are bound to.</summary>
        static IEnumerable<string> Paths(Element element) => element.GetType()
            .GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(field => field.FieldType == typeof(BindableProperty))
            .Select(field => Path(element, (BindableProperty)field.GetValue(null)))
            .Where(path => path != null);

        /// <summary>The path the element's property is bound to, or null.</summary>
        static string Path(Element element, BindableProperty property) =>
            (GetContext.Invoke(element, new object[] { property }) is object context ? context.GetType().GetField("Binding")?.GetValue(context) as Binding : null)?.Path;

        /// <summary>The first element of that kind on the page in front named or bound so; "name#2" is the second one.</summary>
        public static T Find<T>(string nameOrBinding) where T : Element => Find<T>(nameOrBinding, element => true);

        static T Find<T>(string nameOrBinding, Func<T, bool> kind) where T : Element
        {
            var (name, skip) = Numbered(nameOrBinding);
            return Elements().OfType<T>().Where(kind).Where(element => Is(element, name)).Skip(skip).FirstOrDefault()
                ?? throw new InvalidOperationException("The page shows no " + typeof(T).Name + " " + nameOrBinding);
        }

        /// <summary>The name, and how many elements so named to pass over: "name#2" names the second one.</summary>
        static (string Name, int Skip) Numbered(string nameOrBinding)
        {
            var parts = nameOrBinding.Split('#');
            return (parts[0], parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0);
        }

        /// <summary>Types the text into the entry, editor or search bar named or bound so.</summary>
        public static void Type(string nameOrBinding, string text)
        {
            var entry = Enabled(Find<InputView>(nameOrBinding), "The field " + nameOrBinding);
            HeadlessPlatform.Run(() => entry.Text = text);
        }

        /// <summary>Picks the item shown so in the picker named or bound so, or sets a date or time picker (yyyy-MM-dd, HH:mm).</summary>
        public static void Pick(string nameOrBinding, string value)
        {
            var control = Enabled(Find<View>(nameOrBinding, view => view is Picker || view is DatePicker || view is TimePicker), "The picker " + nameOrBinding);
            HeadlessPlatform.Run(() =>
            {
                if (control is Picker picker)
                    picker.SelectedIndex = picker.Items.Contains(value) ? picker.Items.IndexOf(value)
                        : throw new InvalidOperationException(nameOrBinding + " has no item " + value);
                else if (control is DatePicker datePicker)
                    datePicker.Date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                else
                    ((TimePicker)control).Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            });
        }

        /// <summary>Presses the button or toolbar item with that text or bound command, and waits for its command.</summary>
        public static void Press(string textOrBinding)
        {
            var (name, skip) = Numbered(textOrBinding);
            var target = Elements().Where(e => (e as Button)?.Text == name || (e as ToolbarItem)?.Text == name).Skip(skip).FirstOrDefault()
                ?? Elements().Where(e => (e is Button || e is ToolbarItem) && Is(e, name)).Skip(skip).FirstOrDefault()
                ?? throw new InvalidOperationException("The page shows no button " + textOrBinding);
            if (target is Button button)
                Run(Enabled(button, "The button " + textOrBinding).Command, button.CommandParameter);
            else
                Run(((ToolbarItem)target).Command, ((ToolbarItem)target).CommandParameter);
        }

        /// <summary>Taps what shows that text (a label, a list row) or the label named or bound so, and waits for the command of its tap.</summary>
        public static void Tap(string text)
        {
            var label = Elements().OfType<Label>().FirstOrDefault(l => l.Text == text)
                ?? Elements().OfType<Label>().FirstOrDefault(l => Is(l, text))
                ?? Elements().OfType<Label>().FirstOrDefault(l => l.Text?.Contains(text) == true)
                ?? throw new InvalidOperationException("The page shows no " + text);
            Enabled(label, text);
            var tap = HeadlessPlatform.Run(() =>
            {
                for (Element element = label; element != null; element = element.Parent)
                    if ((element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer found)
                        return found;
                return null;
            }) ?? throw new InvalidOperationException(text + " does nothing when tapped");
            Run(tap.Command, tap.CommandParameter);
        }

        /// <summary>Taps the list's row at index, and waits for the command of its tap.</summary>
        public static void TapRow(ListView list, int index)
        {
            var tap = HeadlessPlatform.Run(() =>
            {
                var cell = (ViewCell)list.TemplatedItems[index];
                var views = new List<Element> { cell.View };
                for (var i = 0; i < views.Count; i++)
                    views.AddRange(((IElementController)views[i]).LogicalChildren);
                return views.OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
            });
            Run(tap.Command, tap.CommandParameter);
        }

        /// <summary>Runs a bound command as its control does, waiting for it when it is asynchronous.</summary>
        static void Run(ICommand command, object parameter)
        {
            if (command is AsyncRelayCommand asyncCommand)
                Wait(HeadlessPlatform.Run<Task>(() => asyncCommand.ExecuteAsync(parameter)));
            else if (command != null)
                HeadlessPlatform.Run(() => command.Execute(parameter));
        }

        /// <summary>Waits for a command's work to end, unless it stops at a confirm dialog: "answer" then goes on waiting.</summary>
        static void Wait(Task work)
        {
            _pending = work;
            while (!((IAsyncResult)work).AsyncWaitHandle.WaitOne(20))
                if (Acr.UserDialogs.UserDialogs.PendingConfirms > 0)
                    return;
            _pending = Task.CompletedTask;
            work.GetAwaiter().GetResult();
            HeadlessPlatform.WaitIdle();
        }

        static string Describe()
        {
            var page = Screen;
            if (page == null)
                return "[screen] nothing";
            var lines = new List<string> { "[screen] " + page.Title + " (" + page.GetType().Name + ")" };
            if (page.ToolbarItems.Count > 0)
                lines.Add("  toolbar: " + string.Join(" | ", page.ToolbarItems.Select(t => t.Text)));
            foreach (var element in Elements().OfType<VisualElement>().Where(IsShown))
            {
                var count = lines.Count;
                string Name(BindableProperty property) => " " + (element.StyleId ?? Path(element, property)) + ": ";
                if (element is InputView entry)
                    lines.Add("  entry" + Name(InputView.TextProperty) + ((entry as Entry)?.IsPassword == true ? new string('*', entry.Text?.Length ?? 0) : entry.Text));
                else if (element is Picker picker)
                    lines.Add("  picker" + Name(Picker.SelectedItemProperty) + picker.SelectedItem + " (" + string.Join("|", picker.Items) + ")");
                else if (element is DatePicker datePicker)
                    lines.Add("  date" + Name(DatePicker.DateProperty) + datePicker.Date.ToString("yyyy-MM-dd"));
                else if (element is TimePicker timePicker)
                    lines.Add("  time" + Name(TimePicker.TimeProperty) + timePicker.Time.ToString(@"hh\:mm"));
                else if (element is Switch toggle)
                    lines.Add("  switch" + Name(Switch.IsToggledProperty) + (toggle.IsToggled ? "on" : "off"));
                else if (element is Button button)
                    lines.Add("  button: " + (string.IsNullOrEmpty(button.Text) ? Path(button, Button.CommandProperty) : button.Text));
                else if (element is Label label && !string.IsNullOrEmpty(label.Text))
                    lines.Add("  " + label.Text);
                else if (element is Label emptyLabel && emptyLabel.GestureRecognizers.Count > 0)
                    lines.Add("  label" + Name(Label.TextProperty) + "(tap to choose)");
                if (lines.Count > count && !IsEnabled(element) && !(element is Label plain && plain.GestureRecognizers.Count == 0))
                    lines[count] += " (disabled)";
            }

            return string.Join(Environment.NewLine, lines);
        }

        static bool IsShown(VisualElement element) =>
            element.IsVisible && !(element.Parent is VisualElement parent && !IsShown(parent));

        /// <summary>False when the control, or a layout that holds it, is disabled: a phone then takes no touch on it.</summary>
        static bool IsEnabled(Element element) =>
            !(element is VisualElement visual && !visual.IsEnabled) && !(element.Parent is Element parent && !IsEnabled(parent));

        /// <summary>The control, refused when it is disabled.</summary>
        static T Enabled<T>(T control, string name) where T : Element =>
            IsEnabled(control) ? control : throw new InvalidOperationException(name + " is disabled");
    }
}
