// Stand-in for Google Play in-app billing (the store's purchase flow). No store and no payment
// exist here: each purchase is refused with the store's message and nothing is paid. Paid is
// false at start and no setting, environment variable or reply sets it; only a test's own code
// may set it, and then a purchase is paid with a receipt (order id and token) made up here.
// Each purchase prints one line "billing: purchase <product> paid|refused".
using System;

public static class GooglePlayBilling
{
    public class Receipt
    {
        public string ProductId;
        public string PurchaseToken;
        public string OrderId;
    }

    public static bool Paid;

    static int orders;

    public static void Purchase(string productId, Action<Receipt> onPaid, Action<string> onRefused)
    {
        Console.WriteLine("billing: purchase " + productId + (Paid ? " paid" : " refused"));
        if (!Paid)
        {
            onRefused("The store did not take the payment: the purchase was not made.");
            return;
        }
        orders++;
        onPaid(new Receipt() { ProductId = productId, PurchaseToken = "token-" + orders, OrderId = "GPA." + orders });
    }
}
