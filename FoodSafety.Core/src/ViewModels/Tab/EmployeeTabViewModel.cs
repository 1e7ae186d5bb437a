/*
 * Holds the category list for the employee tab. The constructor subscribes to UpdatedTasksMessage,
 * and each message reloads the list from TasksController.UserCategories; MainViewModel's refresh
 * also assigns it. HasCategories is derived from the list and is notified alongside it.
 * ShowTaskCommand finds the category containing the chosen task and navigates to
 * EmployeeTaskViewModel with its code and task number.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Models;

namespace FoodSafety.Core.ViewModels.Tab
{
    public class EmployeeTabViewModel : BaseSubTabViewModel
    {
        /// <summary>
        /// Kept in a field because the MvvmCross messenger holds subscribers weakly by default, so
        /// the subscription lasts only as long as this token is referenced.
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
        private ObservableCollection<Category> categories = new ObservableCollection<Category>();
        public ObservableCollection<Category> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                RaisePropertyChanged(() => Categories);
                RaisePropertyChanged(() => HasCategories);
            }
        }

        public bool HasCategories
        {
            // Recomputed on each read; the Categories setter raises its notification so bindings
            // re-read it.
            get { return Categories.Count > 0; }
        }


        public EmployeeTabViewModel()
        {
            updatedTasksToken = Messenger.SubscribeOnMainThread<UpdatedTasksMessage>(OnTasksUpdated);
        }

        private void OnTasksUpdated(UpdatedTasksMessage message)
        {
            // Replaces the whole collection rather than editing it, so the setter's notifications
            // for Categories and HasCategories both fire.
            InvokeOnMainThread(() => Categories = TasksController.Instance.UserCategories);
        }

        MvxCommand<Task> showTaskCommand;
        public IMvxCommand ShowTaskCommand
        {
            get
            {
                showTaskCommand = showTaskCommand ?? new MvxCommand<Task>(DoChildSelect);
                return showTaskCommand;
            }
        }
        void DoChildSelect(Task task)
        {
            // Single throws unless exactly one category holds the task number, so task numbers
            // must be unique across the user categories.
            Category category = Categories.Single(c => c.HasTask(task.TaskNumber));
            // Passed as navigation parameters named categoryCode and taskNumber, the same names
            // the Init methods of the other task view models here take.
            ShowViewModel<EmployeeTaskViewModel>(new { categoryCode = category.Code, taskNumber = task.TaskNumber });
        }





    }
}
