using Android.App;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Platform;

using FoodSafety.Core.Services;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// A progress dialog over the activity in front. Show and Hide can come from thread-pool threads
    /// (replication runs on a timer), so both run on the UI thread. A Show while the dialog is up
    /// only changes its texts, and a Hide with no dialog does nothing.
    /// </summary>
    public class IndicatorService : IIndicatorService
    {
        ProgressDialog progressDialog;

        public void ShowIndicator(string title, string message)
        {
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
            {
                if (progressDialog != null && progressDialog.IsShowing)
                {
                    progressDialog.SetTitle(title);
                    progressDialog.SetMessage(message);
                    return;
                }

                var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                // A dialog cannot be attached to an activity that is going away.
                if (activity == null || activity.IsFinishing)
                    return;

                progressDialog = ProgressDialog.Show(activity, title, message, true, false);
            });
        }

        public void HideIndicator()
        {
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
            {
                if (progressDialog != null)
                    progressDialog.Dismiss();
                progressDialog = null;
            });
        }
    }
}
