/*
 * Binds a fragment to an employee tab view model by inflating the employee tab layout with
 * MvvmCross bindings, and opts the fragment into the options menu.
 */
using Android.OS;
using Android.Views;

using FoodSafety.Core.ViewModels.Tab;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Binding.BindingContext;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Android.Runtime;
using Android.Graphics;

namespace FoodSafety.Droid.Views.Frags.Tabs
{
	[Register("foodsafety.droid.views.frags.tabs.EmployeeTabView")]
	public class EmployeeTabView : MvxFragment
	{
		/// <summary>
		/// Casts the base ViewModel, so it throws if a different view model type was attached.
		/// </summary>
		public EmployeeTabViewModel EmployeeTabViewModel
		{
			get{ return (EmployeeTabViewModel)ViewModel; }
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var ignore = base.OnCreateView(inflater, container, savedInstanceState);
			// A null root means the inflater does not attach the view to the container; the
			// fragment host adds the returned view itself.
			return this.BindingInflate(Resource.Layout.employee_tab_view, null);
		}

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			// Without this the fragment's options menu callbacks are not called.
			this.SetHasOptionsMenu(true);
        }
    }
}
