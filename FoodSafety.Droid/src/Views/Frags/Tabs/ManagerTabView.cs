/*
 * Manager tab fragment that binds the ManagerTab layout to its view model. It lets the manager
 * pick a date whose tasks are then reloaded, and it offers a context menu on task rows to
 * invalidate open tasks through a captured signature. While resumed it listens on the MvvmCross
 * messenger for connection errors and signature-capture outcomes, showing each as a toast.
 * Subscriptions made in OnResume are dropped in OnPause, so messages arriving while paused are not
 * shown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Plugins.Messenger;
using DeapExtensions.Binding.Droid.Views;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Models;
using FoodSafety.Core.ViewModels.Tab;
using FoodSafety.Droid.Views.Dialogs;
using FoodSafety.Droid.Utility;
using System;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using FoodSafety.Core.Entities;

namespace FoodSafety.Droid.Views.Frags.Tabs
{
    [Register("foodsafety.droid.views.frags.tabs.ManagerTabView")]
    public class ManagerTabView : MvxFragment

    {
        #region "View Model grab"

        public ManagerTabViewModel ManagerTabViewModel => (ManagerTabViewModel) ViewModel;
        #endregion

        #region "Messenger Injection"
        private IMvxMessenger messenger;
        /// <summary>
        /// Resolved from the MvvmCross container on first use and then cached.
        /// </summary>
        protected IMvxMessenger Messenger => messenger ?? (messenger = Cirrious.CrossCore.Mvx.Resolve<IMvxMessenger>());
        #endregion

        private MvxSubscriptionToken connectionErrorToken;
        private MvxSubscriptionToken signatureCaptureSuccessToken;
        private MvxSubscriptionToken signatureCaptureFailToken;

        BindableExpandableListView MyExpandableListView { get; set; }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // The base call is made but its returned view is discarded; the bound layout below is
            // what the fragment shows.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            //this.BindingInflate() is part of the binding extension.
            var view = this.BindingInflate(Resource.Layout.ManagerTab, null);

            view.FindViewById<TextView>(Resource.Id.manager_title_date_selector).Click += DateSelect_OnClick;

            return view;
        }

        void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            // Runs when the date picker reports a choice. The view model always takes the new
            // date, but tasks are reloaded only when that date differs from the session's current
            // manager date.
            var dateSelectedHandler = new Action<DateTime>(date =>
            {

                ManagerTabViewModel.ManagerDate = date;

                if (date != SessionController.Instance.ManagerDate)
                {
                    Action ac;
                    // The async lambda is assigned to a plain Action, so ac() returns at its first
                    // await and the session date below is updated before the task load finishes.
                    ac = async () =>
                    {
                        ManagerTabViewModel.Indicator.ShowIndicator("Loading", "Retrieving tasks...");
                        // Passed to GetTasks to copy TasksController's categories into the view
                        // model.
                        Action successAction = () =>
                        {
                            ManagerTabViewModel.Categories = TasksController.Instance.AllCategories;
                        };

                        await new TasksEntity().GetTasks(ManagerTabViewModel.ManagerDateText, successAction);

                        // The loading indicator stays up until GetTasks has completed.
                        ManagerTabViewModel.Indicator.HideIndicator();
                    };

                    ac();
                }
                SessionController.Instance.ManagerDate = date;
            });

            var frag = DatePickerFragment.NewInstance(dateSelectedHandler);
            // The picker opens on the view model's current manager date.
            frag.dateValue = ManagerTabViewModel.ManagerDate;
            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Declares that this fragment contributes to the options menu.
            SetHasOptionsMenu(true);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v,
            IContextMenuContextMenuInfo menuInfo)
        {

            base.OnCreateContextMenu(menu, v, menuInfo);

            // A packed position encodes group and child in one long. Only child rows, which are
            // tasks, get the task management menu; group rows get no items.
            var info = (ExpandableListView.ExpandableListContextMenuInfo)menuInfo;

            var type = ExpandableListView.GetPackedPositionType(info.PackedPosition);

            if (type == PackedPositionType.Child)
            {
                menu.SetHeaderTitle("Task management options:");

                new MenuInflater(new ContextThemeWrapper(Activity,Resource.Style.AppTheme)).Inflate(Resource.Menu.task_management_menu, menu);
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {

            var info = (ExpandableListView.ExpandableListContextMenuInfo)item.MenuInfo;

            // A null MenuInfo falls back to packed position 0, which decodes as a group, so such
            // selections go to the base handler.
            var type = ExpandableListView.GetPackedPositionType(info?.PackedPosition ?? 0);

            if (type == PackedPositionType.Child)
            {
                if (info == null) return base.OnContextItemSelected(item);

                int listGroupPosition = ExpandableListView.GetPackedPositionGroup(info.PackedPosition);

                int listChildPosition = ExpandableListView.GetPackedPositionChild(info.PackedPosition);

                switch (item.ItemId)
                {
                    case Resource.Id.ts_invalid_verify:
                        // The list's group and child positions index TasksController's
                        // AllCategories directly, so the list must present categories and tasks in
                        // that same order.
                        var task = TasksController.Instance.AllCategories[listGroupPosition].Tasks[listChildPosition];

                        // Only a task with none of the invalid, missed, completed or in-progress
                        // flags set can be invalidated; any other task gets a toast instead.
                        if (!task.Invalid && !task.Missed && !task.Completed && !task.Inprogress)
                        {
                            ManagerTabViewModel.CaptureInvalidateSignature(listGroupPosition, task);
                        }
                        else
                        {
                            ShowInvalidTaskMessage();
                        }
                        return true;
                }
            }

            return base.OnContextItemSelected(item);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The list is looked up in the Activity's view hierarchy rather than through this
            // fragment's view, once the activity exists.
            MyExpandableListView = Activity.FindViewById<BindableExpandableListView>(Resource.Id.task_management_ExpandableListView);
            RegisterForContextMenu(MyExpandableListView);
        }

        public override void OnResume()
        {
            base.OnResume();
            
            // These messages are delivered on the UI thread, and each token is kept for the
            // matching Unsubscribe in OnPause.
            connectionErrorToken = Messenger.SubscribeOnMainThread<ConnectionErrorMessage>(OnConnectionError);
            signatureCaptureSuccessToken = Messenger.SubscribeOnMainThread<SignatureCaptureSuccessMessage>(
                OnSignatureCaptureSuccess);
            signatureCaptureFailToken = Messenger.SubscribeOnMainThread<SignatureCaptureFailMessage>(
                OnSignatureCaptureFail);
        }

        public override void OnPause()
        {
            Messenger.Unsubscribe<ConnectionErrorMessage>(connectionErrorToken);
            Messenger.Unsubscribe<SignatureCaptureSuccessMessage>(signatureCaptureSuccessToken);
            Messenger.Unsubscribe<SignatureCaptureFailMessage>(signatureCaptureFailToken);
            
            connectionErrorToken = null;
            signatureCaptureSuccessToken = null;
            signatureCaptureFailToken = null;
            base.OnPause();
        }

        private void OnConnectionError(ConnectionErrorMessage message)
        {
            // Activity is null once the fragment is detached. The NullReferenceException that
            // causes is caught, and its stack is traced instead of showing the toast.
            try
            {
                Activity.RunOnUiThread(() => Toast.MakeText(Activity, "This action requires an active internet connection.",
                    ToastLength.Long).Show());
            }
            catch (NullReferenceException ex)
            {
                Cirrious.CrossCore.Mvx.Trace(ex.StackTrace);
            }
        }

        private void OnSignatureCaptureSuccess(SignatureCaptureSuccessMessage message)
        {

            try
            {
                Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Signature captured successfully", ToastLength.Long).Show());
            }
            catch (NullReferenceException ex)
            {
                Cirrious.CrossCore.Mvx.Trace(ex.StackTrace);
            }
        }

        private void OnSignatureCaptureFail(SignatureCaptureFailMessage message)
        {
            try
            {
                Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Signature was not captured, please try again", ToastLength.Long).Show());
            }
            catch (NullReferenceException ex)
            {
                Cirrious.CrossCore.Mvx.Trace(ex.StackTrace);
            }
        }

        private void ShowInvalidTaskMessage()
        {
            // if someone tries to invalidate a missing or completed task notify them
            try
            {
                Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Can only invalidate Open status tasks", ToastLength.Short).Show());
            }
            catch (NullReferenceException ex)
            {
                Cirrious.CrossCore.Mvx.Trace(ex.StackTrace);
            }
        }
    }
}
