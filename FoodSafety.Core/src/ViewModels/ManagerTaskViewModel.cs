/*
 * Shows one task for manager review. Init looks the task up in the full category list, exposes its
 * fields, and trims each field's value list to the currently selected value. Setting Fields
 * rebuilds WrappedTaskFields, which pairs each field with this view model. The comment and
 * task-popup commands hand a field to capture services resolved from the container. DoneCommand
 * sends manager changes through the task and closes on success, or simply closes when the session
 * does not support manager comments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Models;
using FoodSafety.Core.Services;
using FoodSafety.Core.ViewModels.Helpers;

namespace FoodSafety.Core.ViewModels
{
    public class ManagerTaskViewModel : BaseViewModel
    {
        public Task Task { get; set; }


        private List<TaskField> fields;
        public List<TaskField> Fields
        {
            get
            {
                return fields;
            }
            set
            {
                fields = value;

                // The wrapper list is reused, so it is emptied and refilled on every assignment;
                // the value must not be null, since each entry is wrapped.
                wrappedTaskFields.Clear();
                foreach (var field in fields)
                {
                    wrappedTaskFields.Add(new WrappedManagerTaskField(field, this));
                }

                RaisePropertyChanged(() => Fields);
                RaisePropertyChanged(() => WrappedTaskFields);
            }
        }

        /// <summary>
        /// Readonly, so bindings always get the same list instance and learn about refills through
        /// the notification raised in the Fields setter.
        /// </summary>
        private readonly List<WrappedManagerTaskField> wrappedTaskFields = new List<WrappedManagerTaskField>();
        public List<WrappedManagerTaskField> WrappedTaskFields
        {
            get
            {
                return this.wrappedTaskFields;
            }
        }

        private List<TaskValue> taskValues;
        public List<TaskValue> TaskValues
        {
            get { return taskValues; }
            set
            {
                taskValues = value;
                RaisePropertyChanged(() => TaskValues);
            }
        }

        private TaskValue selectedTaskValue;
        public TaskValue SelectedTaskValue
        {
            get { return selectedTaskValue; }
            set
            {
                selectedTaskValue = value;
                RaisePropertyChanged(() => SelectedTaskValue);
            }
        }

        IMvxMessenger messenger;
        public IMvxMessenger Messenger
        {
            get
            {
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

        public bool CompleteAttempted { get; set; }
        /// <summary>
        /// Handed to SendManagerChanges as its second callback in DoDoneCommand.
        /// </summary>
        public Action<string> FailureCallBackAction { get; set; }


        public void Init(string categoryCode, string taskNumber)
        {
            // The task is looked up in the full category list, not in the user's own categories.
            Task = TasksController.Instance.FindAllCategory(categoryCode).FindTask(taskNumber);
            Fields = Task.Fields;
            foreach (var field in Fields)
            {
                // Init changes these field objects in place, resetting their background and
                // pruning their Values.
                field.BackgroundColor = Cirrious.CrossCore.UI.MvxColors.Transparent;
                // Walks backwards so that a removal does not shift indexes still to be visited;
                // values A, B, C with B selected: C is removed at i=2, B is kept at i=1, A is
                // removed at i=0, leaving [B].
                for (int i = field.Values.Count - 1; i >= 0; i--)
                {
                    if (field.Values[i].Value != field.SelectedValue.Value)
                        field.Values.Remove(field.Values[i]);
                }

                // If what remains is the drop-down placeholder, it is relabelled "[No value]" and
                // reselected so the screen shows that text instead.
                if (field.Values.Count != 0 && field.Values[0].Value == TaskField.DefaultDropDownString)
                {
                    field.Values[0].Value = "[No value]";
                    field.SelectedValue = field.Values[0];
                }
            }
        }

        MvxCommand<TaskField> commentCommand;
        public ICommand CommentCommand
        {
            get
            {
                commentCommand = commentCommand ?? new MvxCommand<TaskField>(DoCommentCommand);
                return commentCommand;
            }
        }
        /// <summary>
        /// Resolves a comment capture service on each call and asks it to capture a comment for the
        /// given field.
        /// </summary>
        public void DoCommentCommand(TaskField taskField)
        {
            ICaptureComment comment = Mvx.Resolve<ICaptureComment>();
            comment.RequireCaptureField(taskField, false);
        }

        MvxCommand doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                // The async lambda means the command's Execute returns before DoDoneCommand
                // finishes.
                doneCommand = doneCommand ?? new MvxCommand(async () => await DoDoneCommand());
                return doneCommand;
            }
        }
        private async System.Threading.Tasks.Task DoDoneCommand()
        {
            if (SessionController.Instance.SupportsManagerComments)
            {
                // Close happens only inside the first callback, after the ManagerComment change is
                // announced; otherwise the screen stays open and FailureCallBackAction is what is
                // passed on.
                await Task.SendManagerChanges(() =>
                {
                    Task.RaisePropertyChanged(() => Task.ManagerComment);
                    Close(this);

                }, FailureCallBackAction);
            }
            else
            {
                Close(this);
            }

        }

        MvxCommand<TaskField> taskPopupCommand;
        public ICommand TaskPopupCommand
        {
            get
            {
                taskPopupCommand = taskPopupCommand ?? new MvxCommand<TaskField>(DoTaskPopupCommand);
                return taskPopupCommand;
            }
        }
        /// <summary>
        /// Same pattern as DoCommentCommand, but resolves the task-value capture service instead.
        /// </summary>
        internal void DoTaskPopupCommand(TaskField taskField)
        {
            ICaptureTaskValue taskvalue = Mvx.Resolve<ICaptureTaskValue>();
            taskvalue.RequireCaptureField(taskField, false);
        }


    }
}
