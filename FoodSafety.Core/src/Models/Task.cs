/*
 * Holds one food-safety task that is read from and written to JSON through opt-in JsonProperty
 * members, and turns its raw state into display text and a status colour for data binding. Dates
 * and times are stored as digit strings read by fixed offsets (yyyyMMdd and HHmm-style) and are
 * shown as month/day/year with a 12-hour clock. The task also acts as an IList over its Fields
 * list, so it can be enumerated and indexed like a list of fields. Change notifications go through
 * a dispatcher onto the UI thread. Network operations await a newly created entity object, which
 * gets the task itself or, for assignment, only its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;

using FoodSafety.Core.Utilities;
using FoodSafety.Core.Entities;
using FoodSafety.Core.Controllers;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FoodSafety.Core.Models
{
	/// <summary>
	/// With OptIn, only members carrying JsonProperty are serialized, so computed properties such
	/// as SignedOffText or BackgroundColor never reach the JSON.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Task : IList<TaskField>, IMvxNotifyPropertyChanged
	{
		/// <summary>
		/// managerSignedWhen holds the formatted display text and managerSignedWhenStamp holds the
		/// raw value last assigned; the stamp starts null until the ManagerSignedWhen setter runs.
		/// </summary>
		private string managerSignedWhen = "", managerSignedWhenStamp;
		private string managerSignedWhom = "";
        string comment, managerComment, repackInformation, signature;
		/// <summary>
		/// Starts true and is exposed through the ShouldAlwaysRaiseInpcOnUserInterfaceThread method
		/// pair of the MvvmCross interface.
		/// </summary>
		private bool shouldAlwaysRaiseInpcOnUserInterfaceThread = true;

		#region Scheduling Properties
		[JsonProperty("company")]
		public string Company { get; set; }
		[JsonProperty("taskNumber")]
		public string TaskNumber { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
        [JsonProperty("target")]
		public string Target { get; set; }
		[JsonProperty("scheduledCompleteByDate")]
		public string CompleteByDate { get; set; }
		[JsonProperty("scheduledCompleteByTime")]
		public string CompleteByTime { get; set; }
	    [JsonProperty("scheduledCreateDate")]
		public string ScheduledCreateDate { get; set; }
	    [JsonProperty("scheduledCreateTime")]
		public string ScheduledCreateTime { get; set; }
	    [JsonProperty("createdDate")]
		public string CreatedDate { get; set; }
	    [JsonProperty("createdTime")]
		public string CreatedTime { get; set; }
	    [JsonProperty("startedDate")]
		public string StartedDate { get; set; }
	    [JsonProperty("startedTime")]
	    public string StartedTime { get; set; }
	    [JsonProperty("completedDate")]
	    public string CompletedDate { get; set; }
	    [JsonProperty("completedTime")]
		public string CompletedTime { get; set; }
	    /// <summary>
	    /// Comment, ManagerComment and RepackInformation raise change notification so bound views
	    /// refresh; the auto-properties around them do not.
	    /// </summary>
	    [JsonProperty("comment")]
        public string Comment {  
            get { return comment; }
            set {
                comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }
	    /// <summary>
	    /// DefaultValue(false) gives Json.NET the default it compares against when a
	    /// DefaultValueHandling setting is in use.
	    /// </summary>
	    [JsonProperty("critical"), DefaultValue(false)]
		public bool Critical { get; set; }
	    [JsonProperty("corrective"), DefaultValue(false)]
	    public bool Corrective { get; set; }
	    [JsonProperty("missed"), DefaultValue(false)]
	    public bool Missed { get; set; }
	    [JsonProperty("isInprogress"), DefaultValue(false)]
		public bool Inprogress { get; set; }
	    [JsonProperty("isInvalid"), DefaultValue(false)]
		public bool Invalid { get; set; }
	    [JsonProperty("correctiveActionReportCompleted"), DefaultValue(false)]
		public bool CorrectiveActionReportCompleted { get; set; }
	    [JsonProperty("correctiveActionReportRequired"), DefaultValue(false)]
		public bool CorrectiveActionReportRequired { get; set; }
	    [JsonProperty("rootCauseAnalysisCompleted"), DefaultValue(false)]
		public bool RootCauseAnalysisCompleted { get; set; }
	    [JsonProperty("rootCauseAnalysisRequired"), DefaultValue(false)]
		public bool RootCauseAnalysisRequired { get; set; }
	    [JsonProperty("managerSigned"), DefaultValue(false)]
	    public bool ManagerSigned { get; set; }
	    // JSON carries the stamp as the server sent it, so a stored or echoed task keeps it.
	    [JsonProperty("managerSignedWhen")]
	    private string ManagerSignedWhenStamp {
            // The getter returns the raw stamp, not the display text, so serializing writes back
            // the exact value that was read.
            get { return managerSignedWhenStamp; }
            set { ManagerSignedWhen = value; }
	    }
	    public string ManagerSignedWhen { 
            get { return managerSignedWhen; }
            set {
                // Expects yyyyMMddHHmmss. Any other length, or null, shows "" so that
                // SignedOffText can test for "". Non-digit characters make Int32.Parse throw.
                managerSignedWhenStamp = value;
                if(value != null && value.Length == 14) {
                    //20140218114445
					var month = Int32.Parse(value.Substring (4, 2));
					var day = Int32.Parse(value.Substring (6, 2));
					var year = Int32.Parse(value.Substring (0, 4));
					var hours = Int32.Parse(value.Substring (8, 2));
					var minutes = Int32.Parse(value.Substring (10, 2));
					var ampm = "AM";

					// Worked hours: 13 becomes 1 PM, 12 stays 12 PM, 00 becomes 12 AM, and 09
					// becomes 9 AM. Minutes are padded, so 5 shows as "05", but month, day and
					// hour are not padded.
					if(hours > 12) {
						hours = hours - 12;
						ampm = "PM";
					} else if(hours == 12) {
						ampm = "PM";
					} else if(hours == 0) {
						hours = 12;
					}

					managerSignedWhen = string.Format ("{0}/{1}/{2} {3}:{4} {5}", 
                        month.ToString(),
                        day.ToString(),
                        year.ToString(),
                        hours.ToString(),
						minutes.ToString("00"),
						ampm);
				} else {
                    managerSignedWhen = "";
                }

                // Raised on every assignment, including when the result is "".
                RaisePropertyChanged(() => ManagerSignedWhen);
            }
	    }
		[JsonProperty("managerSignedWhom")]
	    public string ManagerSignedWhom { 
            get { return managerSignedWhom; }
            set {
                // Null is coerced to "" so SignedOffText's equality test against "" also covers a
                // missing signer.
                managerSignedWhom = value ?? "";
                RaisePropertyChanged(() => ManagerSignedWhom);
            }
	    }
	    /// <summary>
	    /// This is the backing list for the IList members below. It must be assigned, normally by
	    /// deserialization, before fields are added, indexed or enumerated; only Count treats null
	    /// as empty.
	    /// </summary>
	    [JsonProperty("fields")]
		public List<TaskField> Fields { get; set; }
	    [JsonProperty("targetBarcode")]
		public string TargetBarcode { get; set; }
	    [JsonProperty("shutDownTarget")]
	    public bool ShutDownTarget { get; set; }
	    [JsonProperty("managerComment")]
	    public string ManagerComment {
            get { return managerComment; }
            set {
                managerComment = value;
                RaisePropertyChanged(() => ManagerComment);
            }
	    }
	    [JsonProperty("repackInformation")]
	    public string RepackInformation {
            get { return repackInformation; }
            set {
                repackInformation = value;
                RaisePropertyChanged(() => RepackInformation);
            }
	    }

		/// <summary>
		/// This depends on a session-wide setting. SignedOffText can still be "" when it is true,
		/// if the stamp was not 14 characters.
		/// </summary>
		public bool SignedOffTextVisible
		{
			get {
				return SessionController.Instance.SupportsMultipleManagerSignOff && ManagerSigned;
			}
		}

		public string SignedOffText
		{
			get {
				// A signed task whose stamp could not be formatted shows nothing rather than a
				// partial sentence.
				if(!ManagerSigned || ManagerSignedWhen == "")
					return "";
				
				if(ManagerSignedWhom == "")
					return "Signed off "+ManagerSignedWhen;
				
				return "Signed off " + ManagerSignedWhen + " by " + ManagerSignedWhom;
			}
		}

		public bool CreateCompleteTextVisible
		{
			get {
				// True when at least one of the three date/time pairs has both its parts set.
				return !string.IsNullOrEmpty(CreatedDate) && !string.IsNullOrEmpty(CreatedTime) ||
					   !string.IsNullOrEmpty(CompleteByDate) && !string.IsNullOrEmpty(CompleteByTime) ||
						 !string.IsNullOrEmpty(CompletedDate) && !string.IsNullOrEmpty(CompletedTime);
			}
		}

		/// <summary>
		/// Builds "Created &lt;date&gt; &lt;time&gt;", then four spaces, then either
		/// "Completed/Invalidated &lt;date&gt; &lt;time&gt;" or "Complete by &lt;date&gt;
		/// &lt;time&gt;". The date and the time each prefer the completed value over the
		/// complete-by value on their own. So if CompletedDate is set but only CompleteByTime is,
		/// neither pair is whole and the second segment is left out.
		/// </summary>
		public string CreateCompleteText
		{
            get {
				if(!CreateCompleteTextVisible)
					return "";

				string createDate = "";
				string createTime = "";
				string completeByDate = "";
				string completeByTime = "";
				string completedDate = "";
				string completedTime = "";
				string finalString = "";

                // Dates are read as yyyyMMdd by offset: year from characters 0-3, month from 4-5
                // and day from 6-7. A string shorter than 8 characters makes Substring throw, and
                // non-digits make Int32.Parse throw.
                if(!string.IsNullOrEmpty(CreatedDate)) {
					var month = Int32.Parse(CreatedDate.Substring (4, 2));
					var day = Int32.Parse(CreatedDate.Substring (6, 2));
					var year = Int32.Parse(CreatedDate.Substring (0, 4));
					createDate = string.Format ("{0}/{1}/{2}",month.ToString(),day.ToString(),year.ToString());
                }
                if(!string.IsNullOrEmpty(CreatedTime)) {
					// Times are read as HHmm, so at least 4 characters are needed. They use the
					// same 12-hour conversion as ManagerSignedWhen; for example 1430 shows as 2:30
					// PM.
					var hours = Int32.Parse(CreatedTime.Substring (0, 2));
					var minutes = Int32.Parse(CreatedTime.Substring (2, 2));
					var ampm = "AM";

					if(hours > 12) {
						hours = hours - 12;
						ampm = "PM";
					} else if(hours == 12) {
						ampm = "PM";
					} else if(hours == 0) {
						hours = 12;
					}

					createTime = string.Format ("{0}:{1} {2}", hours.ToString(), minutes.ToString("00"), ampm);
                }
                if(!string.IsNullOrEmpty(CompletedDate)) {
					var month = Int32.Parse(CompletedDate.Substring (4, 2));
					var day = Int32.Parse(CompletedDate.Substring (6, 2));
					var year = Int32.Parse(CompletedDate.Substring (0, 4));
					completedDate = string.Format ("{0}/{1}/{2}", month.ToString(), day.ToString(), year.ToString());
				} else if(!string.IsNullOrEmpty(CompleteByDate)) {
					var month = Int32.Parse(CompleteByDate.Substring (4, 2));
					var day = Int32.Parse(CompleteByDate.Substring (6, 2));
					var year = Int32.Parse(CompleteByDate.Substring (0, 4));
					completeByDate = string.Format ("{0}/{1}/{2}", month.ToString(), day.ToString(), year.ToString());
                }
                if(!string.IsNullOrEmpty(CompletedTime)) {
					var hours = Int32.Parse(CompletedTime.Substring (0, 2));
					var minutes = Int32.Parse(CompletedTime.Substring (2, 2));
					var ampm = "AM";

					if(hours > 12) {
						hours = hours - 12;
						ampm = "PM";
					} else if(hours == 12) {
						ampm = "PM";
					} else if(hours == 0) {
						hours = 12;
					}

					completedTime = string.Format ("{0}:{1} {2}", hours.ToString(), minutes.ToString("00"), ampm);
				} else if(!string.IsNullOrEmpty(CompleteByTime)) {
					var hours = Int32.Parse(CompleteByTime.Substring (0, 2));
					var minutes = Int32.Parse(CompleteByTime.Substring (2, 2));
					var ampm = "AM";

					if(hours > 12) {
						hours = hours - 12;
						ampm = "PM";
					} else if(hours == 12) {
						ampm = "PM";
					} else if(hours == 0) {
						hours = 12;
					}

					completeByTime = string.Format ("{0}:{1} {2}", hours.ToString(), minutes.ToString("00"), ampm);
				}

                // A created date without a created time, or the reverse, drops the whole Created
                // segment.
                if(!string.IsNullOrEmpty(createDate) && !string.IsNullOrEmpty(createTime)) {
					finalString += "Created " + createDate + " " + createTime;
				}

                if(!string.IsNullOrEmpty(completedDate) && !string.IsNullOrEmpty(completedTime)) {
					// The four-space separator is added only when a Created segment precedes it.
					finalString += finalString != "" ? "    " : "";

					// The Invalid flag changes only the label; the time shown is still the
					// completed one.
					if(Invalid)
						finalString += "Invalidated ";
					else
						finalString += "Completed ";

					finalString += completedDate + " " + completedTime;
				} else if(!string.IsNullOrEmpty(completeByDate) && !string.IsNullOrEmpty(completeByTime)) {
					finalString += finalString != "" ? "    " : "";
					finalString += "Complete by " + completeByDate + " " + completeByTime;
				}
                
				return finalString;
			}
		}

		/// <summary>
		/// Never returns null, so callers can use the value directly. It has no JsonProperty, so
		/// under OptIn it is not serialized.
		/// </summary>
		public string Signature
		{
			get { return signature ?? string.Empty; }
			set { signature = value; }
		}
		#endregion

        public bool Completed
        {
            // Completed and Started test only the time part; a date without a time counts as not
            // done.
            get { return !string.IsNullOrEmpty(CompletedTime); }
        }

        public bool Started
        {
            get { return !string.IsNullOrEmpty(StartedTime); }
        }
        public bool StartedButNotCompleted
        {
            get { return Started && !Completed; }
        }

		/// <summary>
		/// Written as a side effect of DetermineTaskAttributes, so it is current only after
		/// BackgroundColor has been read or Complete() has run.
		/// </summary>
		public string RequiredReportsText { get; set; }

		public MvxColor BackgroundColor
		{
            get {
			    // Each read recomputes the colour and overwrites RequiredReportsText.
			    return DetermineTaskAttributes();
            }
		}

		public bool HasComments
		{
            get {
				if(!string.IsNullOrEmpty(Comment))
					return true;

				if(!string.IsNullOrEmpty(ManagerComment))
					return true;
				
				// Reached only when both task-level comments are empty; Fields must be non-null
				// here, because foreach over null throws.
				foreach (TaskField field in this.Fields) {
                    if(!string.IsNullOrEmpty(field.Comment))
					    return true;
				}

				return false;
			}
		}

		public bool HasManagerComments
		{
            get { 
				return !string.IsNullOrEmpty (ManagerComment); 
			}
		}

		public bool HasRepackInformation
		{
			get { 
				return !string.IsNullOrEmpty (RepackInformation); 
			}
		}

        /// <summary>
        /// The order of the checks sets the priority: in progress, then invalid, completed, missed
        /// and corrective. For example, an in-progress task with a pending root cause analysis gets
        /// the light blue colour and that report text. A missed task gets red, and its text
        /// mentions only a pending corrective action report, not a root cause analysis.
        /// </summary>
        private MvxColor DetermineTaskAttributes()
        {
			// Cleared first so that text from an earlier state does not linger when no branch sets
			// it.
			RequiredReportsText = "";
		    if (Inprogress)
		    {
		        if (MissingRequiredReport())
		        {
		            RequiredReportsText = SetReportsText();
		            return new MvxColor(51, 181, 225); // Light Blue
		        }
		        return new MvxColor(255, 187, 51); // Orange
		    }
            if (Invalid)
		    {
				return MvxColors.DarkGray;
			}
		    if (Completed)
		    {
		        return new MvxColor(153, 204, 0); // Green
		    }
		    if (Missed)
		    {
		        if (CorrectiveActionReportRequired && !CorrectiveActionReportCompleted)
		        {
		            RequiredReportsText = "Corrective action report required";
		        }
		        return new MvxColor(255, 68, 68); // Red
		    }
		    if (Corrective)
		    {
		        return new MvxColor(170, 102, 204); // Purple
		    }
		    return MvxColors.Transparent;
		}

		private string SetReportsText()
		{
			// Each phrase keeps a trailing space, so when both reports are pending the two phrases
			// run together with a space and end with one.
			var reportsText = "";
			if (CorrectiveActionReportRequired && !CorrectiveActionReportCompleted)
			{
				reportsText += "Corrective action report required ";
			}

			if (RootCauseAnalysisRequired && !RootCauseAnalysisCompleted)
			{
                reportsText += "Root cause analysis required ";
            }
		    return reportsText;
		}

		public bool MissingRequiredReport()
		{
			return (CorrectiveActionReportRequired && !CorrectiveActionReportCompleted) ||
					(RootCauseAnalysisRequired && !RootCauseAnalysisCompleted);
		}

		public bool PassesRequirements()
		{
			// All returns true for an empty field list; each field decides its own pass or fail.
			return Fields.All(field => field.PassesRequirements());
		}

		public async System.Threading.Tasks.Task SendChanges()
		{
			// The overload without a callback passes null to the entity.
			await new TaskChangesEntity().SendChanges (this, null);
		}

		public async System.Threading.Tasks.Task SendChanges(Action callBackAction)
		{
			await new TaskChangesEntity().SendChanges (this, callBackAction);
		}

		public async System.Threading.Tasks.Task SendManagerChanges()
		{
			await new TaskChangesEntity ().SendManagerChanges (this, null, null);
		}

		public async System.Threading.Tasks.Task SendManagerChanges(Action successCallBackAction, Action<string> failureCallBackAction)
		{
			await new TaskChangesEntity ().SendManagerChanges (this, successCallBackAction, failureCallBackAction);
		}

        public async System.Threading.Tasks.Task AssignTask(Action successCallBackAction)
		{
            // Only company and taskNumber are sent, which together identify the task to assign.
            var tempObject = new JObject();

            tempObject.Add("company", this.Company);
            tempObject.Add("taskNumber", this.TaskNumber);

            await new TaskAssignEntity().AssignTask (
                tempObject,
	            successCallBackAction
			);
		}

		public async System.Threading.Tasks.Task Invalidate(IMvxMessenger messenger)
		{
			// Set before the await so the entity and any bindings see the task as invalid; nothing
			// here resets it if the call throws.
			Invalid = true;
			await new TaskInvalidateEntity ().Invalidate (this, messenger);
		}

		public void Start()
		{
			// Item1 of the TimeUtilities.TimeStamp() tuple is stored as the date and Item2 as the
			// time. Only StartedButNotCompleted is notified; Started itself is not.
			var time = TimeUtilities.TimeStamp ();
			StartedDate = time.Item1;
			StartedTime = time.Item2;
            RaisePropertyChanged(()=>StartedButNotCompleted);
		}

		public void Complete()
		{
			var time = TimeUtilities.TimeStamp ();
			CompletedDate = time.Item1;
			CompletedTime = time.Item2;
            // Runs before the BackgroundColor notification so RequiredReportsText is already
            // refreshed when bound views read both.
            DetermineTaskAttributes();
            RaisePropertyChanged(() => BackgroundColor);
            RaisePropertyChanged(() => StartedButNotCompleted);
		}

		#region Mutable Array Methods
		/// <summary>
		/// The IList members below forward to Fields, so operations on the task act on its field
		/// list.
		/// </summary>
		public IEnumerator<TaskField> GetEnumerator()
		{
			return this.Fields.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		public void Add(TaskField item)
		{
			this.Fields.Add(item);
		}
		public void Clear()
		{
			this.Fields.Clear();
		}
		public bool Contains(TaskField item)
		{
			return this.Fields.Contains(item);
		}
		public void CopyTo(TaskField[] array, int arrayIndex)
		{
			this.Fields.CopyTo(array, arrayIndex);
		}
		public bool Remove(TaskField item)
		{
			return this.Fields.Remove(item);
		}

		public int Count
		{
			get { return this.Fields == null ? 0 : this.Fields.Count; }
		}

		/// <summary>
		/// Nothing in the shown code assigns it, so it reads false.
		/// </summary>
		public bool IsReadOnly
		{
			get;
			private set;
		}
		public int IndexOf(TaskField item)
		{
			return this.Fields.IndexOf(item);
		}
		public void Insert(int index, TaskField item)
		{
			this.Fields.Insert(index, item);
		}
		public void RemoveAt(int index)
		{
			this.Fields.RemoveAt(index);
		}

		public TaskField this[int index]
		{
			get { return Fields[index]; }
			set { Fields[index] = value; }
		}
		#endregion

		#region MVX Goodness
		public event PropertyChangedEventHandler PropertyChanged;

		public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread()
		{
		    return shouldAlwaysRaiseInpcOnUserInterfaceThread;
		}

		public void ShouldAlwaysRaiseInpcOnUserInterfaceThread(bool value)
		{
		    shouldAlwaysRaiseInpcOnUserInterfaceThread = value;
		}

		protected IMvxMainThreadDispatcher Dispatcher
		{
		    // Resolved from MvxSingleton on every access; it is null when no dispatcher has been
		    // registered.
		    get { return MvxSingleton<IMvxMainThreadDispatcher>.Instance; }
		}

		protected void InvokeOnMainThread(Action action)
		{
		    // With no dispatcher, the action is not run at all, so notifications raised before one
		    // is registered are lost.
		    if (Dispatcher != null)
		    {
		        Dispatcher.RequestMainThreadAction(action);
		    }
		}

		public void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
		{
		    // The expression form turns a property reference into its name, so renaming a property
		    // keeps the notification in step at compile time.
		    var name = this.GetPropertyNameFromExpression(property);
		    RaisePropertyChanged(name);
		}

		public void RaisePropertyChanged(string whichProperty)
		{
		    var args = new PropertyChangedEventArgs(whichProperty);
		    RaisePropertyChanged(args);
		}

		public void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
		{
		    // Returning early skips queuing work on the main thread when nobody is subscribed.
		    if (PropertyChanged == null)
		    {
		        return;
		    }

            // PropertyChanged is read again with ?. because a handler may unsubscribe between
            // queuing and the action running on the main thread.
            InvokeOnMainThread(() => PropertyChanged?.Invoke(this, changedArgs));
        }
        #endregion

        /// <summary>
        /// Leaves Fields null until deserialization or a caller assigns it, so Count is 0 and most
        /// list operations cannot be used yet.
        /// </summary>
        public Task() { }
	}
}
