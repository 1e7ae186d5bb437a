/*
 * Starts App Center analytics and crash reporting from the launcher splash screen and hides the
 * action bar's home icon. NoHistory keeps the splash screen out of the back stack. Each crash
 * report gets a text attachment with the server URL, device ID and current employee.
 */
using Android.App;

using Cirrious.CrossCore;

using FoodSafety.Core.Controllers;
using FoodSafety.Core.Utilities;

using Cirrious.MvvmCross.Droid.Views;
using Microsoft.AppCenter.Crashes;

namespace FoodSafety.Droid.Views
{
	[Activity(Label = "@string/app_name", Icon = "@mipmap/ic_launcher", Theme = "@style/OrangeTheme", MainLauncher = true, NoHistory = true)]
	public class SplashScreenView : MvxSplashScreenActivity
	{
		public SplashScreenView() : base(Resource.Layout.splash_view)
		{
		}

		protected override void OnCreate(Android.OS.Bundle bundle)
		{
            base.OnCreate(bundle);

            string guid = "APPCENTER_APP_SECRET";
            // Runs when a report is prepared, so the attachment holds the values current at that
            // time rather than at startup.
            Crashes.GetErrorAttachments = (report) =>
            {
                var appSettings = Mvx.Resolve<IAppSettings>();
                var crashLogText = "\nServer URL: " + appSettings.BaseUri +
                    "\nDevice ID: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Id +
                    "\nUser: " + SessionController.Instance.Employee;
                return new[] { ErrorAttachmentLog.AttachmentWithText(crashLogText, "crashreport.txt") };
            };
            // Crash reporting is started after the attachment callback is set.
            Microsoft.AppCenter.AppCenter.Start(guid, typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));

            var actionBar = ActionBar;
            if (actionBar != null)
            {
                actionBar.SetDisplayShowHomeEnabled(false);
            }
        }
	}
}
