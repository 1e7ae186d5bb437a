using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.FullFragging;
using Cirrious.MvvmCross.Droid.FullFragging.Views;
using Cirrious.MvvmCross.Plugins.Messenger;

using FoodSafety.Core;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid.Utility;
using FoodSafety.Droid.Views.Frags.Tabs;

using Xamarin.Essentials;

namespace FoodSafety.Droid.Views
{
    /// <summary>
    /// Class for the MainView.
    /// </summary>
    [Activity(Label = "@string/app_name", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/OrangeTheme")]
    public class MainView : MvxTabsFragmentActivity
    {
        #region Enable backgound replication syncing

        // messages and tokens that we recieve from the core
        MvxSubscriptionToken companiesErrorToken;
        /// <summary>
        /// replicationComplete lives from OnCreate until the first ReplicationCompleteMessage. The
        /// other two tokens live from OnResume to OnPause. MvvmCross keeps a subscription only
        /// while its token is referenced.
        /// </summary>
        MvxSubscriptionToken replicationComplete;
        MvxSubscriptionToken noConnectionFailToken;

        // messenger realted
        IMvxMessenger messenger;

        /// <summary>
        /// BaseViewModel which we get from MainViewModel.
        /// </summary>
        [Register("app.namespace.MainView")]
        public new MainViewModel MainViewModel
        {
            get
            {
                // Assumes the attached ViewModel is a MainViewModel.
                return (MainViewModel)this.ViewModel;
            }
        }

        /// <summary>
        /// Method for getting the IMvxMessenger.
        /// </summary>
        protected IMvxMessenger Messenger
        {
            get
            {
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

        #endregion

        /// <summary>
        /// Constructor that sets the layout for MainView.
        /// </summary>
        public MainView() : base(Resource.Layout.MainView, Resource.Id.realtabcontent)
        { }

        /// <summary>
        /// Method for adding tabs to the app.
        /// </summary>
        /// <param name="args"> The savedInstanceState from OnCrate()</param>
        protected override void AddTabs(Android.OS.Bundle args)
        {



            var tabhost = this.FindViewById<TabHost>(Android.Resource.Id.TabHost);

            // keeps tab count to use for changing background size of tabs
            int index = 0;

            //Only the manager gets this tab.
            if (SessionController.Instance.IsManager)
            {

                //Manager gets target screen
                if (SessionController.Instance.AllowTargetTab)
                {
                    // Tab order is Target, then Manager, then Assigned, then Open. Target and
                    // Manager are added only for managers, and Target also needs AllowTargetTab.
                    // The first string is the tag that OnCreate uses with SetCurrentTabByTag.
                    AddTab<TargetTabView>("Target", "Target Tab", args, MainViewModel.TargetTabViewModel);
                    // index must follow the order in which tabs are added. For a manager with the
                    // target tab: Target=0, Manager=1, Assigned=2, Open=3. For a non-manager:
                    // Assigned=0, Open=1.
                    tabhost.TabWidget.GetChildAt(index).SetBackgroundResource(Resource.Drawable.tab_bg_selector);
                    index++;
                }

                AddTab<ManagerTabView>("Manager", "Manager Tab", args, MainViewModel.ManagerTabViewModel);
                tabhost.TabWidget.GetChildAt(index).SetBackgroundResource(Resource.Drawable.tab_bg_selector);
                index++;
            }

            AddTab<EmployeeTabView>("Assigned", "Assigned Tab", args, MainViewModel.EmployeeTabViewModel);
            tabhost.TabWidget.GetChildAt(index).SetBackgroundResource(Resource.Drawable.tab_bg_selector);
            index++;

            AddTab<OpenTabView>("Open", "Open Tab", args, MainViewModel.OpenTabViewModel);
            // Open is always last, so index is not advanced after it.
            tabhost.TabWidget.GetChildAt(index).SetBackgroundResource(Resource.Drawable.tab_bg_selector);


        }

        /// <summary>
        /// OnCreateOptionsMenu override for customizing a menu that appears in the toolbar.
        /// </summary>
        /// <param name="menu">Menu that we want to create.</param>
        /// <returns>True if menu is created.</returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.activity_main_actions, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// OnOptionsItemSelected override for customizing actions in toolbar menu.
        /// </summary>
        /// <param name="item">IMenuItem that is clicked.</param>
        /// <returns>True if an item is selected.</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.action_refresh:
                    // Refresh returns at once. The other items fall through to the base handler.
                    MainViewModel.RefreshCommand();
                    return true;
                case (Resource.Id.action_settings):
                    MainViewModel.SettingsCommand();
                    break;
                case (Resource.Id.action_colorkey):
                    ShowColorKey();
                    break;
                case Resource.Id.action_company:
                    MainViewModel.CompanyCommand();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Method for displaying a colorkey for statuses.
        /// </summary>
        void ShowColorKey()
        {
            RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(new ContextThemeWrapper(this, Resource.Style.OrangeTheme));
                builder.SetTitle("Color key");
                builder.SetView(this.LayoutInflater.Inflate(Resource.Layout.ColorKeyAlert, null));
                var alert = builder.Create();
                alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                alert.Show();
            });
        }

        /// <summary>
        /// OnCreate-method that sets up buttons and fields in combination with layout.
        /// </summary>
        /// <param name="savedInstanceState">Bundle with savedInstanceState from saved in OnSaveInstanceState(Bundle).</param>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Opening this activity has no transition animation.
            this.OverridePendingTransition(0, 0);

            // Display toolbar and back-button.
            ActionBar bar = this.ActionBar;
            if (bar != null)
                bar.SetDisplayShowHomeEnabled(true);

            Title = "Welcome " + SessionController.Instance.Employee;

            #region Enable backgound replication syncing

            // refresh the manager tab once the first replication completes
            replicationComplete = Messenger.Subscribe<ReplicationCompleteMessage>(OnReplicationComplete);

            TabHost tabHost = FindViewById<TabHost>(Android.Resource.Id.TabHost);

            // Managers start on the Manager tab and others on Assigned. The tags must match the
            // ones given in AddTabs.
            if (SessionController.Instance.IsManager)
            {

                tabHost.SetCurrentTabByTag("Manager");
            }
            else
            {

                tabHost.SetCurrentTabByTag("Assigned");
            }

            // Width in pixels divided by density gives the width in dp. Example: 1080 px at
            // density 3 is 360 dp, which counts as small. 1600 px at density 2 is 800 dp, which
            // does not. Because orientation changes are handled by the activity, this is not run
            // again on rotation.
            if ((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) <= 512)
            {
                MainViewModel.IsSmallScreen = true;
            }
            else { MainViewModel.IsSmallScreen = false; }
            #endregion
        }

        /// <summary>
        /// Prints Toast-msg with companyserror.
        /// </summary>
        /// <param name="obj">The CompaniesErrorMessage.</param>
        void OnCompaniesError(CompaniesErrorMessage obj)
        {

            RunOnUiThread(() => Toast.MakeText(this, "You do not have access to any companies with Food Safety data", ToastLength.Long).Show());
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
        /// Refreshes ManagerTabViewModel.
        /// </summary>
        /// <param name="obj">The ReplicationCompleteMessage.</param>
        void OnReplicationComplete(ReplicationCompleteMessage obj)
        {
            this.MainViewModel.ManagerTabViewModel.RaiseAllPropertiesChanged();
            // Unsubscribing here means only the first completed replication refreshes the manager
            // tab.
            Messenger.Unsubscribe<ReplicationCompleteMessage>(replicationComplete);
        }

        /// <summary>
        /// Method that handles errors.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // Subscribe delivers on the publishing thread, which is why OnCompaniesError posts its
            // toast with RunOnUiThread.
            companiesErrorToken = Messenger.Subscribe<CompaniesErrorMessage>(OnCompaniesError);
            noConnectionFailToken = Messenger.SubscribeOnMainThread<ConnectionErrorMessage>(OnConnectionError);
            // Replication starts on the UI thread each time the view resumes.
            RunOnUiThread(() => ReplicationController.Instance.StartReplicating());
        }

        /// <summary>
        /// Stops error handling and ends of replications.
        /// </summary>
        protected override void OnPause()
        {
            // Replication runs only while this view is in the foreground. OnResume starts it
            // again.
            ReplicationController.Instance.StopReplicating();
            Messenger.Unsubscribe<CompaniesErrorMessage>(companiesErrorToken);
            Messenger.Unsubscribe<ConnectionErrorMessage>(noConnectionFailToken);
            companiesErrorToken = null;
            noConnectionFailToken = null;
            base.OnPause();
        }

        /// <summary>
        /// Handles back-button and prompts with dialogbox.
        /// </summary>
        /// <param name="keyCode">Keycode associated with event.</param>
        /// <param name="e"> KeyEvent associated with event.</param>
        /// <returns>OnKeyDown from base.</returns>
        public override bool OnKeyDown(Android.Views.Keycode keyCode, KeyEvent e)
        {
            // Back is consumed so the activity does not close directly. Logging out happens only
            // through the confirmation dialog.
            if (keyCode == Android.Views.Keycode.Back)
            {
                RunOnUiThread(() =>
                {
                    var alert = OnBackAlertDialogBuilder();
                    alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                    alert.Show();
                });
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// A builder for a dialogbox. Pops up when back-button is pressed.
        /// </summary>
        /// <returns>Builder for Alert-dialogbox.</returns>
        AlertDialog OnBackAlertDialogBuilder()
        {
            var builder = new AlertDialog.Builder(this, Resource.Style.OrangeTheme);
            builder.SetTitle("Are you sure?");
            builder.SetMessage("You are about to be logged out");
            builder.SetPositiveButton("Log out", (sender, args) =>
            {
                // Replication is stopped before the activity finishes, which is what logs the user
                // out.
                ReplicationController.Instance.StopReplicating();
                this.Finish();
            });
            // Cancel only dismisses the dialog and keeps the session.
            builder.SetNegativeButton("Cancel", (sender, args) => { });
            return builder.Create();
        }
    }
}
