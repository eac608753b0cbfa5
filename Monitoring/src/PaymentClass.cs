namespace Monitoring
{
    /// <summary>
    /// A payment notice that the events update hands to its EventsUpdatePaymentMessage listeners
    /// (EventsUpdate.PaymentReturn).
    /// </summary>
    public class PaymentClass
    {
    }
}
