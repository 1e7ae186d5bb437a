/*
 * Shows task categories for a chosen manager date and lets the manager move that date, open a
 * task, and open signature screens. Each assignment to Categories rebuilds WrappedCategories, with
 * each wrapper holding a reference back to this view model, and notifies the dependent properties.
 * The lists come from TasksController.Instance.AllCategories after a tasks fetch for a new date,
 * after an UpdatedTasksMessage, or after replication. The date is kept both here and in
 * SessionController.Instance.ManagerDate. ManagerDateText gives the form passed to the fetch and
 * to the task screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Microsoft.AppCenter.Analytics;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;

using FoodSafety.Core.Models;
using FoodSafety.Core.ViewModels.Helpers;

using FoodSafety.Core.Services;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Entities;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Utilities;

namespace FoodSafety.Core.ViewModels.Tab
{
	public class ManagerTabViewModel : BaseSubTabViewModel
	{
		private ObservableCollection<Category> categories = new ObservableCollection<Category>();
		private readonly ObservableCollection<WrappedManagerCategory> wrappedCategories = new ObservableCollection<WrappedManagerCategory>();
		/// <summary>
		/// Kept in a field because a messenger subscription lasts only while its token is
		/// referenced.
		/// </summary>
		private readonly MvxSubscriptionToken updatedTasksToken;
		/// <summary>
		/// Starts at the current time of day, which AddDays keeps when the date is stepped.
		/// </summary>
		private DateTime managerDate = DateTime.Now;	

		private IMvxMessenger messenger;	
		public IMvxMessenger Messenger
		{
			get
			{
				// Resolved on first use and cached.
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

		public ManagerTabViewModel()
		{
			// Reading Messenger here resolves the messenger, so the subscription exists from
			// construction on.
			updatedTasksToken = Messenger.SubscribeOnMainThread<UpdatedTasksMessage>(message => OnTasksUpdated(message));
		}

		public ObservableCollection<Category> Categories
		{
			get
			{
				return categories;
			}
			set
			{
				categories = value;
				// Cleared first so the wrappers match only the new list; the value must not be
				// null, since it is enumerated next.
				wrappedCategories.Clear();

				foreach (Category category in categories)
				{
					wrappedCategories.Add(new WrappedManagerCategory(category, this));
				}

				RaisePropertyChanged(() => Categories);
				RaisePropertyChanged(() => WrappedCategories);
				RaisePropertyChanged(() => HasCategories);
			}
		}

		/// <summary>
		/// Computed, so the Categories setter raises its change notification.
		/// </summary>
		public bool HasCategories
		{
			get { return Categories.Count > 0; }
		}

		public ObservableCollection<WrappedManagerCategory> WrappedCategories
		{
			get
			{
				return wrappedCategories;
			}
		}

		public ICommand IncrementDateCommand
		{
			get
			{
				// A new command object is built on every read. The indicator is shown, the date
				// moves one day, and the session copy is updated before the fetch, so the session
				// holds the new date during the request.
				return new MvxCommand(async () =>
				{
					Indicator.ShowIndicator("Loading", "Retrieving tasks...");
					ManagerDate = ManagerDate.AddDays(1);
					SessionController.Instance.ManagerDate = ManagerDate;

					// Passed to GetTasks so that, when run, it replaces the list with
					// AllCategories and so rebuilds the wrappers.
					Action action = () => Categories = TasksController.Instance.AllCategories;

					await new TasksEntity().GetTasks(ManagerDateText, action);

					// Hidden only after the awaited fetch returns.
					Indicator.HideIndicator();
				});
			}
		}

		public ICommand DecrementDateCommand
		{
			get
			{
				return new MvxCommand(async () =>
				{
					Indicator.ShowIndicator("Loading", "Retrieving tasks...");
					ManagerDate = ManagerDate.AddDays(-1);
					SessionController.Instance.ManagerDate = ManagerDate;

					Action action = () => Categories = TasksController.Instance.AllCategories;

					await new TasksEntity().GetTasks(ManagerDateText, action);

					Indicator.HideIndicator();
				});
			}
		}

		private IMvxCommand showTaskCommand;
		public IMvxCommand ShowTaskCommand
		{
			get
			{
				// Built once and reused on later reads.
				showTaskCommand = showTaskCommand ?? new MvxCommand<Models.Task>(DoChildSelect);
				return showTaskCommand;
			}
		}

		public DateTime ManagerDate
		{
			get
			{
				return managerDate;
			}

			set
			{
				managerDate = value;
				RaisePropertyChanged(() => ManagerDate);
				RaisePropertyChanged(() => ManagerDateText);
				RaisePropertyChanged(() => ManagerShortDateText);	
			}
		}

		public string ManagerDateText
		{
			get
			{
				// Eight digits, year then month then day, used as the date key for fetching and
				// navigation.
				return ManagerDate.ToString("yyyyMMdd");
			}
		}

		public string ManagerShortDateText
		{
			get
			{
				// The current culture's short date pattern, for display only.
				return ManagerDate.ToString("d");
			}
		}

		private void OnTasksUpdated(UpdatedTasksMessage message)
		{
			// Ignores the message content and reloads the whole list from AllCategories.
			InvokeOnMainThread(() => Categories = TasksController.Instance.AllCategories);	
		}

		private void DoChildSelect(Models.Task task)
		{
			// SingleOrDefault throws InvalidOperationException if more than one category holds the
			// task number; if none does, nothing is shown.
			Category category = Categories.SingleOrDefault(c => c.HasTask(task.TaskNumber));
			if (category != null)
			{
				// The anonymous object's property names become the navigation parameters of the
				// task screen.
				var bundle = new { categoryCode = category.Code, taskNumber = task.TaskNumber, date = this.ManagerDateText };
				ShowViewModel<ManagerTaskViewModel>(bundle);
			}
		}

		public void DoManagerSignatureClick(Category category)
		{
			// Sign-off covers the whole category, so the task number is empty and signatureType
			// selects the mode.
			var bundle = new { categoryCode = category.Code, taskNumber = "", signatureType = "categorySignOff" };
			ShowViewModel<SignatureViewModel>(bundle);

			// Starts replication and a reload right after the navigation request, without waiting
			// for the signature to be captured.
			RefreshCommand();
		}

		public void CaptureInvalidateSignature(int groupPos, Models.Task task)
		{
			// groupPos indexes AllCategories directly, so it must be a valid position in that
			// list.
			var bundle = new { categoryCode = TasksController.Instance.AllCategories[groupPos].Code, taskNumber = task.TaskNumber, signatureType = "invalidateTask" };
			ShowViewModel<SignatureViewModel>(bundle);

			RefreshCommand();
		}

		public void RefreshCommand()
		{
			// As an Action, the async lambda returns at its first await, so RefreshCommand returns
			// before replication ends; Categories is reassigned only after Replicate completes.
			Action action = async () =>
			{
				await ReplicationController.Instance.Replicate();
				Categories = TasksController.Instance.AllCategories;
			};

			InvokeOnMainThread(action);
		}
	}
}
