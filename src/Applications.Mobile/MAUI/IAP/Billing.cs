/*
 * Runs one consumable in-app purchase: it connects to the store, buys the product and finalizes
 * it, then reports the receipt through the injected IIPN and starts the session. Store errors and
 * other errors become IAPError messages on the default messenger instead of being thrown, and the
 * store connection is closed in the finally block.
 */
using System;
using System.Threading.Tasks;

using Plugin.InAppBilling;

using CommunityToolkit.Mvvm.Messaging;
using Applications.Mobile.MAUI.Messaging;

namespace Applications.Mobile.MAUI.IAP
{
    public class Billing
    {
        private IIPN _ipn;

        public Billing(IIPN ipn)
        {
            _ipn = ipn;
        }

        public async Task<bool> PurchaseItem(string productId, string payload)
        {
            var billing = CrossInAppBilling.Current;
            
            try
            {
                bool connected = await billing.ConnectAsync();
                
                if (!connected)
                {
                    return false;
                }

                // When a session key exists, the caller's payload is replaced by the user id, so
                // the purchase is tied to the signed-in user.
                if (Session.Session.Instance.HasKey)
                    payload = Session.Session.Instance.Key.UserId.ToString();

                //try to purchase item
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchaseConsumable, payload);

                if (purchase is not null && purchase.State == PurchaseState.Purchased)
                {
                    var list = await CrossInAppBilling.Current.FinalizePurchaseAsync(new[] { purchase.TransactionIdentifier });
                    
                    // Reporting and session start happen only if finalization returned at least
                    // one result and the first result's second item is true.
                    if (list is not null && list.Any() && list.FirstOrDefault().Item2)
                    {
                        _ipn.Report(new Payload() { Receipt=purchase.PurchaseToken, ProductId=productId});
                        Session.Session.Instance.Start();
                    }
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                WeakReferenceMessenger.Default.Send(new Messages.IAPError(ex.Message));
            }
            catch (Exception ex)
            {
                WeakReferenceMessenger.Default.Send(new Messages.IAPError(ex.Message));
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            // This line is also reached after a caught error, so a false return means only that
            // the store connection failed.
            return true;
        }
    }
}
