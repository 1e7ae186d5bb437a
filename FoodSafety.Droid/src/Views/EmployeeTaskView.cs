using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Plugins.Messenger;

using FoodSafety.Core.Messages;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid.Utility;
using FoodSafety.Droid.Views.Dialogs;
using Cirrious.CrossCore;
using FoodSafety.Core.Controllers;

namespace FoodSafety.Droid.Views
{
    /// <summary>
    /// Class for the EmployeeTaskView.
    /// </summary>
    [Activity(Name = "com.evteto.foodsafety.EmployeeTaskActivity", Label = "@string/app_name", Theme = "@style/OrangeTheme")]
    public class EmployeeTaskView : BaseView
    {
        // Messages and tokens to recive from core.
        MvxSubscriptionToken badBarcodeScanToken;
        /// <summary>
        /// The two subscriptions live for different spans. The bad-scan one lasts from OnStart to
        /// OnDestroy, and the connection one lasts from OnResume to OnPause. MvvmCross keeps a
        /// subscription only while its token is referenced, which is why the tokens are held in
        /// fields.
        /// </summary>
        MvxSubscriptionToken noConnectionFailToken;
        IMvxMessenger messenger;


        /// <summary>
        /// The core viewmodel.
        /// </summary>
        public new EmployeeTaskViewModel EmployeeTaskViewModel
        {
            get
            {
                return (EmployeeTaskViewModel)ViewModel;
            }
        }

        /// <summary>
        /// Method for getting the messenger.
        /// </summary>
        protected IMvxMessenger Messenger
        {
            get
            {
                if (messenger == null)
                    messenger = Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

        /// <summary>
        /// Method for linking viewmodels.
        /// Sets contentview with EmployeeTask-layout.
        /// </summary>
        protected override void OnViewModelSet()
        {
            SetContentView(Resource.Layout.EmployeeTask);
        }

        /// <summary>
        /// Handles start of view and sets title.
        /// </summary>
        /// <param name="bundle">The Bundle from OnCreate().</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The bundle is non-null only when the activity is recreated. The key must match the
            // one written in OnSaveInstanceState.
            if (null != bundle)
                EmployeeTaskViewModel.CompleteAttempted = bundle.GetBoolean("completeAttempted");

            // Title is set only once a task is loaded. With no task the default label stays.
            if (null != EmployeeTaskViewModel.Task)
                Title = EmployeeTaskViewModel.Title;

            ActionBar bar = this.ActionBar;
            if (bar != null)
                bar.SetDisplayShowHomeEnabled(false);

            // Add this line to initialize the scanning object from an Activity. 
            ZXing.Mobile.MobileBarcodeScanner.Initialize(Application);

        }

        /// <summary>
        /// Subscribes to the wrong qr-code scanned message.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            // Kept until OnDestroy, so bad-scan messages still reach this view while another
            // activity covers it and it is paused. A restart keeps the one subscription.
            badBarcodeScanToken = badBarcodeScanToken ?? Messenger.SubscribeOnMainThread<BadBarcodeScanMessage>(OnBadBarcodeScan);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Connection errors are shown only while the view is in the foreground. Messages
            // published while it is paused are not received.
            noConnectionFailToken = Messenger.SubscribeOnMainThread<ConnectionErrorMessage>(OnConnectionError);
        }

        protected override void OnPause()
        {
            Messenger.Unsubscribe<ConnectionErrorMessage>(noConnectionFailToken);
            noConnectionFailToken = null;
            base.OnPause();
        }

        /// <summary>
        /// Handles on destroy event.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Messenger.Unsubscribe<BadBarcodeScanMessage>(badBarcodeScanToken);
            badBarcodeScanToken = null;

        }

        /// <summary>
        /// Handeling of wrong QR-code.
        /// </summary>
        /// <param name="message">The BadBarcodemessage.</param>
        void OnBadBarcodeScan(BadBarcodeScanMessage message)
        {
            RunOnUiThread(() => Toast.MakeText(this, "Wrong QR code scanned. Please retry scanning.", ToastLength.Long).Show());
        }
        /// <summary>
        /// Handles connection error event.
        /// </summary>
        /// <param name="message">The ConnectionErrorMessage.</param>
        void OnConnectionError(ConnectionErrorMessage message)
        {
            // A dialog is not shown on an activity that is finishing, because it has no window
            // left to attach to.
            if (!IsFinishing)
            {
                RunOnUiThread(() =>
                {
                    var builder = new AlertDialog.Builder(this, Resource.Style.OrangeTheme);
                    builder.SetTitle("Connection problem");
                    builder.SetMessage("Unable to contact the server");
                    var alert = builder.Create();
                    alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                    alert.Show();
                });
            }
        }

        /// <summary>
        /// A bool to save Task.CompleteAttempted since these values are lost if app is closed.
        /// </summary>
        /// <param name="outState">Saves instance.</param>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Stores the flag that OnCreate restores from the bundle.
            outState.PutBoolean("completeAttempted", EmployeeTaskViewModel.CompleteAttempted);

            // This must be last
            base.OnSaveInstanceState(outState);
        }

        #region menu

        /// <summary>
        /// OnCreateOptionsMenu override for customizing a menu that appears in the toolbar.
        /// </summary>
        /// <param name="menu">Menu that we want to create.</param>
        /// <returns>True if menu is created.</returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // With no task loaded (see OnCreate) there is nothing to comment on: no menu shows.
            if (null == EmployeeTaskViewModel.Task)
                return false;

            var inflater = MenuInflater;
            // The full comment menu is used when the employee comment is set. A manager comment
            // counts only when the session supports manager comments.
            if ((!string.IsNullOrEmpty(EmployeeTaskViewModel.Task.Comment)) || (SessionController.Instance.SupportsManagerComments
                && !string.IsNullOrEmpty(EmployeeTaskViewModel.Task.ManagerComment)))
            {
                inflater.Inflate(Resource.Menu.context_menu, menu);
            }
            else
            {
                inflater.Inflate(Resource.Menu.no_comment_context_menu, menu);
            }

            return true;
        }
        /// <summary>
        /// OnOptionsItemSelected override for customizing actions in toolbar menu.
        /// </summary>
        /// <param name="item">IMenuItem that is clicked.</param>
        /// <returns>True if an item is selected.</returns>
        [System.Obsolete]
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // new comment-menu
                case Resource.Id.action_settings_manager:
                    RunOnUiThread(() =>
                    {
                        // Both menu items require a started task before the comment dialog opens.
                        if (EmployeeTaskViewModel.Task.Started == false)
                        {
                            Toast.MakeText(this, "Start task before making comments", ToastLength.Short).Show();
                        }
                        else DisplayCommentDialog();
                    });
                    break;

                // new comment-menu
                case Resource.Id.action_settings_employee:
                    RunOnUiThread(() =>
                    {
                        if (EmployeeTaskViewModel.Task.Started == false)
                        {
                            Toast.MakeText(this, "Start task before making comments", ToastLength.Short).Show();
                        }
                        else DisplayCommentDialog();
                    });
                    break;
                default:
                    break;
            }

            // Returns true for every item, including ones not handled above.
            return true;
        }
        /// <summary>
        /// Creates and shows the comment fragment.
        /// </summary>
        [System.Obsolete]
        void DisplayCommentDialog()
        {
            // Only the employee comment is written back to the task. InvalidateOptionsMenu
            // rebuilds the menu, so OnCreateOptionsMenu can switch between the comment and
            // no-comment menus.
            var commentDialog = CommentFragment.NewInstance(EmployeeTaskViewModel.Task, false, SessionController.Instance.SupportsManagerComments, (newEmployeeComment, newManagerComment) =>
            {
                EmployeeTaskViewModel.Task.Comment = newEmployeeComment;
                InvalidateOptionsMenu();
            });
            commentDialog.Show(FragmentManager, CommentFragment.TAG);
        }
        #endregion
    }
}
