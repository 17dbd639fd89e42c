using TORSARIA.Accounting;

namespace HQ.ViewModels
{
    static class Extensions
    {
        public static void ApplyPayment(this PaymentInfo inPaymentInfo)
        {

        }
    }
}
