/*
 * Shows a single manager task with its title built from the task's fields. The activity keeps the
 * view model's CompleteAttempted flag across recreation by saving it in OnSaveInstanceState and
 * reading it back in OnCreate. It hands the view model a failure callback that shows a submission
 * dialog, and while resumed it listens for connection errors and shows a dialog for each one. The
 * comment menu item shows a filled icon when either comment has text. Picking it opens a comment
 * dialog whose callback writes both comments back and rebuilds the menu.
 */
using System;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using FoodSafety.Core.ViewModels;
using FoodSafety.Core.Messages;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using FoodSafety.Droid.Views.Dialogs;
using FoodSafety.Core.Utilities;
using FoodSafety.Droid.Utility;
using FoodSafety.Core.Controllers;
using FoodSafety.Droid.Views.Frags;

namespace FoodSafety.Droid.Views
{
    [Activity(
        Label = "@string/app_name",
        /* Allow the dialogs to move the task detail recyclerview */
        WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden,
        Theme = "@style/OrangeTheme",
        Name="com.evteto.foodsafety.ManagerTaskActivity"
    )]
    public class ManagerTaskView : BaseView
    {
        /// <summary>
        /// Cached messenger. It is filled in on first use by the Messenger property.
        /// </summary>
        private IMvxMessenger messenger;
        /// <summary>
        /// Held from OnResume to OnPause so the same subscription can be removed; null while
        /// paused.
        /// </summary>
        private MvxSubscriptionToken noConnectionFailToken;

        #region Properties

        public ManagerTaskViewModel ManagerTaskViewModel
        {
            get { return (ManagerTaskViewModel)this.ViewModel; }
        }

        protected IMvxMessenger Messenger
        {
            get
            {
                // Resolved once and reused for later subscribe and unsubscribe calls.
                if (messenger == null)
                {
                    messenger = Mvx.Resolve<IMvxMessenger>();
                }

                return messenger;
            }
        }
        #endregion

        #region Lifecycle Methods

        /// <summary>
        /// The layout is set when the view model is attached rather than in OnCreate, so its
        /// bindings have a data context.
        /// </summary>
        protected override void OnViewModelSet()
        {
            SetContentView(Resource.Layout.manager_task_view);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            /* Restore the state of the activity.  Otherwise the user
             * will be able to see that a task failed and change the
             * state of the task!!
             */
            if (bundle != null)
            {
                // Runs after base.OnCreate so the view model exists. The key must match the one
                // written in OnSaveInstanceState.
                ManagerTaskViewModel.CompleteAttempted = bundle.GetBoolean("completeAttempted");
            }

            // Builds the title from up to three parts joined by " - ". For example, description
            // "Fridge check", target "Walk-in" and a scheduled time give "Fridge check - Walk-in -
            // " followed by the parsed time. Blank parts are left out.
            if (ManagerTaskViewModel.Task != null)
            {
                Title = ManagerTaskViewModel.Task.Description;
                if (!string.IsNullOrWhiteSpace(ManagerTaskViewModel.Task.Target))
                    Title += " - " + ManagerTaskViewModel.Task.Target;

                if (!string.IsNullOrWhiteSpace(ManagerTaskViewModel.Task.ScheduledCreateTime))
                    Title += " - " + Core.Utilities.TimeUtilities.ParseTime(ManagerTaskViewModel.Task.ScheduledCreateTime);
            }

            var actionBar = ActionBar;
            if (actionBar != null)
            {
                actionBar.SetDisplayShowHomeEnabled(false);
            }


            // The view model calls this with a response text. The dialog is built inside
            // RunOnUiThread because the caller's thread is not known here.
            ManagerTaskViewModel.FailureCallBackAction = (response) =>
            {
                this.RunOnUiThread(() =>
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(this, Resource.Style.OrangeAlertDialogBox);
                    builder.SetTitle("Submission unsuccessful");
                    builder.SetMessage(response);

                    var dialog = builder.Create();
                    dialog.ShowEvent += Droid.Utility.AndroidDialogUtilities.DialogShowEvent;
                    dialog.Show();
                });
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Subscribing in OnResume and unsubscribing in OnPause means connection errors only
            // show while this screen is in the foreground.
            noConnectionFailToken = Messenger.SubscribeOnMainThread<ConnectionErrorMessage>(OnConnectionError);
        }

        protected override void OnPause()
        {
            Messenger.Unsubscribe<ConnectionErrorMessage>(noConnectionFailToken);
            noConnectionFailToken = null;

            base.OnPause();
        }

        private void OnConnectionError(ConnectionErrorMessage message)
        {
            // Skips the dialog when the activity is closing, since there would be no window left
            // to show it on.
            if (IsFinishing)
                return;

            this.RunOnUiThread(() =>
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this, Resource.Style.OrangeAlertDialogBox);
                builder.SetTitle("Connection problem");
                builder.SetMessage("Unable to contact the server");

                var dialog = builder.Create();
                dialog.ShowEvent += Droid.Utility.AndroidDialogUtilities.DialogShowEvent;
                dialog.Show();
            });
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Saved so OnCreate can restore it after the activity is recreated.
            outState.PutBoolean("completeAttempted", ManagerTaskViewModel.CompleteAttempted);

            base.OnSaveInstanceState(outState);
        }
        #endregion

        #region Options Menu

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var inflater = this.MenuInflater;

            if (!string.IsNullOrEmpty(ManagerTaskViewModel.Task.Comment) ||
                !string.IsNullOrEmpty(ManagerTaskViewModel.Task.ManagerComment))
            {
                inflater.Inflate(Resource.Menu.comment_actionbar_menu_normal_filled, menu);
            }
            else
            {
                inflater.Inflate(Resource.Menu.comment_actionbar_menu_normal, menu);
            }
            

            // Returning true makes the menu display.
            return true;
        }

        [Obsolete]
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Both icon variants carry their own ID but open the same dialog. Other IDs are
            // ignored, yet true is still returned.
            switch (item.ItemId)
            {
                case Resource.Id.view_comments_menu:
                    RunOnUiThread(() =>
                    {
                        DisplayCommentDialog();
                    });
                    break;
                case Resource.Id.view_comments_menu_filled:
                    RunOnUiThread(() =>
                    {
                        DisplayCommentDialog();
                    });
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// The fragment gets the task, true, and whether the session supports manager comments. Its
        /// callback receives the new employee and manager comments.
        /// </summary>
        [Obsolete]
        private void DisplayCommentDialog()
        {
            // On Okay pressed, save comment and refresh this with new comment
            var fragment = CommentFragment.NewInstance(ManagerTaskViewModel.Task, true, SessionController.Instance.SupportsManagerComments, (newEmployeeComment, newManagerComment) =>
            {
                // The new comments are written straight onto the task object shared with the view
                // model.
                ManagerTaskViewModel.Task.Comment = newEmployeeComment;
                ManagerTaskViewModel.Task.ManagerComment = newManagerComment;
                // Forces OnCreateOptionsMenu to run again so the icon matches the new comments.
                this.InvalidateOptionsMenu();
            });
            fragment.Show(FragmentManager, CommentFragment.TAG);
        }
        #endregion
    }
}
