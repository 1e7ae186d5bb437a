/*
 * Dialog for editing a task's comment and manager comment. NewInstance hands in the task, the tab
 * flags and a callback. OnCreateView fills two length-limited text fields from the task and lets
 * only one of them take focus, depending on whether the dialog was opened from the manager tab.
 * Pressing OK reads both fields, hides the soft keyboard and passes both texts to the callback
 * before dismissing.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cirrious.CrossCore.Droid.Platform;
using FoodSafety.Core.Models;

namespace FoodSafety.Droid.Views.Dialogs
{
    [Obsolete]
    public class CommentFragment : DialogFragment
    {

        /// <summary>
        /// Evaluates to "X:COMMENTFRAGMENT", the tag used with the fragment manager.
        /// </summary>
        public static readonly string TAG = "X:" + typeof(CommentFragment).Name.ToUpper();
        public Task Task { get; set; }
        public string Comment { get; set; }
        public string ManagerComment { get; set; }
        public bool ManagerTab { get; set; }
        public bool SupportsManagerComments { get; set; }

        IMvxAndroidCurrentTopActivity topActivity;
        /// <summary>
        /// Resolved from the MvvmCross container on first use and cached, so the lookup is made
        /// only once per fragment.
        /// </summary>
        IMvxAndroidCurrentTopActivity TopActivity => topActivity ?? (topActivity = Cirrious.CrossCore.Mvx.Resolve<IMvxAndroidCurrentTopActivity>());

        [Obsolete]
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static CommentFragment NewInstance(Task theTask, bool managerTab,
            bool supportsManagerComments, Action<string, string> onCommentsChanged)
        {
            return new CommentFragment
            {
                Task = theTask,
                ManagerTab = managerTab,
                SupportsManagerComments = supportsManagerComments,
                _commentHandler = onCommentsChanged
            };
        }

        [Obsolete]
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Recreated by the system (rotation, a restored process) the fragment has lost its
            // task and handler, so the dialog closes instead.
            if (Task == null)
            {
                Dismiss();
                return null;
            }
            View mainView = inflater.Inflate(Resource.Layout.CommentDialogLayout, container, false);
            EditText managerContainer = mainView.FindViewById<EditText>(Resource.Id.textView_manager_comment_mainView);
            managerContainer.Text = Task.ManagerComment;
            // Manager comments are capped at 1000 characters, and task comments at 300 below; the
            // length filter cuts off typed or pasted text beyond the cap.
            managerContainer.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(1000) });
            // Only the field for the current tab is focusable: the manager field on the manager
            // tab, the task comment field everywhere else.
            managerContainer.Focusable = ManagerTab;

            // The manager section shows only when manager comments are supported and there is
            // something to show or edit. For example, a task without manager comments opened
            // outside the manager tab hides it.
            if (SupportsManagerComments && (Task.HasManagerComments || ManagerTab))
            {
                mainView.FindViewById<LinearLayout>(Resource.Id.linearLayout_manager_comment_mainView).Visibility = ViewStates.Visible;
            }
            else
            {
                mainView.FindViewById<LinearLayout>(Resource.Id.linearLayout_manager_comment_mainView).Visibility = ViewStates.Gone;
            }

            EditText commentContainer = mainView.FindViewById<EditText>(Resource.Id.textView_comment_mainView);
            commentContainer.Text = Task.Comment;
            commentContainer.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(300) });

            // On the manager tab the task comment is not editable, so an empty one shows no hint
            // instead of the layout's hint.
            if (ManagerTab && string.IsNullOrEmpty(commentContainer.Text))
            {
                commentContainer.Hint = "";
            }

            commentContainer.Focusable = !ManagerTab;

            mainView.FindViewById<Button>(Resource.Id.commentOk_mainView).Click += OnOkButtonClicked;


            Dialog.SetTitle("Task Comment");

            Dialog.Context.SetTheme(Resource.Style.AppTheme_NoTitleBar_Dialog);
            // The divider is a framework view found by its resource name at runtime; a theme
            // without one leaves nothing to colour.
            int titleDivider = Dialog.Context.Resources.GetIdentifier("android:id/titleDivider", null,
                null);
            View titleDividerView = Dialog.FindViewById(titleDivider);
            titleDividerView?.SetBackgroundColor(Resources.GetColor(Resource.Color.pelteviadark_orange));

            return mainView;
        }

        public void OnOkButtonClicked(object sender, EventArgs eventArgs)
        {
            // Both fields are read back through View, the root returned by OnCreateView, so this
            // handler depends on that view still existing.
            EditText textContainer = (EditText)View.FindViewById(Resource.Id.textView_comment_mainView);
            Comment = textContainer.Text;

            EditText managerTextContainer = (EditText)View.FindViewById(Resource.Id.textView_manager_comment_mainView);
            ManagerComment = managerTextContainer.Text;

            // The keyboard is hidden using each field's window token, since either field may hold
            // it.
            var inputManager = (InputMethodManager)TopActivity.Activity.GetSystemService(Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(textContainer.WindowToken, HideSoftInputFlags.None);
            inputManager.HideSoftInputFromWindow(managerTextContainer.WindowToken, HideSoftInputFlags.None);

            _commentHandler(Comment, ManagerComment);

            Dialog.Dismiss();
        }

        /// <summary>
        /// Defaults to a no-op, so a fragment built without NewInstance can still run the OK
        /// handler without invoking a null delegate.
        /// </summary>
        private Action<string, string> _commentHandler = ((d, e) => { });
    }
}
