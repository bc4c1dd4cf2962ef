/*
 * Sends an ErrorMessage with empty text on the default weak-reference messenger whenever a
 * navigation is attempted without internet.
 */
using static Applications.Mobile.MAUI.Messaging.Messages;
using CommunityToolkit.Mvvm.Messaging;

namespace Applications.Mobile.MAUI.Navigator
{
	public class NoNetworkNavigator : INavigator
	{
        public bool Override => true;

        public void Navigate(string url)
		{
			WeakReferenceMessenger.Default.Send<ErrorMessage>(new ErrorMessage(string.Empty));
		}
	}
}
