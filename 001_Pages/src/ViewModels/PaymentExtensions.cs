/*
 * Declares an extension method that can be called on a PaymentInfo.
 */
using TORSARIA.Accounting;

namespace HQ.ViewModels
{
    static class PaymentExtensions
    {
        public static void ApplyPayment(this PaymentInfo inPaymentInfo)
        {

        }
    }
}
