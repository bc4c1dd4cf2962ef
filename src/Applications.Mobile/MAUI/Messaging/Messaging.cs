/*
 * Defines typed messages for the CommunityToolkit.Mvvm messenger, each wrapping exactly one value
 * of a fixed type through ValueChangedMessage. Senders build one of these classes, and recipients
 * register by message class, so the class, not the payload type, chooses the handler.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

using Applications.Mobile.MAUI.Navigator;
using Applications.Mobile.MAUI.Session;

namespace Applications.Mobile.MAUI.Messaging
{
    /// <summary>
    /// This class has no access modifier, so it is internal and its public nested message types can
    /// only be used inside this assembly.
    /// </summary>
    class Messages
    {
        public class UserDescriptorMessage : ValueChangedMessage<UserDescriptor>
        {
            public UserDescriptorMessage(UserDescriptor value) : base(value)
            {
            }
        }

        public class OauthCancelMessage : ValueChangedMessage<string>
        {
            public OauthCancelMessage(string value) : base(value)
            {
            }
        }

        public class ExternalBrowserOpenMessage : ValueChangedMessage<string>
        {
            public ExternalBrowserOpenMessage(string value) : base(value)
            {
            }
        }

        public class CallbackMessage : ValueChangedMessage<NavigatorInstructions>
        {
            public CallbackMessage(NavigatorInstructions value) : base(value)
            {
            }
        }

        /// <summary>
        /// Uses the same NavigatorInstructions payload as CallbackMessage, so only the separate
        /// class lets a recipient tell the two apart.
        /// </summary>
        public class MailToMessage : ValueChangedMessage<NavigatorInstructions>
        {
            public MailToMessage(NavigatorInstructions value) : base(value)
            {
            }
        }

        public class ErrorMessage : ValueChangedMessage<string>
        {
            public ErrorMessage(string value) : base(value)
            {
            }
        }

        public class IAPError : ValueChangedMessage<string>
        {
            public IAPError(string value) : base(value)
            {
            }
        }
    }
}
