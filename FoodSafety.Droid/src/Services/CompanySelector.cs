using System.Linq;

using Android.App;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services;
using FoodSafety.Core.ViewModels;
using FoodSafety.Droid.Utility;

namespace FoodSafety.Droid.Services
{
    /// <summary>
    /// Lists the user's companies. The pick becomes the session's company and the tabs are
    /// refreshed for it, as MainViewModel does itself when there is only one company. The list
    /// cannot be dismissed without a pick.
    /// </summary>
    public class CompanySelector : ICompanySelector
    {
        public void Show(MainViewModel mainViewModel)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            activity.RunOnUiThread(() =>
            {
                var companies = SessionController.Instance.Companies.ToArray();

                var builder = new AlertDialog.Builder(activity, Resource.Style.OrangeTheme);
                builder.SetTitle("Select company");
                builder.SetItems(companies, (sender, args) =>
                {
                    SessionController.Instance.Company = companies[args.Which];
                    mainViewModel.RefreshCommand();
                });
                builder.SetCancelable(false);

                var alert = builder.Create();
                alert.ShowEvent += AndroidDialogUtilities.DialogShowEvent;
                alert.Show();
            });
        }
    }
}
