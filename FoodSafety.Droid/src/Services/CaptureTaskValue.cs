using System.Linq;

using Android.App;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using FoodSafety.Droid.Controls;
using FoodSafety.Droid.Utility;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// Captures the value of a task step into its SelectedValue: a drop-down step offers its values,
    /// any other step takes typed text (no longer than the session allows, see MyText). Without edit
    /// rights the value is only shown.
    /// </summary>
    public class CaptureTaskValue : ICaptureTaskValue
    {
        public void RequireCaptureField(TaskField field, bool allowEdit)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity, Resource.Style.OrangeTheme);
                builder.SetTitle(field.Description);

                if (!allowEdit)
                {
                    builder.SetMessage(field.SelectedValue == null ? null : field.SelectedValue.Value);
                    builder.SetNeutralButton("Close", (sender, args) => { });
                }
                else if (field.IsDropDown)
                {
                    var values = field.Values.ToList();
                    builder.SetItems(values.Select(v => v.Value).ToArray(), (sender, args) => field.SelectedValue = values[args.Which]);
                    builder.SetNegativeButton("Cancel", (sender, args) => { });
                }
                else
                {
                    var valueEditText = new MyText(activity, null) { Text = field.SelectedValue == null ? null : field.SelectedValue.Value };
                    builder.SetView(valueEditText);
                    builder.SetNegativeButton("Cancel", (sender, args) => { });
                    builder.SetPositiveButton("OK", (sender, args) => field.SelectedValue = new TaskValue { Value = valueEditText.Text });
                }

                var alert = builder.Create();
                alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                alert.Show();
            });
        }

        /// <summary>
        /// Asks in turn for each step of the task that does not yet pass its requirements.
        /// </summary>
        public void RequireCaptureTask(Task task)
        {
            foreach (var field in task.Fields.Where(f => !f.PassesRequirements()))
                RequireCaptureField(field, true);
        }
    }
}
