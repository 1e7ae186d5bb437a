/*
 * An input field that limits its text to the session's maximum step value length and, when the
 * keyboard's Next action fires, publishes a ScrollTo message with itself through the shared
 * messenger instead of letting the default action run.
 */
using System;

using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

using FoodSafety.Core.Controllers;
using FoodSafety.Core.Messages;

namespace FoodSafety.Droid.Controls
{
    public class MyText : EditText
    {
        IMvxMessenger messengerMvx;
        public IMvxMessenger MessengerMvX
        {
            get
            {
                // Resolved on first use and kept, so later reads reuse the same messenger.
                messengerMvx = messengerMvx ?? Mvx.Resolve<IMvxMessenger>();
                return messengerMvx;
            }
        }

        public MyText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.EditorAction += OnEditorAction;

            // The limit is read once at construction, so later changes to the session value don't
            // affect existing fields.
            this.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(SessionController.Instance.MaxStepValueLength) });
        }

        void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Next)
            {
                Console.WriteLine("test");
                e.Handled = false;
                if (e.ActionId == ImeAction.Next)
                {
                    MyText mytext = (MyText)sender;
                    MessengerMvX.Publish(new ScrollTo(this, mytext));
                    // Marking the action handled stops the keyboard's default Next behaviour.
                    e.Handled = true;

                }
            }
        }
    }
}
