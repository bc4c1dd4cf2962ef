/*
 * A navigator that does nothing, returned by Factory for local file pages and unrecognised
 * schemes.
 */
namespace Applications.Mobile.MAUI.Navigator
{
	public class Dummy : INavigator
	{
        public bool Override => false;

        public void Navigate(string url)
		{
		}
	}
}
