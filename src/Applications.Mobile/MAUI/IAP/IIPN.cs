/*
 * Contract for reporting a purchase payload and returning a success flag.
 */
namespace Applications.Mobile.MAUI.IAP
{
    public interface IIPN
    {
        bool Report(Payload payload);
    }
}
