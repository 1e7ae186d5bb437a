/*
 * Open tab fragment that binds the OpenTab layout to its view model and, while resumed, listens
 * for ErrorAssigningTaskMessage. Each such message raises an alert dialog telling the user the
 * task could not be assigned, styled with the shared title-divider colouring. The subscription
 * starts in OnResume and ends in OnPause.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Plugins.Messenger;
using DeapExtensions.Binding.Droid.Views;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Models;
using FoodSafety.Core.ViewModels.Tab;
using FoodSafety.Droid.Utility;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace FoodSafety.Droid.Views.Frags.Tabs
{
    [Register("foodsafety.droid.views.frags.tabs.OpenTabView")]
    public class OpenTabView : MvxFragment
    {
        #region "View Model grab"
        public OpenTabViewModel OpenTabViewModel => (OpenTabViewModel)ViewModel;
        #endregion

        #region "Messenger Injection"
        private IMvxMessenger messenger;
        protected IMvxMessenger Messenger => messenger ?? (messenger = Cirrious.CrossCore.Mvx.Resolve<IMvxMessenger>());
        #endregion

        private MvxSubscriptionToken errorAssigningTaskToken;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // The base view is created but discarded; the bound OpenTab layout is returned
            // instead.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);



            //this.BindingInflate() is part of the binding extension.
            return this.BindingInflate(Resource.Layout.OpenTab, null);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetHasOptionsMenu(true);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The token is kept so OnPause can unsubscribe with it.
            errorAssigningTaskToken = Messenger.SubscribeOnMainThread<ErrorAssigningTaskMessage>(OnErrorAssigningTask);

        }

        public override void OnPause()
        {
            Messenger.Unsubscribe<ErrorAssigningTaskMessage>(errorAssigningTaskToken);
            errorAssigningTaskToken = null;

            base.OnPause();
        }

        private void OnErrorAssigningTask(ErrorAssigningTaskMessage message)
        {
            // No dialog is raised for an Activity that is already finishing.
            if (Activity.IsFinishing == false)
            {
                Activity.RunOnUiThread(() =>
                {
                    // The builder is given AppTheme explicitly rather than using the activity's
                    // default dialog theme.
                    var dialog = new AlertDialog.Builder(Activity, Resource.Style.AppTheme);
                    dialog.SetTitle("Error assigning task");
                    dialog.SetMessage("Unable to assign task.  Please try again.");
                    var alert = dialog.Create();
                    // The handler is attached before Show, so it runs when the dialog appears and
                    // recolours the title divider.
                    alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                    alert.Show();
                });
            }
        }
    }
}
