/*
 * Shows the settings screen and, on request, a dialog to enter and test the server URL. A
 * ShowUrlSettingsMessage opens the dialog, prefilled with the view model's ConnectionUrl. Test
 * checks the text parses as a URL and URI, stores it as the app's base URI, disables Connect and
 * runs a connection test. While the screen is resumed, ServerFoundMessage re-enables Connect and
 * ServerNotFoundMessage shows a toast. Connect copies the base URI into the view model and saves
 * it in secure storage under "serverData".
 */
using System;
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cirrious.CrossCore;

using FoodSafety.Core.ViewModels;
using FoodSafety.Core.Messages;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Binding.BindingContext;
using FoodSafety.Core.Utilities;
using FoodSafety.Core.Services;
using FoodSafety.Core.Entities;
using System.Globalization;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.CrossCore.Core;

using AlertDialog = Android.App.AlertDialog;

namespace FoodSafety.Droid.Views
{
    /// <summary>
    /// Orientation changes are handled by the activity instead of recreating it, and the screen is
    /// locked to portrait. The open dialog and its fields therefore survive rotation.
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        Theme = "@style/OrangeTheme",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation, 
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        Name="com.evteto.foodsafety.SettingsActivity"
    )]
    public class SettingsView : BaseView
    {
        private IMvxMessenger messenger;
        /// <summary>
        /// The three tokens are set in OnResume and cleared in OnPause, so messages are only
        /// handled while the screen is in the foreground.
        /// </summary>
        private MvxSubscriptionToken showUrlSettingsToken;
        private MvxSubscriptionToken serverFoundToken;
        private MvxSubscriptionToken serverNotFoundToken;


        public SettingsViewModel SettingsViewModel { get { return (SettingsViewModel)this.ViewModel; } }
        protected IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                {
                    messenger = Mvx.Resolve<IMvxMessenger>();
                }

                return messenger;
            }
        }

        /// <summary>
        /// Replaced each time the dialog opens. OnServerFound and the Test handler use the latest
        /// instance.
        /// </summary>
        private AlertDialog ServerAlertDialog { get; set; }
        /// <summary>
        /// Read by the Test handler to get the URL that was typed.
        /// </summary>
        private EditText UrlInputEditText { get; set; }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.settings_view);
        }

        protected override void OnResume()
        {
            base.OnResume();
            showUrlSettingsToken = Messenger.SubscribeOnMainThread<ShowUrlSettingsMessage>(OnShowUrlDialog);
            serverFoundToken = Messenger.SubscribeOnMainThread<ServerFoundMessage>(OnServerFound);
            serverNotFoundToken = Messenger.SubscribeOnMainThread<ServerNotFoundMessage>(OnServerNotFound);

        }

        protected override void OnPause()
        {
            Messenger.Unsubscribe<ShowUrlSettingsMessage>(showUrlSettingsToken);
            Messenger.Unsubscribe<ServerFoundMessage>(serverFoundToken);
            Messenger.Unsubscribe<ServerNotFoundMessage>(serverNotFoundToken);
            showUrlSettingsToken = null;
            serverFoundToken = null;
            serverNotFoundToken = null;
            base.OnPause();
        }

        private void OnShowUrlDialog(ShowUrlSettingsMessage message)
        {
            RequestServerUrl();
        }

        private void OnServerFound(ServerFoundMessage message)
        {
            this.RunOnUiThread(() =>
            {
                Toast.MakeText(this, "Server found", ToastLength.Long).Show();
                try
                {
                    // If no dialog has been opened yet, ServerAlertDialog is null. The exception
                    // is then traced, and the toast has already been shown.
                    ServerAlertDialog.GetButton((int)DialogButtonType.Positive).Enabled = true;
                }
                catch (NullReferenceException e)
                {
                    Mvx.Trace(e.StackTrace);
                }
            });
        }

        private void OnServerNotFound(ServerNotFoundMessage message)
        {
            this.RunOnUiThread(() =>
            {
                Toast.MakeText(this, "Unable to reach server", ToastLength.Long).Show();
            });
        }

        #region UI Methods

        // Display to the user that they are missing urls.
        private void RequestServerUrl()
        {
            this.RunOnUiThread(() =>
            {
                // The theme wrapper gives the dialog the orange alert style.
                AlertDialog.Builder builder = new AlertDialog.Builder(new ContextThemeWrapper(this, Resource.Style.OrangeAlertDialogBox));

                // A URI keyboard variant, prefilled with the currently configured URL.
                UrlInputEditText = new EditText(this) { InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationUri, Text = SettingsViewModel.ConnectionUrl };
                ServerAlertDialog = BuildAlertDialog(builder);

                // GetButton returns buttons only after the dialog is shown, so
                // SetAlertButtonClicks must come after Show.
                ServerAlertDialog.Show();

                SetAlertButtonClicks(ServerAlertDialog);
            });
        }

        private void SetAlertButtonClicks(AlertDialog alert)
        {
            // The handler is attached to the button view itself. The builder's own listener would
            // close the dialog on tap, but this keeps it open so the test result can enable
            // Connect.
            alert.GetButton((int)DialogButtonType.Neutral).Click += async (o, args) => await NuetralButton_Click(o, args);

            // Connect stays disabled until a ServerFoundMessage arrives.
            alert.GetButton((int)DialogButtonType.Positive).Enabled = false;
        }

        private async Task NuetralButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The URL constructor throws MalformedURLException for text with no known scheme,
                // such as a bare host name. ToURI then throws URISyntaxException for characters a
                // URI does not allow. Both cases end in the same toast.
                var u = new Java.Net.URL(UrlInputEditText.Text.ToString(CultureInfo.InvariantCulture));
                try
                {
                    u.ToURI();
                    var settings = Mvx.Resolve<IAppSettings>();

                    // The base URI is stored before the test runs, so Connect later saves whatever
                    // was last tested, whether or not the server answered.
                    settings.BaseUri = UrlInputEditText.Text.ToString(CultureInfo.InvariantCulture);

                    // Each test disables Connect until OnServerFound enables it for this address.
                    ServerAlertDialog.GetButton((int)DialogButtonType.Positive).Enabled = false;
                    await new ServerEntity().TestServerConnection(settings.BaseUri, SettingsViewModel.Messenger);

                    // The keyboard is hidden only after the awaited test finishes, using the
                    // window of the tapped button.
                    InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(((View)sender).WindowToken, HideSoftInputFlags.None);
                }
                catch (Java.Net.URISyntaxException)
                {
                    InvalidUrl();
                }
            }
            catch (Java.Net.MalformedURLException)
            {
                InvalidUrl();
            }
        }

        private void InvalidUrl()
        {
            this.RunOnUiThread(() => Toast.MakeText(this, "Invalid server url", ToastLength.Long).Show());
        }

        private AlertDialog BuildAlertDialog(AlertDialog.Builder builder)
        {
            builder.SetTitle("Enter server url");
            builder.SetView(UrlInputEditText);
            // The empty handler still gives a Close button, which dismisses the dialog without
            // saving.
            builder.SetNegativeButton("Close", (dialog, which) =>
            {
            });

            // The builder needs a listener to create the button. The real click handling is
            // attached in SetAlertButtonClicks.
            builder.SetNeutralButton("Test", (dialog, which) =>
            {
                // Do nothing
            });

            // Only reachable once OnServerFound has enabled the button.
            builder.SetPositiveButton("Connect", (dialog, which) =>
            {
                var secureData = Mvx.Resolve<ISecurePersistance>();
                var settings = Mvx.Resolve<IAppSettings>();

                SettingsViewModel.ConnectionUrl = settings.BaseUri;
                // Saves the URL in secure storage under the "serverData" key.
                secureData.Put("serverData", settings.BaseUri);
            });

            return builder.Create();
        }

        #endregion
    }
}
