/*
 * Defines the messages that view models and views exchange through the MvvmCross messenger.
 * Subscribers register by message type, so each event has its own class even where classes differ
 * only in name. Most messages carry nothing but their sender, so the type alone tells the
 * subscriber what happened. Three also carry data: the server's login error text, the view to
 * scroll to, and the index of a group that went inactive. A publisher constructs a message with
 * itself as sender and publishes it; the messenger hands it to every subscriber of that type.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace FoodSafety.Core.Messages
{
    public class BadBarcodeScanMessage : MvxMessage
    {
        public BadBarcodeScanMessage(object sender) : base(sender)
        {
        }
    }

    public class BadUserNameOrPasswordMessage : MvxMessage
    {
        public BadUserNameOrPasswordMessage(object sender) : base(sender)
        {
        }
    }

    public class ClearSignatureMessage : MvxMessage
    {
        public ClearSignatureMessage(object sender) : base(sender)
        {
        }
    }

    public class CompaniesErrorMessage : MvxMessage
    {
        public CompaniesErrorMessage(object sender) : base(sender)
        {
        }
    }

    public class ConnectionErrorMessage : MvxMessage
    {
        public ConnectionErrorMessage(object sender) : base(sender)
        {
        }
    }

    public class ErrorAssigningTaskMessage : MvxMessage
    {
        public ErrorAssigningTaskMessage(object sender) : base(sender)
        {
        }
    }

    public class FailToSwitch : MvxMessage
    {
        public FailToSwitch(object sender) : base(sender)
        {
        }
    }

    public class FieldsFailRequirementsMessage : MvxMessage
    {
        public FieldsFailRequirementsMessage(object sender) : base(sender)
        {
        }
    }

    public class ReplicationCompleteMessage : MvxMessage
    {
        public ReplicationCompleteMessage(object sender) : base(sender)
        {
        }
    }

    public class SendEncodedSignatureMessage : MvxMessage
    {
        public SendEncodedSignatureMessage(object sender) : base(sender)
        {
        }
    }

    public class ServerFoundMessage : MvxMessage
    {
        public ServerFoundMessage(object sender) : base(sender)
        {
        }
    }

    public class ServerNotFoundMessage : MvxMessage
    {
        public ServerNotFoundMessage(object sender) : base(sender)
        {
        }
    }

    public class ShowUrlSettingsMessage : MvxMessage
    {
        public ShowUrlSettingsMessage(object sender) : base(sender)
        {
        }
    }

    public class SignatureCaptureFailMessage : MvxMessage
    {
        public SignatureCaptureFailMessage(object sender) : base(sender)
        {
        }
    }

    public class SignatureCaptureSuccessMessage : MvxMessage
    {
        public SignatureCaptureSuccessMessage(object sender) : base(sender)
        {
        }
    }

    public class UpdatedTasksMessage : MvxMessage
    {
        public UpdatedTasksMessage(object sender) : base(sender)
        {
        }
    }

    /// <summary>
    /// Message carries the server's responseMessage.
    /// </summary>
    public class LoginErrorMessage : MvxMessage
    {
        public LoginErrorMessage(object sender, string message) : base(sender)
        {
            Message = message;
        }

        /// <summary>
        /// Set only by the constructor, so subscribers see the text exactly as it was published; it
        /// is null or empty if the sender passed null or empty.
        /// </summary>
        public string Message { get; private set; }
    }

    /// <summary>
    /// View is the control to scroll into sight.
    /// </summary>
    public class ScrollTo : MvxMessage
    {
        public ScrollTo(object sender, object view) : base(sender)
        {
            View = view;
        }

        /// <summary>
        /// Held as a plain object, so a subscriber has to cast it to its own view type before it
        /// can scroll.
        /// </summary>
        public object View { get; private set; }
    }

    /// <summary>
    /// groupPosition is the index of the target type that went inactive.
    /// </summary>
    public class SwitchToInactive : MvxMessage
    {
        public SwitchToInactive(object sender, int groupPosition) : base(sender)
        {
            // The property has the same name as the parameter, so this. is needed to assign the
            // property rather than the parameter to itself.
            this.groupPosition = groupPosition;
        }

        /// <summary>
        /// Set only in the constructor, so the index cannot change after the message is published.
        /// </summary>
        public int groupPosition { get; private set; }
    }
}
