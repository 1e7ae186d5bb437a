/*
 * Supplies shared Android dialog behaviour: a ShowEvent handler that recolours a dialog's title
 * divider once the dialog is shown, and a key listener that ties a dialog to its Activity so that
 * Back closes both.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Java.Lang;

namespace FoodSafety.Droid.Utility
{
    public class AndroidDialogUtilities
    {
        /// <summary>
        /// Attach this to Dialog.ShowEvent. The sender must be a Dialog. The title divider, where
        /// the theme has one, is painted orange (RGB 255, 136, 0).
        /// </summary>
        public static void DialogShowEvent(object sender, EventArgs e)
        {
            Dialog dialog = (Dialog)sender;

            int titleDivider = dialog.Context.Resources.GetIdentifier("android:id/titleDivider", null, null);

            View titleDividerView = dialog.FindViewById(titleDivider);
            titleDividerView?.SetBackgroundColor(new Color(255, 136, 0));
        }

        public class OnKeyListenerAnonymousInnerClassHelper : Java.Lang.Object, IDialogInterfaceOnKeyListener
        {
            private readonly Context context;

            internal OnKeyListenerAnonymousInnerClassHelper(Context context)
            {
                this.context = context;
            }


            public bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e)
            {
                // Back finishes the owning Activity and then dismisses the dialog, while every
                // other key is reported as handled and goes no further. The context given to the
                // constructor must be an Activity, or pressing Back throws on the cast.
                if (keyCode != Keycode.Back)
                {
                    return true;
                }
                else
                {
                    ((Activity)context).Finish();
                    dialog.Dismiss();
                    return true;
                }
            }
        }

    }
}
