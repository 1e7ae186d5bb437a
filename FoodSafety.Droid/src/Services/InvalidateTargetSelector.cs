using Android.App;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using FoodSafety.Droid.Utility;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// Asks, before a task is invalidated, whether its target is to be shut down as well. The answer
    /// is the task's ShutDownTarget, which is sent with the invalidation.
    /// </summary>
    public class InvalidateTargetSelector : IInvalidateTargetSelector
    {
        public void Show(Task task)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity, Resource.Style.OrangeTheme);
                builder.SetTitle("Shut down target");
                builder.SetMessage("Shut down " + task.Target + " as well?");
                builder.SetNegativeButton("No", (sender, args) => task.ShutDownTarget = false);
                builder.SetPositiveButton("Yes", (sender, args) => task.ShutDownTarget = true);
                builder.SetCancelable(false);

                var alert = builder.Create();
                alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                alert.Show();
            });
        }
    }
}
