using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

using FoodSafety.Core.Entities;
using FoodSafety.Core.Services;
using FoodSafety.Core.Utilities;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid.Utility;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// The first-run dialog that asks for the server url. Test checks the url with the server, and
    /// Connect, enabled once the server has answered, keeps it under "serverData". The dialog
    /// cannot be cancelled: Back leaves the app. The dialog is kept in this instance, which the
    /// LoginViewModel holds, so EnablePositiveButton reaches the dialog that Show opened.
    /// </summary>
    public class RequestServerUrl : IRequestServerUrl
    {
        private LoginViewModel LoginViewModel { get; set; }
        private AlertDialog ServerAlertDialog { get; set; }
        private EditText UrlInputEditText { get; set; }

        public void Show(LoginViewModel loginViewModel)
        {
            LoginViewModel = loginViewModel;
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            activity.RunOnUiThread(() =>
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(new ContextThemeWrapper(activity, Resource.Style.OrangeAlertDialogBox));

                UrlInputEditText = new EditText(activity) { InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationUri };
                builder.SetTitle("Enter server url");
                builder.SetView(UrlInputEditText);
                builder.SetCancelable(false);
                builder.SetOnKeyListener(new AndroidDialogUtilities.OnKeyListenerAnonymousInnerClassHelper(activity));

                // The real Test handler is attached after Show, so pressing Test keeps the dialog
                // open.
                builder.SetNeutralButton("Test", (dialog, which) =>
                {
                });

                builder.SetPositiveButton("Connect", (dialog, which) =>
                {
                    // The tested url is already the setting's value; it is stored for next time.
                    var settings = Mvx.Resolve<IAppSettings>();
                    Mvx.Resolve<ISecurePersistance>().Put("serverData", settings.BaseUri);
                });

                ServerAlertDialog = builder.Create();
                ServerAlertDialog.ShowEvent += AndroidDialogUtilities.DialogShowEvent;

                // Buttons exist only once the dialog is shown.
                ServerAlertDialog.Show();
                ServerAlertDialog.GetButton((int)DialogButtonType.Neutral).Click += async (o, args) => await TestButton_Click(activity, o);
                ServerAlertDialog.GetButton((int)DialogButtonType.Positive).Enabled = false;
            });
        }

        public void EnablePositiveButton()
        {
            ServerAlertDialog.GetButton((int)DialogButtonType.Positive).Enabled = true;
        }

        private async Task TestButton_Click(Activity activity, object sender)
        {
            try
            {
                // The URL constructor rejects text without a known protocol, ToURI text the URI
                // grammar refuses; both show the same toast.
                var url = new Java.Net.URL(UrlInputEditText.Text);
                try
                {
                    url.ToURI();
                    // Each test disables Connect until the server found for this url enables it.
                    ServerAlertDialog.GetButton((int)DialogButtonType.Positive).Enabled = false;
                    await new ServerEntity().TestServerConnection(UrlInputEditText.Text, LoginViewModel.Messenger);

                    var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(((View)sender).WindowToken, HideSoftInputFlags.None);
                }
                catch (Java.Net.URISyntaxException)
                {
                    InvalidUrl(activity);
                }
            }
            catch (Java.Net.MalformedURLException)
            {
                InvalidUrl(activity);
            }
        }

        private static void InvalidUrl(Activity activity)
        {
            activity.RunOnUiThread(() => Toast.MakeText(activity, "Invalid server url", ToastLength.Long).Show());
        }
    }
}
