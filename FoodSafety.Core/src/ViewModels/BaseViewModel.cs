/*
 * Base for the view models: it adds container lookup of services and a setter that raises change
 * notification only on a real change.
 */
using System;
using System.Linq.Expressions;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

namespace FoodSafety.Core.ViewModels
{
    public abstract class BaseViewModel : MvxViewModel
    {
        public TService GetService<TService>() where TService : class
        {
            return Mvx.Resolve<TService>();
        }

        protected void SetProperty<T>(ref T backingStore, T value,
                                      Expression<Func<T>> property)
        {
            // Uses object.Equals, so an equal value, or null replacing null, leaves the field and
            // listeners untouched.
            if (Equals(backingStore, value))
            {
                return;
            }

            backingStore = value;
            RaisePropertyChanged(property);
        }
    }
}
