/*
 * Shows the task categories that are still unassigned and lets the user claim a task, moving it
 * into their own categories. Categories is replaced from
 * TasksController.Instance.UnassignedCategories when an UpdatedTasksMessage arrives or after a
 * claim. Each replacement rebuilds WrappedCategories. A claim runs on the main thread: it stops
 * when offline, skips a repeat claim of the same task within a minute, and otherwise calls
 * AssignTask with a callback that runs RemoveTaskFromList. That method adds the task to the
 * matching user category, records it through IDataService, removes it from its unassigned category
 * and drops that category once it is empty.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;

using FoodSafety.Core.Models;
using FoodSafety.Core.ViewModels.Helpers;

using FoodSafety.Core.Controllers;
using FoodSafety.Core.Services;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Utilities;

namespace FoodSafety.Core.ViewModels.Tab
{
	public class OpenTabViewModel : BaseSubTabViewModel
	{
		private ObservableCollection<Category> categories = new ObservableCollection<Category>();
		private readonly ObservableCollection<WrappedOpenCategory> wrappedCategories = new ObservableCollection<WrappedOpenCategory>();

		/// <summary>
		/// Kept so the subscription stays alive for the life of the view model.
		/// </summary>
		private readonly MvxSubscriptionToken updatedTasksToken;
		private IMvxMessenger messenger;	
		public IMvxMessenger Messenger
		{
			get
			{
				messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
				return messenger;
			}
		}

		private IConnectionStatusService connectionStatusService;
		private IConnectionStatusService ConnectionStatusService
		{
			get
			{
				// Resolved on first use and cached.
				connectionStatusService = connectionStatusService ?? Mvx.Resolve<IConnectionStatusService>();
				return connectionStatusService;
			}
		}

		public OpenTabViewModel()
		{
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
				// Cleared first so the wrappers match only the new list.
				wrappedCategories.Clear();

				foreach (Category category in categories)
				{
					wrappedCategories.Add(new WrappedOpenCategory(category, this));
				}

				RaisePropertyChanged(() => Categories);
				RaisePropertyChanged(() => WrappedCategories);
				RaisePropertyChanged(() => HasCategories);
			}
		}

		public bool HasCategories
		{
			get { return Categories.Count > 0; }
		}

		public ObservableCollection<WrappedOpenCategory> WrappedCategories
		{
			get
			{
				return wrappedCategories;
			}
		}

		/// <summary>
		/// Together with the time below, this throttles repeat claims. Claiming one task at
		/// 10:00:00 and again at 10:00:30 skips the second call, since 10:01:00 is not before
		/// 10:00:30; a retry at 10:01:30 goes ahead.
		/// </summary>
		private string lastTaskAssinged;
		/// <summary>
		/// DateTime.MinValue at first, so the first claim always passes the time test.
		/// </summary>
		DateTime lastTaskAssingedTime = default(DateTime);

		private IMvxCommand assignTaskCommand;
		public IMvxCommand AssignTaskCommand
		{
			get
			{
				assignTaskCommand = assignTaskCommand ?? new MvxCommand<Models.Task>(DoAssignTask);
				return assignTaskCommand;
			}
		}

		public void DoAssignTask(Models.Task task)
		{
			// Tracked before the category lookup, so it is recorded even when no category holds
			// the task.
			AnalyticsUtilities.TrackEvent("TaskClaimed", new Dictionary<string, string>
			{
				{ "task number", task.TaskNumber }
			});

			// An InvalidOperationException here, when several categories hold the number, is
			// thrown outside the try below and reaches the caller.
			var category = Categories.SingleOrDefault(c => c.HasTask(task.TaskNumber));
			if (category == null) { return; }

			InvokeOnMainThread(async () =>
			{
				try
				{
					if (!ConnectionStatusService.IsOnline())
					{
						Messenger.Publish(new ConnectionErrorMessage(this));
						return;
					}

					Action postReplicationAction = () =>
					{
						bool result = RemoveTaskFromList(task, category);

						if (!result)
						{
							Messenger.Publish(new ErrorAssigningTaskMessage(this));
						}
					};

					// A different task number always proceeds; the same number proceeds only once
					// more than a minute has passed.
					if (lastTaskAssinged != task.TaskNumber || lastTaskAssingedTime.AddMinutes(1) < DateTime.Now)
					{
						lastTaskAssinged = task.TaskNumber;
						lastTaskAssingedTime = DateTime.Now;

						await task.AssignTask(postReplicationAction);
					}

					// Runs even when the claim was skipped by the throttle.
					RaiseAllPropertiesChanged();
				}
				catch(InvalidOperationException ioe)
				{
					Mvx.Trace(ioe.StackTrace);
				}
				catch(TaskCanceledException taske)
				{
					Mvx.Trace(taske.StackTrace);
				}
			});
		}

		private bool RemoveTaskFromList(Models.Task task, Category category)
		{
			// Creates the user category first so the lookup below can find it.
			if (!TasksController.Instance.HasUserCategory(category.Code))
			{
				TasksController.Instance.UserCategories.Add(new Category(category.Code, category.Description));
			}

			try
			{
				// Matches codes by exact, case-sensitive ordinal comparison. A missing match leads
				// to the NullReferenceException path, which returns false so the caller publishes
				// ErrorAssigningTaskMessage.
				Category userCategory = TasksController.Instance.UserCategories.SingleOrDefault(c => String.CompareOrdinal(c.Code, category.Code) == 0);
				userCategory.Add(task);
			}
			catch (NullReferenceException nre)
			{
				Mvx.Trace(nre.StackTrace);
				return false;
			}

			IDataService dataService = Mvx.Resolve<IDataService>();
			// Persisted only after the task has been added to the user category in memory.
			dataService.AddTask(task, category);

			category.RemoveTask(task);
			if (!category.Tasks.Any())
			{
				// Looked up by code in UnassignedCategories, since the emptied category is dropped
				// from that list by its code.
				Category unassignedCategory = TasksController.Instance.UnassignedCategories.SingleOrDefault(c => String.CompareOrdinal(c.Code, category.Code) == 0);
				TasksController.Instance.UnassignedCategories.Remove(unassignedCategory);
			}

			// Reassigned so the wrappers are rebuilt from the updated unassigned list.
			Categories = TasksController.Instance.UnassignedCategories;
			RaiseAllPropertiesChanged();

			return true;
		}

		private void OnTasksUpdated(UpdatedTasksMessage message)
		{
			InvokeOnMainThread(() =>
			{
				// Ignores the message content and reloads the whole unassigned list.
				Categories = TasksController.Instance.UnassignedCategories;
			});
		}
	}
}
