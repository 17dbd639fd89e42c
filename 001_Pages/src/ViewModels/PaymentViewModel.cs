/*
 * Splits a charge across PaymentInfo entries: Payments holds the applied ones, PrePayments those
 * available to apply, and MainPayment carries the running totals. The two commands move an entry
 * between the lists. Each move calls Recalculate, which sums the applied entries' amounts and fees
 * into MainPayment and notifies the bound totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using System.Windows.Input;
using TORSARIA;
using TORSARIA.Accounting;
using Microsoft.Maui.Controls;

namespace HQ.ViewModels
{
    internal class PaymentViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string name = "")
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public ICommand RemovePaymentCommand { get; private set; }
        public ICommand ApplyPaymentCommand { get; private set; }

        public decimal AmountDue { get; set; }
        public bool IsCopay { get; set; }

        /// <summary>
        /// Reads and writes go straight to MainPayment, so the totals from Recalculate are held
        /// there.
        /// </summary>
        public decimal AmountPaid
        {
            get => this.MainPayment.Amount;
            set
            {
                this.MainPayment.Amount = value;
            }
        }

        public decimal FeePaid
        {
            // A null fee reads as 0.
            get => (this.MainPayment.Fee ?? 0);
            set
            {
                this.MainPayment.Fee = value;
            }
        }

        public decimal CreditCardFeeRate { get; set; }
        public int PaymentTypeIndex { get; set; }

        public PaymentInfo MainPayment { get; set; }
        public ObservableCollection<PaymentInfo> Payments { get; set; }
        public ObservableCollection<PaymentInfo> PrePayments { get; set; }
        /// <summary>
        /// Computed on read, so code that changes PrePayments must raise its notification.
        /// </summary>
        public bool HasPrePayments { get => PrePayments != null && PrePayments.Count > 0; }


        public PaymentViewModel()
        {
            this.MainPayment = new PaymentInfo();
            this.MainPayment.Type = PaymentInfo.EPaymentType.eSplit;
            this.Payments = new ObservableCollection<PaymentInfo>();
            this.PrePayments = new ObservableCollection<PaymentInfo>();

            CreateCommands();
        }


        void CreateCommands()
        {
            // Both commands take the payment as their parameter and are disabled for a null one.
            this.RemovePaymentCommand = new Command<PaymentInfo>((PaymentInfo p) =>
                {
                    RemovePayment(p);
                },
                (p) =>
                {
                    return (p != null);
                });

            this.ApplyPaymentCommand = new Command<PaymentInfo>((PaymentInfo p) =>
                {
                    ApplyPayment(p);
                },
                (p) =>
                {
                    return (p != null);    
                });
        }

        /// <summary>
        /// Example: amounts 50 and 30 with fees 2 and null give AmountPaid 80 and FeePaid 2; an
        /// empty Payments list sets both to 0.
        /// </summary>
        public void Recalculate()
        {
            decimal paid, fee;

            paid = 0;
            fee = 0;

            // Copied to a List so that List.ForEach can be used; the lambda accumulates into the
            // captured locals.
            var newList = this.Payments.ToList();
            newList.ForEach(p =>
            {
                paid += p.Amount;
                fee += p.Fee ?? 0;
            });

            this.AmountPaid = paid;
            this.FeePaid = fee;

            this.OnPropertyChanged(nameof(this.AmountPaid));
            this.OnPropertyChanged(nameof(this.FeePaid));
        }

        void RemovePayment(PaymentInfo inPayment)
        {
            this.Payments.Remove(inPayment);

            // Only payments with a PaymentKey go back to PrePayments to be applied again; entries
            // without one are simply dropped.
            if (inPayment.PaymentKey != null)
            {
                this.PrePayments.Add(inPayment);
                this.OnPropertyChanged(nameof(this.HasPrePayments));
            }

            Recalculate();
        }

        void ApplyPayment(PaymentInfo inPayment)
        {
            // If the payment is not in PrePayments, Remove does nothing and it is still added to
            // Payments.
            this.PrePayments.Remove(inPayment);
            this.Payments.Add(inPayment);

            this.OnPropertyChanged(nameof(this.PrePayments));
            this.OnPropertyChanged(nameof(this.HasPrePayments));
            this.OnPropertyChanged(nameof(this.Payments));

            Recalculate();
        }
    }
}
