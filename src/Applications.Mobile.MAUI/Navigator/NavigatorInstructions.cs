/*
 * Callback name and payload that RegisteredNavigator sends back through the messenger.
 */
namespace Applications.Mobile.MAUI.Navigator
{
	public class NavigatorInstructions
	{
		public string Function { get; set; }

		public string Value { get; set; }
	}
}
