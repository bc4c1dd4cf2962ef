/*
 * Handles sign-out navigation. It ignores the URL, clears the stored trialPromptShown preference,
 * unregisters the session and broadcasts a null user descriptor so listeners treat the app as
 * signed out.
 */
using CommunityToolkit.Mvvm.Messaging;
using static Applications.Mobile.MAUI.Messaging.Messages;

namespace Applications.Mobile.MAUI.Navigator
{
    public class SignOutNavigator : INavigator
    {
        public bool Override => true;

        public void Navigate(string url)
        {
            // Clear trial prompt preference when user signs out
            System.Console.WriteLine($"[DEBUG] SignOutNavigator: User signing out, clearing trial prompt preference");
            if (Preferences.ContainsKey("trialPromptShown"))
            {
                Preferences.Remove("trialPromptShown");
                System.Console.WriteLine($"[DEBUG] SignOutNavigator: trialPromptShown preference cleared");
            }
            else
            {
                System.Console.WriteLine($"[DEBUG] SignOutNavigator: trialPromptShown preference was not set");
            }
            
            // The session is unregistered before the null descriptor is sent, so listeners that
            // react to the message already find no session.
            Session.Session.Instance.Unregister(true);
            WeakReferenceMessenger.Default.Send(new UserDescriptorMessage(null));
        }
    }
}
