/*
 * Fixed string keys that label app instructions such as purchase results, browser hand-off,
 * navigation and errors. Some values differ from their names; for example, ExternalBrowserOpen
 * holds "ExternalLogin".
 */
namespace Applications.Mobile.MAUI.Messaging
{
    public class Instruction
    {
        public const string IAPFail = "IAPFail";
        public const string IAPSuccess = "IAPSuccess";
        public const string ExternalBrowserOpen = "ExternalLogin";
        public const string ExternalBrowserReturn = "ExternalReturn";
        public const string OauthCancel = "OauthCancel";
        public const string InternalNavigate = "InternalNavigate";
        public const string Callback = "Callback";
        public const string Error = "Error";

        public const string MailTo = "MailTo";

    }
}
