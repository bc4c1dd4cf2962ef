// Stand-in for Plugin.InAppBilling (the store, not rebuilt) and ModernHttpClient. The store connects, shows each
// purchase asked for and answers unpaid: no purchase. Only a test's own call sets Paid, and it then answers Purchased.
using Stubs;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        InAppPurchaseConsumable,
        Subscription
    }

    public enum PurchaseState
    {
        Unknown,
        Purchased,
        Canceled,
        Pending
    }

    public class InAppBillingPurchase
    {
        public string? TransactionIdentifier { get; set; }
        public string? PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
    }

    public class InAppBillingImplementation
    {
        public bool Paid { get; set; }

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<InAppBillingPurchase?> PurchaseAsync(string productId, ItemType itemType, string? obfuscatedAccountId = null)
        {
            Screen.Show($"store: purchase {productId} ({itemType}, account {obfuscatedAccountId}): {(Paid ? "paid" : "unpaid")}");
            return Task.FromResult(Paid ? new InAppBillingPurchase { State = PurchaseState.Purchased, TransactionIdentifier = Guid.NewGuid().ToString(), PurchaseToken = Guid.NewGuid().ToString() } : null);
        }

        public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier)
        {
            foreach (var id in transactionIdentifier)
            {
                Screen.Show("store: finalised " + id);
            }
            return Task.FromResult(transactionIdentifier.Select(id => (id, true)));
        }
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }
}

namespace ModernHttpClient
{
    // Hands on to .NET's own HttpClientHandler and keeps Timeout.
    public class NativeMessageHandler : HttpClientHandler
    {
        public TimeSpan? Timeout { get; set; }
    }
}
