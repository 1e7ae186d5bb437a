using System;

using Android.App;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using FoodSafety.Droid.Utility;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// A dialog with a comment: that of a task step, or that of a whole task before it is
    /// invalidated. OK writes the text back; the comment travels with the next submission of the
    /// task. Without edit rights the comment is only shown.
    /// </summary>
    public class CaptureComment : ICaptureComment
    {
        public void RequireCaptureField(TaskField field, bool allowEdit)
        {
            ShowCommentDialog(field.Description, field.Comment, allowEdit, comment => field.Comment = comment);
        }

        public void RequireCaptureTask(Task task)
        {
            ShowCommentDialog("Reason for invalidating " + task.Description, task.Comment, true, comment => task.Comment = comment);
        }

        static void ShowCommentDialog(string title, string comment, bool allowEdit, Action<string> saveComment)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            activity.RunOnUiThread(() =>
            {
                var commentEditText = new EditText(activity) { Text = comment, Hint = "Enter a comment", Enabled = allowEdit, Focusable = allowEdit };

                var builder = new AlertDialog.Builder(activity, Resource.Style.OrangeTheme);
                builder.SetTitle(title);
                builder.SetView(commentEditText);
                if (allowEdit)
                {
                    builder.SetNegativeButton("Cancel", (sender, args) => { });
                    builder.SetPositiveButton("OK", (sender, args) => saveComment(commentEditText.Text));
                }
                else
                {
                    builder.SetNeutralButton("Close", (sender, args) => { });
                }

                var alert = builder.Create();
                alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                alert.Show();
            });
        }
    }
}
