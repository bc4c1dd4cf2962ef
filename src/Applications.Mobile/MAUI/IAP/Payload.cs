/*
 * Holds the receipt and product id sent when a purchase is reported; Sandbox is always true.
 */
namespace Applications.Mobile.MAUI.IAP
{
    public class Payload
    {
        public string ProductId { get; set; }
        public bool Sandbox => true;
        public string Receipt { get; set; }
    }
}
