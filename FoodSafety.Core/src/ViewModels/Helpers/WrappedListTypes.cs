/*
 * Wraps categories, tasks, task fields, target types and targets so list views can bind to them
 * and send commands back to the tab view model that owns them. The three list wrappers implement
 * IList by passing every call to an inner List. The manager category shares its category's own
 * task list, while the open-category and target-type wrappers build new lists of item wrappers in
 * their constructors. Each command property builds a fresh MvxCommand on every read, and its
 * action calls a method on the parent given at construction. The two task-field wrappers replace
 * the field's Values list as they are built, so they change the shared TaskField itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FoodSafety.Core.Models;
using FoodSafety.Core.ViewModels.Tab;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.ViewModels.Helpers;
using Task = FoodSafety.Core.Models.Task;

namespace FoodSafety.Core.ViewModels.Helpers
{
    #region Manager

    /// <summary>
    /// Tasks is the same List instance as category.Tasks, so Add, Remove, Insert and indexer writes
    /// change the category's own list until Tasks is reassigned.
    /// </summary>
    public class WrappedManagerCategory : IList<Task>
    {
        public List<Task> Tasks { get; set; }
        public WrappedManagerCategory(Category category, ManagerTabViewModel parent)
         {
             TheCategory = category;
             Tasks = category.Tasks;
            Parent = parent;
        }

        private ManagerTabViewModel Parent { get; set; }

        /// <summary>
        /// The lambda reads TheCategory when the command runs, not when it is created, and each
        /// read of this property returns a new command object.
        /// </summary>
        public IMvxCommand ManagerSignCommand
        {
            get
            {
                return new MvxCommand(()=>Parent.DoManagerSignatureClick(TheCategory));
            }
        }

        public Category TheCategory { get; private set; }

        #region IList<object> Members
        public IEnumerator<Task> GetEnumerator()
        {
            return Tasks.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Delegates to List.CopyTo, so a null array, a negative index or too little room after
        /// index throws just as List does.
        /// </summary>
        public void CopyTo(Task[] array, int index)
        {
            Tasks.CopyTo(array, index);
        }

        public int Count
        {
            get { return Tasks.Count; }
        }

        /// <summary>
        /// IsSynchronized, SyncRoot, IsFixedSize and IsReadOnly are never assigned in this class,
        /// so they report false, null, false and false.
        /// </summary>
        public bool IsSynchronized { get; private set; }

        public object SyncRoot { get; private set; }

        public void Add(Task value)
        {
            Tasks.Add(value);
        }

        public void Clear()
        {
            Tasks.Clear();
        }

        public bool Contains(Task value)
        {
            return Tasks.Contains(value);
        }

        public int IndexOf(Task value)
        {
            return Tasks.IndexOf(value);
        }

        public void Insert(int index, Task value)
        {
            Tasks.Insert(index, value);
        }

        public bool Remove(Task value)
        {
            return Tasks.Remove(value);
        }

        public void RemoveAt(int index)
        {
            Tasks.RemoveAt(index);
        }

        public bool IsFixedSize{ get; private set; }

        public bool IsReadOnly{ get; private set; }

        /// <summary>
        /// Reads and writes go straight to the inner list, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Task this[int index]
        {
            get
            {
                return Tasks[index];
            }
            set
            {
                Tasks[index] = value;
            }
        }
		#endregion
	}

    /// <summary>
    /// Pairs one task field with its owning task for binding, and routes comment, popup and scan
    /// actions to EmployeeTaskViewModel.
    /// </summary>
    public class WrappedEmployeeTaskField
    {
        private readonly EmployeeTaskViewModel parent;

        public TaskField TheField { get; set; }

        public Task TheTask { get; set; }

        public IMvxCommand CommentCommand
        {
            get
            {
                return new MvxCommand(() => parent.DoCommentCommand(TheField));
            }
        }

        public IMvxCommand TaskPopupCommand
        {
            get
            {
                return new MvxCommand(() => parent.DoTaskPopupCommand(TheField));
            }
        }

        /// <summary>
        /// Fields that are not scannable steps get null, so a bound control has no command;
        /// scannable fields get a new async command on each read.
        /// </summary>
        public IMvxCommand ScanCheckCommand
        {
            get 
            {
                if(TheField.ScannableStep)
                {
                    return new MvxCommand(async () => 
                    {
                        await DoScanCheckCommand();    
                    });
                }
                return null;
            }
        }

        /// <summary>
        /// Scanning runs only while the parent's done-button text is exactly "Complete"
        /// (case-sensitive); with any other text the call returns without doing anything.
        /// </summary>
        public async System.Threading.Tasks.Task DoScanCheckCommand()
        {
            if (parent.DoneButtonText == "Complete")
            {
                await TheField.ScanFieldBarcode();
            }
        }

        /// <summary>
        /// For drop-down fields, every value equal to TaskField.DefaultDropDownString is removed
        /// and the filtered list is assigned back to the field, keeping the original order. For
        /// example, [placeholder, Yes, No] becomes [Yes, No], and the shared TaskField is changed
        /// for every holder.
        /// </summary>
        public WrappedEmployeeTaskField(TaskField field, Task task, EmployeeTaskViewModel employeeTaskViewModel)
        {
            if (field.IsDropDown)
            {
                var NewValues = new List<TaskValue>();
                foreach (var item in field.Values)
                {
                    if (item.Value != TaskField.DefaultDropDownString) NewValues.Add(item);
                }
                field.Values = NewValues;
            }
            TheField = field;
            TheTask = task;
            parent = employeeTaskViewModel;
        }
    }

    /// <summary>
    /// Wraps each task of the category in a WrappedOpenTask, in the category's order. The list is
    /// built once, so tasks added to the category later do not appear here.
    /// </summary>
    public class WrappedOpenCategory : IList<WrappedOpenTask>
    {
        public List<WrappedOpenTask> OpenTasks {get; set;} = new List<WrappedOpenTask>();

        public Category TheCategory { get; set; }

        public string Description { get; set; }


        public WrappedOpenCategory(Category category, OpenTabViewModel parent)
        {
            TheCategory = category;
            // Description is copied once, so a later change to category.Description is not
            // reflected here.
            Description = category.Description;

            OpenTasks.Clear();

            foreach (Task item in category.Tasks)
            {
                OpenTasks.Add(new WrappedOpenTask(item, parent));
            }
            
        }

		#region IList<object> Members
		public IEnumerator<WrappedOpenTask> GetEnumerator()
		{
			return OpenTasks.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void CopyTo(WrappedOpenTask[] array, int index)
		{
			OpenTasks.CopyTo(array, index);
		}

		public int Count
		{
			get { return OpenTasks.Count; }
		}

		/// <summary>
		/// As in the manager wrapper, these are never assigned and keep their default values.
		/// </summary>
		public bool IsSynchronized { get; private set; }

		public object SyncRoot { get; private set; }

		public void Add(WrappedOpenTask value)
		{
			OpenTasks.Add(value);
		}

		public void Clear()
		{
			OpenTasks.Clear();
		}

		public bool Contains(WrappedOpenTask value)
		{
			return OpenTasks.Contains(value);
		}

		public int IndexOf(WrappedOpenTask value)
		{
			return OpenTasks.IndexOf(value);
		}

		public void Insert(int index, WrappedOpenTask value)
		{
			OpenTasks.Insert(index, value);
		}

		public bool Remove(WrappedOpenTask value)
		{
			return OpenTasks.Remove(value);
		}

		public void RemoveAt(int index)
		{
			OpenTasks.RemoveAt(index);
		}

		public bool IsFixedSize { get; private set; }

		public bool IsReadOnly { get; private set; }

		public WrappedOpenTask this[int index]
		{
			get
			{
				return OpenTasks[index];
			}
			set
			{
				OpenTasks[index] = value;
			}
		}
		#endregion
	}

	public class WrappedOpenTask
	{
		private readonly OpenTabViewModel parent;

		public IMvxCommand AssignCommand
		{
			get
			{
				// The task is looked up when the command runs and is handed to the open tab's
				// DoAssignTask.
				return new MvxCommand(() => parent.DoAssignTask(TheTask));
			}
		}

		public Task TheTask { get; private set; }

        /// <summary>
        /// Reads straight through to the task on every access, so the value follows the task,
        /// though this wrapper raises no change notification.
        /// </summary>
        public bool CreateCompleteTextVisible 
        { 
            get 
            { 
                return TheTask.CreateCompleteTextVisible; 
            }
        }

        public string CreateCompleteText 
        { 
            get 
            { 
                return TheTask.CreateCompleteText; 
            }
        }

        public WrappedOpenTask(Task task, OpenTabViewModel openTabViewModel)
		{
			TheTask = task;
			parent = openTabViewModel;
		}
	}

	public class WrappedManagerTaskField
	{
        private readonly ManagerTaskViewModel parent;

		public TaskField TheField { get; set; }

        public IMvxCommand CommentCommand
        {
            get
            {
				return new MvxCommand(() => parent.DoCommentCommand(TheField));
            }
        }
        
		

		public IMvxCommand TaskPopupCommand
		{
			get
			{
				return new MvxCommand(() => parent.DoTaskPopupCommand(TheField));
			}
		}

		/// <summary>
		/// For drop-down fields, field.Values is replaced by a new List that holds the same
		/// entries, placeholder included. This is unlike the employee wrapper, which filters the
		/// placeholder out.
		/// </summary>
		public WrappedManagerTaskField(TaskField field, ManagerTaskViewModel managerTaskViewModel)
		{
			if (field.IsDropDown)
			{
				var NewValues = new List<TaskValue>();
                NewValues.AddRange(field.Values);
                field.Values = NewValues;
			}
			TheField = field;
			parent = managerTaskViewModel;
		}
	}
	#endregion

	#region TargetType

	/// <summary>
	/// Wraps a target type's child targets for binding, and sets each child's text size from the
	/// parent's IsSmallScreen while building.
	/// </summary>
	public class WrappedTargetType : IList<WrappedTargetField>
	{
		private List<WrappedTargetField> targets = new List<WrappedTargetField>();
		public List<WrappedTargetField> Targets
		{
			get
			{
				return targets;
			}
			set
			{
				targets = value;
			}
		}

		private TargetTabViewModel Parent { get; set; }
		public TargetType TargetType { get; private set; }

		public IMvxCommand TargetTypeInvertActivity
		{
			get
			{
				// Passes this wrapper's TargetType to the parent when the command runs.
				return new MvxCommand(() => Parent.TargetTypeInvertActivity(TargetType));
			}
		}


		public WrappedTargetType(TargetType targetType, TargetTabViewModel parent)
		{
			TargetType = targetType;
			Parent = parent;

            targets.Clear();

            // With no children the constructor stops here and Targets stays empty.
            if (targetType.Children.Count == 0) return;
            foreach (Target item in targetType.Children)
            {
                // Children get 16 on small screens and 22 otherwise. The view model gives the
                // target type itself 24 on larger screens, so children are drawn smaller; the
                // Target object is changed in place.
                if (Parent.IsSmallScreen)
                {
                    item.TextSize = 16;
                }
                else
                {
                    item.TextSize = 22;
                }
                Targets.Add(new WrappedTargetField(item, parent));
            }
		}

		#region IList<object> Members
		public IEnumerator<WrappedTargetField> GetEnumerator()
		{
			return Targets.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void CopyTo(WrappedTargetField[] array, int index)
		{
			Targets.CopyTo(array, index);
		}

		public int Count
		{
			get { return Targets.Count; }
		}

		public bool IsSynchronized { get; private set; }

		public object SyncRoot { get; private set; }

		public void Add(WrappedTargetField value)
		{
			Targets.Add(value);
		}

		public void Clear()
		{
			Targets.Clear();
		}

		public bool Contains(WrappedTargetField value)
		{
			return Targets.Contains(value);
		}

		public int IndexOf(WrappedTargetField value)
		{
			return Targets.IndexOf(value);
		}

		public void Insert(int index, WrappedTargetField value)
		{
			Targets.Insert(index, value);
		}

		public bool Remove(WrappedTargetField value)
		{
			return Targets.Remove(value);
		}

		public void RemoveAt(int index)
		{
			Targets.RemoveAt(index);
		}

		public bool IsFixedSize { get; private set; }

		public bool IsReadOnly { get; private set; }

		public WrappedTargetField this[int index]
		{
			get
			{
				return Targets[index];
			}
			set
			{
				Targets[index] = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Binds one Target, and its command sends that target to
	/// TargetTabViewModel.TargetInvertActivity.
	/// </summary>
	public class WrappedTargetField
	{
		private readonly TargetTabViewModel Parent;

		public Target TheField { get; set; }

        public IMvxCommand TargetInvertActivity
        {
            get
            {
				return new MvxCommand(() => Parent.TargetInvertActivity(TheField));
            }
        }


        public WrappedTargetField(Target field, TargetTabViewModel targetTabViewModel)
		{
			TheField = field;
            Parent = targetTabViewModel;
		}
	}
	#endregion
}
