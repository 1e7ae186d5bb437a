/*
 * Backs the targets tab. Assigning Targets rebuilds a matching collection of WrappedTargetType
 * wrappers and sets text sizes from IsSmallScreen, and the wrappers' commands call back into the
 * two toggle methods. Each toggle shows a loading indicator, sets the session's IsLoading flag,
 * sends the item's current Inactive value through TargetActiveEntity.SetTarget, and on failure
 * flips Inactive back on the main thread. The messenger and indicator service are resolved from
 * the Mvx container on first use.
 */
using System.Collections.ObjectModel;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Utilities;
using Cirrious.CrossCore;
using System;
using System.Threading.Tasks;
using FoodSafety.Core.Entities;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services;
using FoodSafety.Core.ViewModels.Helpers;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Messages;
using FoodSafety.Core.ViewModels.Tab;
using FoodSafety.Core.Models;

namespace FoodSafety.Core.ViewModels.Tab
{
    public class TargetTabViewModel : BaseSubTabViewModel
    {
        private ObservableCollection<TargetType> targets = new ObservableCollection<TargetType>();
        private readonly MvxSubscriptionToken updatedTasksToken;

        /// <summary>
        /// Set this before Targets is assigned, because the setter and every WrappedTargetType read
        /// it while building.
        /// </summary>
        public bool IsSmallScreen { get; set; }

        public ObservableCollection<TargetType> Targets
        {
            get
            {
                return targets;
            }
            // Rebuilds all wrappers from the new collection and writes TextSize on each item (16
            // on small screens, 24 otherwise). Later changes made inside the ObservableCollection
            // do not rebuild the wrappers.
            set
            {
                targets = value;
                wrappedTargetTypes.Clear();
                foreach (var item in targets)
                {
                    if (IsSmallScreen)
                    {
                        item.TextSize = 16;
                    }
                    else
                    {
						item.TextSize = 24;
                    }
                    wrappedTargetTypes.Add(new WrappedTargetType(item, this));
                }
                RaisePropertyChanged(() => Targets);
                RaisePropertyChanged(() => WrappedTargetType);
            }
        }
        private ObservableCollection<WrappedTargetType> wrappedTargetTypes = new ObservableCollection<WrappedTargetType>();
        /// <summary>
        /// Sends the type's Inactive flag as it stands at the time of the call, and passes true as
        /// the last argument. Because this is async void, callers cannot await it.
        /// </summary>
        public async void TargetTypeInvertActivity(TargetType targetType)
        {
            var updateCompletion = new Action(() =>
            {
                // Only a switch to inactive is announced. The type's position is found by Name in
                // Targets, so a match at index 2 publishes SwitchToInactive with 2, and no match
                // leaves i at -1 so nothing is published.
                if (targetType.Inactive)
                { 
                    int i = -1;
                    for (int j = 0; j < Targets.Count; j++)
                    {
                        if (Targets[j].Name == targetType.Name)
                        {
                            i = j;
                            break;
                        }
                    }

                    if (i != -1) Messenger.Publish(new SwitchToInactive(this, i));
                }
            });

            var failure = new Action(() =>
            {
                Messenger.Publish(new FailToSwitch(this));
                // Restores the opposite Inactive value on the UI thread, undoing the value that
                // was sent, and refreshes every binding so the view shows it.
                InvokeOnMainThread(() =>
                {
                    targetType.Inactive = !targetType.Inactive;
                    RaiseAllPropertiesChanged();
                });
            });


            Indicator.ShowIndicator("Shutting Down", "Loading...");
            SessionController.Instance.IsLoading = true;

            await new TargetActiveEntity().SetTarget(updateCompletion, failure, targetType.Name, targetType.Inactive, true);

            // Keeps the indicator up for another 500 ms after SetTarget returns, then clears
            // IsLoading.
            await System.Threading.Tasks.Task.Delay(500);
            SessionController.Instance.IsLoading = false;
            Indicator.HideIndicator();
        }

        public async void TargetInvertActivity(Target target)
        {
            var failure = new Action(() =>
            {
                InvokeOnMainThread(() =>
                {
                    target.Inactive = !target.Inactive;
                    RaiseAllPropertiesChanged();
                });
            });

            Indicator.ShowIndicator("Shutting Down", "Loading...");
            SessionController.Instance.IsLoading = true;

            // A single target passes no success callback and false as the last argument, so
            // nothing in this method runs on success.
            await new TargetActiveEntity().SetTarget(null, failure, target.Name, target.Inactive, false);

            await System.Threading.Tasks.Task.Delay(500);
            SessionController.Instance.IsLoading = false;
            Indicator.HideIndicator();
        }

        public ObservableCollection<WrappedTargetType> WrappedTargetType
        {
            get { return wrappedTargetTypes; }
        }


        private IMvxMessenger messenger;
        public IMvxMessenger Messenger
        {
            get
            {
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

        private IIndicatorService indicator;
        public IIndicatorService Indicator
        {
            get
            {
                indicator = indicator ?? Mvx.Resolve<IIndicatorService>();
                return indicator;
            }
        }
    }
}
