/*
 * Target tab fragment that binds the TargetTab layout to its view model and shows targets in an
 * expandable list where inactive targets cannot be opened. A context menu on child rows offers the
 * task management options, and the view model's targets are refreshed from TasksController
 * whenever that menu is built. While resumed it listens for connection errors, for
 * switch-to-inactive notices, which collapse the affected group, and for failed switches, which
 * raise a toast.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Plugins.Messenger;
using DeapExtensions.Binding.Droid.Views;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.ViewModels.Tab;
using System;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace FoodSafety.Droid.Views.Frags.Tabs
{
    [Register("foodsafety.droid.views.frags.tabs.TargetTabView")]
    public class TargetTabView : MvxFragment
    {
        #region "View Model grab"
        public TargetTabViewModel TargetTabViewModel => (TargetTabViewModel)ViewModel;
        #endregion

        #region "Messenger Injection"
        private IMvxMessenger messenger;
        /// <summary>
        /// Resolved once from the MvvmCross container and cached.
        /// </summary>
        protected IMvxMessenger Messenger => messenger ?? (messenger = Cirrious.CrossCore.Mvx.Resolve<IMvxMessenger>());
        #endregion
        private MvxSubscriptionToken connectionErrorToken;
        private MvxSubscriptionToken switchToInactive;
        private MvxSubscriptionToken failToSwitch;

        BindableExpandableListView MyExpandableListView { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // The base view is created but discarded; the bound layout is what the fragment shows.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            //this.BindingInflate() is part of the binding extension.
            return this.BindingInflate(Resource.Layout.TargetTab, null);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetHasOptionsMenu(true);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v,
            IContextMenuContextMenuInfo menuInfo)
        {
            // Targets is replaced from TasksController before the menu is built, so the view model
            // matches the controller each time a menu opens.
            TargetTabViewModel.Targets = TasksController.Instance.TargetsTypes;
            base.OnCreateContextMenu(menu, v, menuInfo);

            var info = (ExpandableListView.ExpandableListContextMenuInfo)menuInfo;

            // Only child rows get the menu; group rows get no items.
            var type = ExpandableListView.GetPackedPositionType(info.PackedPosition);

            if (type == PackedPositionType.Child)
            {
                menu.SetHeaderTitle("Task management options:");

                new MenuInflater(new ContextThemeWrapper(Activity, Resource.Style.AppTheme)).Inflate(Resource.Menu.task_management_menu, menu);
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            MyExpandableListView = Activity.FindViewById<BindableExpandableListView>(Resource.Id.target_tab_list);
            // Expanding an inactive target is undone at once by collapsing it, so inactive groups
            // stay closed. GroupPosition indexes Targets directly, so Targets must match the
            // list's group order.
            MyExpandableListView.GroupExpand += (sender, e) =>
            {
                if(TargetTabViewModel.Targets[e.GroupPosition].Inactive)
                {
                    MyExpandableListView.CollapseGroup(e.GroupPosition);
                }
            };
            RegisterForContextMenu(MyExpandableListView);

        }

        public override void OnResume()
        {
            base.OnResume();

            // Each token is kept for the matching Unsubscribe in OnPause.
            connectionErrorToken = Messenger.SubscribeOnMainThread<ConnectionErrorMessage>(OnConnectionError);
            // OnSwitchToInactive touches the list, so it runs on the UI thread. FailToSwitch uses
            // plain Subscribe and runs on the publishing thread; OnFailToSwitch posts its toast to
            // the UI thread itself.
            switchToInactive = Messenger.SubscribeOnMainThread<SwitchToInactive>(OnSwitchToInactive);
            failToSwitch = Messenger.Subscribe<FailToSwitch>(OnFailToSwitch);
        }

        public override void OnPause()
        {
            // All three subscriptions end here, so none of their messages is handled while the
            // fragment is paused.
            Messenger.Unsubscribe<FailToSwitch>(failToSwitch);
            Messenger.Unsubscribe<SwitchToInactive>(switchToInactive);
            Messenger.Unsubscribe<ConnectionErrorMessage>(connectionErrorToken);
            connectionErrorToken = null;
            base.OnPause();
        }

        private void OnConnectionError(ConnectionErrorMessage message)
        {
            try
            {
                // Activity is null once the fragment is detached. The resulting
                // NullReferenceException is caught, and its stack is traced instead of showing the
                // toast.
                Activity.RunOnUiThread(() => Toast.MakeText(Activity, "This action requires an active internet connection.",
                    ToastLength.Long).Show());
            }
            catch (NullReferenceException ex)
            {
                Cirrious.CrossCore.Mvx.Trace(ex.StackTrace);
            }
        }

        private void OnSwitchToInactive(SwitchToInactive message)
        {
            // The list is looked up again in the Activity before collapsing the group named by the
            // message.
            MyExpandableListView = Activity.FindViewById<BindableExpandableListView>(Resource.Id.target_tab_list);
            MyExpandableListView.CollapseGroup(message.groupPosition);
        }

        private void OnFailToSwitch(FailToSwitch message)
        {
            Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Failed to submit changes to server, switching back.",
                    ToastLength.Long).Show());
        }
    }
}
