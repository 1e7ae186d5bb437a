/*
 * Captures a handwritten signature in landscape and sends it to one of three destinations chosen
 * by the view model's SignatureType. While resumed, the activity listens for clear, send and
 * connection-error messages. A send message on a blank pad shows a "signature required" dialog.
 * Otherwise the pad is rendered to a 300 by 100 bitmap, compressed to JPEG and Base64-encoded. The
 * activity then finishes, awaits the send for the chosen type and clears the pad. A flag stops a
 * second send message from starting another upload.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.Content.PM;
using Android.OS;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Java.Lang;

using SignaturePad;

using FoodSafety.Core;
using FoodSafety.Core.ViewModels;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Controllers;
using FoodSafety.Core.Entities;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.UI;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Exceptions;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Droid.Views;

namespace FoodSafety.Droid.Views
{
    [Activity(
        Label = "@string/app_name",
        Theme = "@style/OrangeTheme",
        ScreenOrientation = ScreenOrientation.Landscape,
        Name="com.evteto.foodsafety.SignatureActivity"
    )]
    public class SignatureView : BaseView
    {
        #region Variables

        /// <summary>
        /// Each token is set in OnResume and cleared in OnPause, so messages are only handled while
        /// this screen is in the foreground.
        /// </summary>
        private MvxSubscriptionToken clearSignatureToken;
        private MvxSubscriptionToken sendEncodedSignatureToken;
        private MvxSubscriptionToken noConnectionFailToken;

        private IMvxMessenger messenger;
        /// <summary>
        /// ID passed to ShowDialog and matched in OnCreateDialog.
        /// </summary>
        private const int SignatureRequiredDialog = 1;
        /// <summary>
        /// Set when a non-blank signature starts sending, and not cleared in this class. Later send
        /// messages on the same instance are ignored.
        /// </summary>
        private bool signatureSending;
        #endregion

        #region Properties

        protected IMvxMessenger Messenger
        {
            get
            {
                // Resolved on first access and reused afterwards.
                messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
                return messenger;
            }
        }

        public SignatureViewModel SignatureViewModel { get { return (SignatureViewModel)this.ViewModel; } }
        private SignaturePadView SignaturePadView
        {
            get;
            set;
        }
        #endregion

        #region Lifecycle Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.signature_view);
            SignaturePadView = FindViewById<SignaturePadView>(Resource.Id.SignaturePadView);
            // Without the pad view nothing can be captured, so the user gets a toast and the
            // activity closes.
            if (SignaturePadView == null)
            {
                RunOnUiThread(() => Toast.MakeText(this, "Problem creating signature screen!  Try again!", ToastLength.Long).Show());
                Finish();
            }
            else
            {
                // Black 10-wide strokes on white, matching the colours used by GetImage. The pad's
                // own clear label is hidden because clearing comes through ClearSignatureMessage.
                SignaturePadView.BackgroundColor = Color.White;
                SignaturePadView.StrokeWidth = 10;
                SignaturePadView.StrokeColor = Color.Black;
                SignaturePadView.ClearLabel.Visibility = ViewStates.Invisible;
                SignaturePadView.ClearLabel.Text = string.Empty;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            clearSignatureToken = Messenger.SubscribeOnMainThread<ClearSignatureMessage>(OnClearSignature);
            sendEncodedSignatureToken = Messenger.SubscribeOnMainThread<SendEncodedSignatureMessage>(OnSendEncodedSignature);
            noConnectionFailToken = Messenger.SubscribeOnMainThread<ConnectionErrorMessage>(OnConnectionError);


        }

        protected override void OnPause()
        {
            Messenger.Unsubscribe<ClearSignatureMessage>(clearSignatureToken);
            Messenger.Unsubscribe<SendEncodedSignatureMessage>(sendEncodedSignatureToken);
            Messenger.Unsubscribe<ConnectionErrorMessage>(noConnectionFailToken);

            clearSignatureToken = null;
            sendEncodedSignatureToken = null;
            noConnectionFailToken = null;

            base.OnPause();
        }

        /// <summary>
        /// Managed dialogs are built once per ID by this callback and then reused by later
        /// ShowDialog calls.
        /// </summary>
        protected override Dialog OnCreateDialog(int id, Bundle args)
        {
            switch (id)
            {
                case SignatureRequiredDialog:
                    AlertDialog.Builder builder = new AlertDialog.Builder(new ContextThemeWrapper(this, Resource.Style.OrangeAlertDialogBox));
                    builder.SetTitle("Signature required");
                    builder.SetMessage("A signature is required before you can continue.");
                    builder.SetNeutralButton("Okay", (dialog, which) =>
                    {
                        // Do nothing.
                    });
                    var alert = builder.Create();
                    // Shared show handler also used by the other dialogs.
                    alert.ShowEvent += Droid.Utility.AndroidDialogUtilities.DialogShowEvent;
                    return alert;
                default:
                    return base.OnCreateDialog(id, args);
            }
        }

        #endregion

        /// <summary>
        /// Clear the signature pad.
        /// </summary>
        /// <param name="message">Message.</param>
        private void OnClearSignature(ClearSignatureMessage message)
        {
            try
            {
                // Clear is passed as a method group so it runs on the UI thread. An
                // ArgumentException here is only traced.
                RunOnUiThread(SignaturePadView.Clear);
            }
            catch (ArgumentException e)
            {
                MvxTrace.Trace(e.StackTrace);
            }
        }

        /// <summary>
        /// async void because it is a messenger handler, so exceptions from the awaited sends are
        /// not returned to the publisher.
        /// </summary>
        private async void OnSendEncodedSignature(SendEncodedSignatureMessage message)
        {
            // A blank pad returns before signatureSending is set, so the user can sign and tap
            // Done again.
            if (SignaturePadView.IsBlank)
            {
                try
                {
                    DisplaySignatureRequiredError();
                }
                catch (ArgumentException e)
                {
                    MvxTrace.Trace(e.StackTrace);
                }
                return;
            }

            // Done tapped again while the signature is being sent sends nothing more.
            if (signatureSending)
                return;
            signatureSending = true;

            Bitmap b;
            try
            {
                // Renders black strokes on white at 300 by 100. If rendering fails, the activity
                // closes without sending, and signatureSending stays true.
                b = SignaturePadView.GetImage(Color.Black, Color.White, new System.Drawing.SizeF(300, 100), false);
            }
            catch (Java.Lang.Exception e)
            {
                MvxTrace.Trace(e.StackTrace);
                Finish();
                return;
            }

            string encodedData;
            using (var inBytes = new MemoryStream())
            {
                // Quality 100 JPEG. The bytes become a single-line Base64 string with no line
                // breaks.
                b.Compress(Bitmap.CompressFormat.Jpeg, 100, inBytes);
                var onlyData = inBytes.ToArray();
                encodedData = Convert.ToBase64String(onlyData, Base64FormattingOptions.None);
                onlyData = null;
            }

            // The screen closes as the send starts, so that the screen behind it is showing when the
            // reply comes.
            Finish();

            // SignatureType picks the destination. Any other value throws before the pad is
            // cleared.
            switch (SignatureViewModel.SignatureType)
            {
                // Puts the signature on the task, then awaits the invalidation request.
                case "invalidateTask":
                    SignatureViewModel.Task.Signature = encodedData;
                    await SignatureViewModel.Task.Invalidate(SignatureViewModel.Messenger);
                    break;
                // After the changes are sent, the callback announces a successful capture. It also
                // raises a BackgroundColor change so bound task rows redraw in their new colour.
                case "employeeSignOff":
                    SignatureViewModel.Task.Signature = encodedData;
                    await SignatureViewModel.Task.SendChanges(() =>
                    {
                        SignatureViewModel.Messenger.Publish(new SignatureCaptureSuccessMessage(this));
                        SignatureViewModel.Task.RaisePropertyChanged(() => SignatureViewModel.Task.BackgroundColor);
                    });
                    break;
                case "categorySignOff":
                    // The session's manager date is written as eight digits, year then month then
                    // day, and sent with the category and the signature.
                    string scheduledDate = SessionController.Instance.ManagerDate.ToString("yyyyMMdd");

                    await new CategorySignatureEntity().SendCategorySignature(SignatureViewModel.Category, encodedData, scheduledDate, SignatureViewModel.Messenger);
                    break;
                default:
                    throw new UnsupportedOperationException();
            }

            try
            {
                // The pad is cleared only after the send has been awaited.
                RunOnUiThread(SignaturePadView.Clear);
            }
            catch (ArgumentException e)
            {
                MvxTrace.Trace(e.StackTrace);
            }
        }

        #region UI Methods

        private void DisplaySignatureRequiredError()
        {
            // Goes through the managed dialog ID, so OnCreateDialog builds the dialog the first
            // time.
            RunOnUiThread(() => ShowDialog(SignatureRequiredDialog));
        }

        private void OnConnectionError(ConnectionErrorMessage message)
        {
            // Once Finish has run for a send, IsFinishing is true, and later connection errors are
            // not shown on this screen.
            if (IsFinishing)
                return;

            RunOnUiThread(() =>
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this, Resource.Style.OrangeAlertDialogBox);
                builder.SetTitle("Connection problem");
                builder.SetMessage("Unable to contact the server");

                var dialog = builder.Create();
				dialog.ShowEvent += Droid.Utility.AndroidDialogUtilities.DialogShowEvent;
				dialog.Show();
            });
        }

        #endregion
    }
}
