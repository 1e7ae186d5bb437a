/*
 * Holds a category's tasks in the Tasks list and exposes them as an IList<Task>, with every list
 * member delegating straight to that list. Only code, desc, signed and tasks are written to or
 * read from JSON, because serialization is opt-in. Task lookup checks a lazily resolved
 * IDataService, so a modified copy of a task is returned instead of the stored one. Manager
 * sign-off state and its label text are derived from the tasks. MarkManagerSigned announces the
 * change through this class's own property-change code, which posts handlers to the main-thread
 * dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Services;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using FoodSafety.Core.Controllers;

namespace FoodSafety.Core.Models
{
	/// <summary>
	/// Represents a task Category (e.g. General, Food, Toilet, etc.) as indicated on the Task Category Selection screen.
	/// Implements IList so that tasks are stored in a standard list.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Category : IList<Task>, IMvxNotifyPropertyChanged
	{


		#region Properties

		/// <summary>
		/// Three-number category code from the Task Categories file (e.g. 1 for General, 2 for Food, etc.) as a string
		/// </summary>
		/// <value>The code.</value>
		[JsonProperty("code")]
		public string Code { get; set; }

		/// <summary>
		/// Full description of the category, as held in the Task Categories file (e.g. General, Food, etc.).
		/// </summary>
		/// <value>The description.</value>
		[JsonProperty("desc")]
		public string Description { get; set; }

		/// <summary>
		/// Stored flag serialized as "signed"; nothing in this class links it to the ManagerSigned
		/// value derived from the tasks.
		/// </summary>
		[JsonProperty("signed")]
		public bool Signed { get; set; }

		/// <summary>
		/// Category tasks
		/// </summary>
		[JsonProperty("tasks")]
		public List<Task> Tasks { get; set; }

		#endregion

		#region Fields

		private IDataService dataService;



		IDataService DataService
		{
			get
			{
				// Resolved on first use and cached, so constructing a Category never touches the
				// IoC container.
				dataService = dataService ?? Mvx.Resolve<IDataService>();
				return dataService;
			}
		}

		#endregion


		#region Construtors

		/// <summary>
		/// Tasks starts empty, so the list members and sign-off properties work before any task is
		/// added.
		/// </summary>
		public Category(string code, string description)
		{
			Code = code;
			Description = description;
			Tasks = new List<Task>();
		}

		#endregion

		#region Methods

		#region Task level

		public Task FindTask(string taskNumber)
		{
			// SingleOrDefault returns null when no task matches and throws
			// InvalidOperationException if two tasks share the number. When DataService reports
			// the number as modified, its task is returned, so the result may not be an element of
			// Tasks.
			return Tasks.Where(t => String.Compare(t.TaskNumber, taskNumber, StringComparison.Ordinal) == 0).Select(t => DataService.TaskIsModified(taskNumber) ? DataService.TaskMatching(taskNumber) : t).SingleOrDefault();
		}

		public bool HasTask(string taskNumber)
		{
			return Tasks.Any(t => String.Compare(t.TaskNumber, taskNumber, StringComparison.Ordinal) == 0);
		}

		// just add task without concern for existing instances - used when copying signed off categories
		public void AddTask(Task task)
		{
			Tasks.Add(task);
		}

		public bool RemoveTask(Task task)
		{
			return Tasks.Remove(task);
		}

		public void ReplaceTask(Task task)
		{
			int taskIndex;
			try
			{
				// IndexOf gives -1 when FindTask returns null or an instance that Tasks does not
				// hold.
				taskIndex = Tasks.IndexOf(FindTask(task.TaskNumber));
			}
			catch (ArgumentOutOfRangeException e)
			{
				// no matching number in list of tasks
				Mvx.Trace(e.StackTrace);
				taskIndex = -1;
			}

			// With no match the list is left unchanged; on a match the new task keeps the old
			// one's position.
			if (taskIndex != -1)
			{
				Tasks[taskIndex] = task;
			}
		}



		#endregion




		public bool ManagerSigned
		{
			get
			{
				// An empty category counts as unsigned, because All would return true for an empty
				// list.
				return Tasks.Count==0 ? false : Tasks.All(t => t.ManagerSigned);
			}
		}


		public bool SignedOffTextVisible
		{
			get
			{
                // Shown only when the session supports multiple manager sign-off and at least one
                // task is still unsigned.
                return SessionController.Instance.SupportsMultipleManagerSignOff && !ManagerSigned;
			}
		}

		public string SignedOffText
		{
			get
			{
				// For example, 2 of 5 tasks signed gives "(2/5 signed off)", and an empty category
				// gives "".
				return Tasks.Count == 0 ? "" : "(" + Tasks.FindAll(t => t.ManagerSigned == true).Count.ToString() +
					"/" + Tasks.Count.ToString() + " signed off)";
			}
		}

		public void MarkManagerSigned(bool signed)
		{
			foreach(Task task in Tasks)
			{
				task.ManagerSigned = signed;
			}
			// Every task's flag is set before the notification, so listeners that read
			// ManagerSigned see the new value.
			this.RaisePropertyChanged(() => ManagerSigned);
		}






		#endregion

		#region Ilist methods

		/// <summary>
		/// Enumerates the stored tasks directly, without the modified-task substitution that
		/// FindTask applies.
		/// </summary>
		public IEnumerator<Task> GetEnumerator()
		{
			return Tasks.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void CopyTo(Task[] array, int index)
		{
			Tasks.CopyTo(array, index);
		}

		public int Count
		{
			get
			{
				return Tasks.Count; 
			}
		}

		public bool IsSynchronized
		{
			get;
			private set;
		}

		public object SyncRoot { get; private set; }

		public void Add(Task task)
		{
			Tasks.Add(task);
		}

		public void Clear()
		{
			Tasks.Clear();
		}

		public bool Contains(Task task)
		{
			return Tasks.Contains(task);
		}

		public int IndexOf(Task task)
		{
			return Tasks.IndexOf(task);
		}

		public void Insert(int index, Task task)
		{
			Tasks.Insert(index, task);
		}

		public bool Remove(Task value)
		{
			return Tasks.Remove(value);
		}

		public void RemoveAt(int index)
		{
			Tasks.RemoveAt(index);
		}

		public bool IsFixedSize
		{
			get;
			private set;
		}

		public bool IsReadOnly { get; private set; }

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



		#region IMvxNotifyPropertyChanged implementation

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Both overloads throw NotSupportedException, so callers must not use them on a Category.
		/// </summary>
		public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread()
		{
			throw new System.NotSupportedException();
		}

		public void ShouldAlwaysRaiseInpcOnUserInterfaceThread(bool value)
		{
			throw new System.NotSupportedException();
		}

		protected Cirrious.CrossCore.Core.IMvxMainThreadDispatcher Dispatcher
		{
			get { return Cirrious.CrossCore.Core.MvxSingleton<Cirrious.CrossCore.Core.IMvxMainThreadDispatcher>.Instance; }
		}

		protected void InvokeOnMainThread(Action action)
		{
			// When no dispatcher singleton is registered, the action is silently dropped and no
			// notification is raised.
			if (Dispatcher != null)
				Dispatcher.RequestMainThreadAction(action);
		}

		public void RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			var name = this.GetPropertyNameFromExpression(property);
			RaisePropertyChanged(name);
		}

		public void RaisePropertyChanged(string whichProperty)
		{
			var changedArgs = new System.ComponentModel.PropertyChangedEventArgs(whichProperty);
			RaisePropertyChanged(changedArgs);
		}

		public void RaisePropertyChanged(System.ComponentModel.PropertyChangedEventArgs changedArgs)
		{
			// Returning early avoids queuing a main-thread action when nobody is subscribed.
			if (PropertyChanged == null)
				return;

			InvokeOnMainThread(() => {
				// The handler is read again inside the action because subscribers can change
				// between queuing and running on the main thread.
				var handler = PropertyChanged;
				if (handler != null)
					handler(this, changedArgs);
			});
		}

		#endregion
	}
}
