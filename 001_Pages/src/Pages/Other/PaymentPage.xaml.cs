using TORSARIA;
using TORSARIA.Accounting;
using HQApp;
using HQ.ViewModels;

namespace HQ;

public partial class PaymentPage : ContentPage, IQueryAttributable
{
    private PrimaryKey PersonKey;
    private PrimaryKey PaymentKey;
    private PrimaryKey TestSeriesKey;

    PaymentViewModel PaymentViewModel;

    public PaymentPage()
	{
		InitializeComponent();

		PaymentViewModel = BindingContext as PaymentViewModel;
	}

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("PersonKey"))
        {
            GetPersonDetails(query["PersonKey"] as PrimaryKey);
        }

        if (query.ContainsKey("PaymentKey"))
        {
            PaymentKey = query["PaymentKey"] as PrimaryKey;
        }

        if (query.ContainsKey("TestSeriesKey"))
        {
            TestSeriesKey = query["TestSeriesKey"] as PrimaryKey;
        }

        if (PaymentKey == null  &&  TestSeriesKey == null)
            return;

        GetPaymentInfo request = new GetPaymentInfo();
        request.PaymentKey = PaymentKey;
        request.PaymentFor = TestSeriesKey;
        Requester.StartRequest<GetPaymentInfo>(request, Update, Error);
    }

    private PaymentInfo CreateNewPayment()
    {
        // Create a payment with a value from the top and put all the initial pay in there
        if (string.IsNullOrEmpty(paymentAmt.Text))
            return null;

        decimal pmtAmt;
        if (!decimal.TryParse(paymentAmt.Text, out pmtAmt))
            return null;

        PaymentInfo pmt = new PaymentInfo(PersonKey, $"Exam {TestSeriesKey}",
            PaymentType, pmtAmt,
            refNum.Text, comments.Text,
            DateTime.Now, isCopay.IsChecked);

        if (pmt.Type == PaymentInfo.EPaymentType.CreditCard)
        {
            pmt.Fee = pmt.Amount * PaymentViewModel.CreditCardFeeRate;
            pmt.Amount = pmt.Amount - pmt.Fee.Value;
        }

        PaymentViewModel.Payments.Add(pmt);

        paymentAmt.Text = "";   // So the user doesn't have to clear it again

        Recalculate();

        return pmt;
    }

    private void addPayment_Clicked(object sender, EventArgs e)
    {
        CreateNewPayment();
    }

    void Recalculate()
    {
        PaymentViewModel.Recalculate();
    }

    public PaymentInfo.EPaymentType PaymentType
    {
        get
        {
            if (paymentType == null)
                return PaymentInfo.EPaymentType.Unknown;

            switch (paymentType.SelectedIndex)
            {
                case 0:
                    return PaymentInfo.EPaymentType.Cash;
                case 1:
                    return PaymentInfo.EPaymentType.Check;
                case 2:
                    return PaymentInfo.EPaymentType.CreditCard;
                case 3:
                    return PaymentInfo.EPaymentType.ElectronicPayment;
                case 4:
                    return PaymentInfo.EPaymentType.Correction;
                case 5:
                    return PaymentInfo.EPaymentType.EscheatmentExam;
                case 6:
                    return PaymentInfo.EPaymentType.IncarceratedPayment;
            }

            return PaymentInfo.EPaymentType.Unknown;
        }
    }

    void Error(GetPaymentInfo inRequest)
    {
    }

    void Update(GetPaymentInfo inRequest)
    {
        GetPaymentInfoResult result = inRequest.Result;

        PaymentViewModel.AmountDue = result.ExamineePay;
        PaymentViewModel.IsCopay = result.IsCopay;
        PaymentViewModel.CreditCardFeeRate = result.CreditCardFeeRate;

        PaymentViewModel.OnPropertyChanged("AmountDue");
        PaymentViewModel.OnPropertyChanged("IsCopay");

        // Check to see if we have to update the person because we don't have all the detail

        if (result.MainPayment != null)
        {
            GetPersonDetails(result.MainPayment.PaymentBy);

            // We need to separate this payment and the incarcerated payment so it is correct.
            if (result.MainPayment.Type == PaymentInfo.EPaymentType.IncarceratedPayment)
            {
                PaymentViewModel.MainPayment = result.MainPayment;
            }
            else
            {
                PaymentViewModel.MainPayment.Amount = result.MainPayment.Amount;
                PaymentViewModel.MainPayment.Fee = result.MainPayment.Fee;
                PaymentViewModel.MainPayment.IsCopay = result.IsCopay;

                PaymentViewModel.Payments.Add(result.MainPayment);
            }
        }

        if (result.Payments != null)
        {
            result.Payments.ForEach(p => PaymentViewModel.Payments.Add(p));
        }

        Recalculate();

        // Default the payment amount to what is due
        decimal due = PaymentViewModel.AmountDue - PaymentViewModel.AmountPaid;
        if (due > 0)
            paymentAmt.Text = due.ToString();

        if (result.PrePayments != null)
        {
            result.PrePayments.ForEach(p => PaymentViewModel.PrePayments.Add(p));

            PaymentViewModel.OnPropertyChanged("HasPrePayments");
        }
    }

    void GetPersonDetails(PrimaryKey inPersonKey)
    {
        if (PersonKey != null || inPersonKey == null)
            return;

        PersonKey = inPersonKey;

        PersonDetail request = new PersonDetail(PersonKey);
        Requester.StartRequest<PersonDetail>(request, Update, Error);
    }

    void Error(PersonDetail inRequest)
    {
    }

    void Update(PersonDetail inRequest)
    {
        PersonDetailResult result = inRequest.Result;

        if (result.PhoneNums != null)
        {
            bool first = true;
            System.Text.StringBuilder Phones = new System.Text.StringBuilder();
            foreach (var Phone in result.PhoneNums)
            {
                if (first) first = false; else Phones.Append(", ");
                Phones.Append(Phone.PhoneNumber);
            }

            rctPhoneNum.Text = Phones.ToString();
        }

        if (result.EmailAddrs != null)
        {
            bool first = true;
            System.Text.StringBuilder Emails = new System.Text.StringBuilder();
            foreach (var Email in result.EmailAddrs)
            {
                if (first) first = false; else Emails.Append(", ");
                Emails.Append(Email.Address);
            }

            rctEmailAddr.Text = Emails.ToString();
        }
    }

    async private void cancelBtn_Clicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");        // back
    }

    private async void saveBtn_Clicked(object sender, EventArgs e)
    {
        bool result = await SavePayment();
        if (result == true)
            this.topView.IsEnabled = false;         // disable future edits until we finish the page
    }

    private async Task<bool> SavePayment()
    {
		// Add the new payment we're constructing
        CreateNewPayment();

		if (PaymentViewModel.Payments.Count == 0)
		{
			await DisplayAlert("Invalid Payment Amount", "Please enter a valid payment amount", "Cancel");
			return false;
		}
		
        decimal due = PaymentViewModel.AmountDue - PaymentViewModel.AmountPaid;
        if (due > 0)
        {
            if (!await DisplayAlert("Verify Payment Amount",
                $"The amount paid ({PaymentViewModel.AmountPaid:C2}) is less than that amount due ({PaymentViewModel.AmountDue:C2}). " +
                $"The remaining amount is {due:C2}. Do you want to accept this payment?" , "Yes", "No"))
            {
                return false;
            }
        }

		// Otherwise save
		PaymentInfo MainPayment = PaymentViewModel.MainPayment;
        List<PaymentInfo> Payments = PaymentViewModel.Payments.ToList();
        if (Payments.Count == 0)
            return false;

        SetPaymentInfo.EReceiptOptions receipt = SetPaymentInfo.EReceiptOptions.None;
        if (rctFile.IsChecked)
            receipt |= SetPaymentInfo.EReceiptOptions.File;

        if (rctEmail.IsChecked)
            receipt |= SetPaymentInfo.EReceiptOptions.Email;

        if (rctText.IsChecked)
            receipt |= SetPaymentInfo.EReceiptOptions.Text;

        var request = new SetPaymentInfo()
        {
            MainPayment = MainPayment,
            Payments = Payments,
            PrePayments = PaymentViewModel.HasPrePayments ? PaymentViewModel.PrePayments.ToList() : null,
            Receipt = receipt,
            EmailAddress = rctEmail.IsChecked ? rctEmailAddr.Text : "",
            PhoneNumber = rctText.IsChecked ? rctPhoneNum.Text : "",
        };

        bool done = await Requester.StartRequestAsync(request, Update, Error);
        return true;
	}

    void Error(SetPaymentInfo inRequest)
    {
		this.topView.IsEnabled = true;			// can edit again, because I guess you didn't get the payment set up right
		return;
    }

    async void Update(SetPaymentInfo inRequest)
    {
		if (inRequest.Result == null)
		{
			Error(inRequest);
			return;
		}

        await Shell.Current.GoToAsync("..");        // back
    }

    private void paymentType_SelectedIndexChanged(object sender, EventArgs e)
    {
        LiveCalcFee();
    }

    private void paymentAmt_TextChanged(object sender, TextChangedEventArgs e)
    {
        LiveCalcFee();
    }

    void LiveCalcFee()
    {
        if (paymentFee == null)
            return;

        if (this.PaymentType != PaymentInfo.EPaymentType.CreditCard)
        {
            paymentFee.Text = "";
            return;
        }

        if (decimal.TryParse(paymentAmt.Text, out decimal amt))
        {
            decimal fee = amt * PaymentViewModel.CreditCardFeeRate;
            paymentFee.Text = $"(Fee: {fee:C2})";

        }
        else
            paymentFee.Text = "error";
    }
}
