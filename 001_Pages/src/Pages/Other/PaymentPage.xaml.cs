/*
 * Builds a payment-entry form in code, binds it to a PaymentViewModel, loads what is owed and any
 * earlier payments from the server, and sends the collected payments back. Shell navigation
 * delivers keys through ApplyQueryAttributes, which starts a GetPaymentInfo request. Its Update
 * fills the view model and may start a person lookup that prefills the receipt email and phone
 * fields. Add Payment and Save both go through CreateNewPayment, which turns the amount field into
 * a payment. Save then builds a SetPaymentInfo request, and its Update returns to the previous
 * page with the new PaymentKey.
 */
using TORSARIA;
using TORSARIA.Accounting;
using HQApp;
using HQ.ViewModels;

namespace HQ;

public partial class PaymentPage : ContentPage, IQueryAttributable
{
    /// <summary>
    /// Set only by GetPersonDetails, and only the first time; once set, later person keys are
    /// ignored.
    /// </summary>
    private PrimaryKey PersonKey;
    private PrimaryKey PaymentKey;
    private PrimaryKey TestSeriesKey;

    private ScrollView topView;
    private Label amountDue;
    private CheckBox isCopay;
    private Label amountPaid;
    private Label feePaid;
    private Picker paymentType;
    private Entry paymentAmt;
    private Label paymentFee;
    private Entry refNum;
    private Button addPayment;
    private Entry comments;
    private ListView prePaymentList;
    private ListView paymentList;
    private CheckBox rctFile;
    private CheckBox rctEmail;
    private Entry rctEmailAddr;
    private CheckBox rctText;
    private Entry rctPhoneNum;
    private Button cancelBtn;
    private Button saveBtn;

    /// <summary>
    /// Taken from BindingContext, so InitializeComponent must run first or this stays null and
    /// every handler using it fails.
    /// </summary>
    PaymentViewModel PaymentViewModel;

    public PaymentPage()
	{
		InitializeComponent();

		PaymentViewModel = BindingContext as PaymentViewModel;
	}

    /// <summary>
    /// All bindings resolve against the PaymentViewModel assigned here. The picker's item order
    /// must match the index switch in PaymentType. Handlers are attached before every control
    /// exists, which is why LiveCalcFee checks paymentFee for null.
    /// </summary>
    private void InitializeComponent()
    {
        Title = "Payment";
        BindingContext = new PaymentViewModel();

        // Header row used by both payment lists
        Grid CreateListHeader()
        {
            var header = new Grid();
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            string[] titles = { "", "Payment Type", "Amount", "Fee" };
            for (int col = 0; col < titles.Length; col++)
            {
                var title = new Label { BackgroundColor = Colors.DarkBlue, Text = titles[col] };
                Grid.SetColumn(title, col);
                Grid.SetRow(title, 0);
                header.Children.Add(title);
            }
            return header;
        }

        var mainLayout = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.Center
        };

        mainLayout.Children.Add(new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            Text = "Enter Payment",
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Center
        });

        // Entry grid
        var entryGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.Start
        };
        entryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
        entryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
        entryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        for (int row = 0; row < 5; row++)
            entryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var amountDueLabel = new Label { Text = "Amount Due", FontAttributes = FontAttributes.Bold };
        Grid.SetColumn(amountDueLabel, 0);
        Grid.SetRow(amountDueLabel, 0);
        entryGrid.Children.Add(amountDueLabel);

        amountDue = new Label();
        amountDue.SetBinding(Label.TextProperty, new Binding("AmountDue", stringFormat: "{0:C}"));
        Grid.SetColumn(amountDue, 1);
        Grid.SetRow(amountDue, 0);
        entryGrid.Children.Add(amountDue);

        var copayLayout = new HorizontalStackLayout();
        Grid.SetColumn(copayLayout, 2);
        Grid.SetRow(copayLayout, 0);
        isCopay = new CheckBox();
        isCopay.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsCopay"));
        copayLayout.Children.Add(isCopay);
        copayLayout.Children.Add(new Label { Text = "Copay", VerticalOptions = LayoutOptions.Center });
        entryGrid.Children.Add(copayLayout);

        var totalLabel = new Label { Text = "Total", FontAttributes = FontAttributes.Bold };
        Grid.SetColumn(totalLabel, 0);
        Grid.SetRow(totalLabel, 1);
        entryGrid.Children.Add(totalLabel);

        amountPaid = new Label();
        amountPaid.SetBinding(Label.TextProperty, new Binding("AmountPaid", stringFormat: "{0:C}"));
        Grid.SetColumn(amountPaid, 1);
        Grid.SetRow(amountPaid, 1);
        entryGrid.Children.Add(amountPaid);

        feePaid = new Label();
        feePaid.SetBinding(Label.TextProperty, new Binding("FeePaid", stringFormat: "{0:C}"));
        Grid.SetColumn(feePaid, 2);
        Grid.SetRow(feePaid, 1);
        entryGrid.Children.Add(feePaid);

        var paymentTypeLabel = new Label { Text = "Payment Type", FontAttributes = FontAttributes.Bold };
        Grid.SetColumn(paymentTypeLabel, 0);
        Grid.SetRow(paymentTypeLabel, 2);
        entryGrid.Children.Add(paymentTypeLabel);

        paymentType = new Picker { WidthRequest = 150 };
        Grid.SetColumn(paymentType, 0);
        Grid.SetRow(paymentType, 3);
        paymentType.SetBinding(Picker.SelectedIndexProperty, new Binding("PaymentTypeIndex"));
        paymentType.SelectedIndexChanged += paymentType_SelectedIndexChanged;
        paymentType.ItemsSource = new string[] { "Cash", "Check", "Credit Card", "Voucher", "Other", "Invoice", "Split Payment" };
        entryGrid.Children.Add(paymentType);

        var amountLayout = new HorizontalStackLayout();
        Grid.SetColumn(amountLayout, 1);
        Grid.SetRow(amountLayout, 3);
        paymentAmt = new Entry
        {
            Placeholder = "Amount",
            BackgroundColor = Colors.WhiteSmoke,
            TextColor = Colors.Black
        };
        paymentAmt.TextChanged += paymentAmt_TextChanged;
        amountLayout.Children.Add(paymentAmt);
        paymentFee = new Label
        {
            Margin = new Thickness(10, 0),
            VerticalTextAlignment = TextAlignment.Center
        };
        amountLayout.Children.Add(paymentFee);
        entryGrid.Children.Add(amountLayout);

        refNum = new Entry
        {
            Placeholder = "Ref Number",
            BackgroundColor = Colors.WhiteSmoke,
            TextColor = Colors.Black
        };
        Grid.SetColumn(refNum, 2);
        Grid.SetRow(refNum, 3);
        entryGrid.Children.Add(refNum);

        addPayment = new Button
        {
            Text = "Add Payment",
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(addPayment, 2);
        Grid.SetRow(addPayment, 4);
        addPayment.Clicked += addPayment_Clicked;
        entryGrid.Children.Add(addPayment);

        comments = new Entry
        {
            Placeholder = "Comments",
            BackgroundColor = Colors.WhiteSmoke,
            TextColor = Colors.Black
        };
        Grid.SetColumn(comments, 0);
        Grid.SetColumnSpan(comments, 2);
        Grid.SetRow(comments, 4);
        entryGrid.Children.Add(comments);

        mainLayout.Children.Add(entryGrid);

        // Payment lists
        var listLayout = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 400,
            Margin = new Thickness(0, 10)
        };

        var prePaymentsLabel = new Label { BackgroundColor = Colors.DarkBlue, Text = "Pre-Payments" };
        prePaymentsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPrePayments", BindingMode.OneWay));
        listLayout.Children.Add(prePaymentsLabel);

        prePaymentList = new ListView();
        prePaymentList.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPrePayments", BindingMode.OneWay));
        prePaymentList.SetBinding(ListView.ItemsSourceProperty, new Binding("PrePayments"));
        prePaymentList.Header = CreateListHeader();
        prePaymentList.ItemTemplate = CreatePaymentTemplate();
        listLayout.Children.Add(prePaymentList);

        var prePaymentSpacer = new Label();
        prePaymentSpacer.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPrePayments", BindingMode.OneWay));
        listLayout.Children.Add(prePaymentSpacer);

        listLayout.Children.Add(new Label
        {
            BackgroundColor = Colors.DarkBlue,
            Text = "Payments",
            Margin = new Thickness(0, 10, 0, 0)
        });

        paymentList = new ListView { IsVisible = true };
        paymentList.SetBinding(ListView.ItemsSourceProperty, new Binding("Payments"));
        paymentList.Header = CreateListHeader();
        paymentList.ItemTemplate = new DataTemplate(new PaymentTemplate().LoadDataTemplate);
        listLayout.Children.Add(paymentList);

        mainLayout.Children.Add(listLayout);

        // Receipt options and buttons
        var receiptLayout = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.End,
            WidthRequest = 400,
            Margin = new Thickness(0, 10)
        };

        var fileLayout = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
        rctFile = new CheckBox();
        fileLayout.Children.Add(rctFile);
        fileLayout.Children.Add(new Label { Text = "File/Print Receipt", VerticalOptions = LayoutOptions.Center });
        receiptLayout.Children.Add(fileLayout);

        var emailLayout = new HorizontalStackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 5)
        };
        rctEmail = new CheckBox();
        emailLayout.Children.Add(rctEmail);
        emailLayout.Children.Add(new Label
        {
            Text = "Email Receipt",
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(5, 0)
        });
        rctEmailAddr = new Entry
        {
            VerticalOptions = LayoutOptions.Center,
            Placeholder = "Email Address",
            HorizontalOptions = LayoutOptions.Fill,
            WidthRequest = 200
        };
        emailLayout.Children.Add(rctEmailAddr);
        receiptLayout.Children.Add(emailLayout);

        var textLayout = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
        rctText = new CheckBox();
        textLayout.Children.Add(rctText);
        textLayout.Children.Add(new Label
        {
            Text = "Text Receipt",
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(5, 0)
        });
        rctPhoneNum = new Entry
        {
            Placeholder = "Phone Number",
            HorizontalOptions = LayoutOptions.Fill,
            WidthRequest = 200
        };
        textLayout.Children.Add(rctPhoneNum);
        receiptLayout.Children.Add(textLayout);

        var buttonLayout = new HorizontalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 15)
        };
        cancelBtn = new Button { Text = "Cancel", Margin = new Thickness(5, 0) };
        cancelBtn.Clicked += cancelBtn_Clicked;
        buttonLayout.Children.Add(cancelBtn);
        saveBtn = new Button { Text = "Save Payment" };
        saveBtn.Clicked += saveBtn_Clicked;
        buttonLayout.Children.Add(saveBtn);
        receiptLayout.Children.Add(buttonLayout);

        mainLayout.Children.Add(receiptLayout);

        topView = new ScrollView { StyleId = "topView", Content = mainLayout };
        Content = topView;
    }

    /// <summary>
    /// Keys stay in fields across calls, so a later navigation that supplies only one key still
    /// loads with the other.
    /// </summary>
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

        // With neither a payment nor a test series to look up, nothing is loaded and the form
        // starts empty.
        if (PaymentKey == null  &&  TestSeriesKey == null)
            return;

        GetPaymentInfo request = new GetPaymentInfo();
        request.PaymentKey = PaymentKey;
        request.PaymentFor = TestSeriesKey;
        Requester.StartRequest<GetPaymentInfo>(request, Update, Error);
    }

    /// <summary>
    /// Returns null and adds nothing when the amount field is empty or not a decimal. Otherwise it
    /// appends the payment to Payments, clears the field and recalculates totals.
    /// </summary>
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

        // The entered amount is treated as gross including the card fee. With 100 entered and a
        // rate of 0.03, Fee is 3 and Amount becomes 97.
        if (pmt.Type == PaymentInfo.EPaymentType.eCreditCard)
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

    /// <summary>
    /// Maps the picker's selected index to the payment enum. The order must match the ItemsSource
    /// list in InitializeComponent. With no selection (index -1) or no picker yet, the result is
    /// eNone.
    /// </summary>
    public PaymentInfo.EPaymentType PaymentType
    {
        get
        {
            if (paymentType == null)
                return PaymentInfo.EPaymentType.eNone;

            switch (paymentType.SelectedIndex)
            {
                case 0:
                    return PaymentInfo.EPaymentType.eCash;
                case 1:
                    return PaymentInfo.EPaymentType.eCheck;
                case 2:
                    return PaymentInfo.EPaymentType.eCreditCard;
                case 3:
                    return PaymentInfo.EPaymentType.eVoucher;
                case 4:
                    return PaymentInfo.EPaymentType.eOther;
                case 5:
                    return PaymentInfo.EPaymentType.eInvoice;
                case 6:
                    return PaymentInfo.EPaymentType.eSplit;
            }

            return PaymentInfo.EPaymentType.eNone;
        }
    }

    async void Error(GetPaymentInfo inRequest)
    {
        await DisplayAlert("Payment Information Failed", "An error has occurred while loading the payment information.", "Cancel");
        await Shell.Current.GoToAsync("..");        // back: no payment is taken against totals that did not load
    }

    /// <summary>
    /// AmountDue and IsCopay are raised explicitly so that their bound label and checkbox refresh.
    /// </summary>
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
            // The payer on the main payment fills in the person only if no PersonKey has been set
            // yet.
            GetPersonDetails(result.MainPayment.PaymentBy);

            // We need to separate this payment and the incarcerated payment so it is correct.
            if (result.MainPayment.Type == PaymentInfo.EPaymentType.eSplit)
            {
                // A split main payment is kept only as MainPayment and is not added to the
                // Payments list.
                PaymentViewModel.MainPayment = result.MainPayment;
            }
            else
            {
                // Any other type copies amount, fee and copay into the existing MainPayment, and
                // the result's payment also joins the list.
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
        // Prefills the remaining balance. With 150 due and 100 paid, the field shows 50, which
        // also triggers the fee preview. Nothing is prefilled when the balance is zero or
        // overpaid.
        if (due > 0)
            paymentAmt.Text = due.ToString();

        if (result.PrePayments != null)
        {
            result.PrePayments.ForEach(p => PaymentViewModel.PrePayments.Add(p));

            // HasPrePayments is raised only when pre-payments arrive, and it shows or hides the
            // pre-payment header, list and spacer.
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

    /// <summary>
    /// Left empty on purpose: a failed lookup just leaves the receipt email and phone fields blank.
    /// </summary>
    void Error(PersonDetail inRequest)
    {
    }

    /// <summary>
    /// Joins all numbers and addresses with ", " (two numbers give "a, b") and overwrites whatever
    /// the user typed.
    /// </summary>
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

    /// <summary>
    /// On success the whole scroll view is disabled so nothing changes while the save completes.
    /// The SetPaymentInfo Error handler enables it again.
    /// </summary>
    private async void saveBtn_Clicked(object sender, EventArgs e)
    {
        bool result = await SavePayment();
        if (result == true)
            this.topView.IsEnabled = false;         // disable future edits until we finish the page
    }

    /// <summary>
    /// CreateNewPayment runs first, so an amount typed but not added is still saved. An empty list
    /// afterwards means nothing valid was entered.
    /// </summary>
    private async Task<bool> SavePayment()
    {
		// Add the new payment we're constructing
        CreateNewPayment();

		if (PaymentViewModel.Payments.Count == 0)
		{
			await DisplayAlert("Invalid Payment Amount", "Please enter a valid payment amount", "Cancel");
			return false;
		}
		
        // Underpayment needs confirmation. With 150 due and 120 paid, the user is asked to accept
        // a 30 balance, and answering No cancels the save.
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

        // Options combine bitwise, so any mix of file, email and text can be requested. An address
        // or number is sent only when its box is checked; otherwise an empty string is sent.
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
        return done;    // a request that was not started calls neither Update nor Error
	}

    void Error(SetPaymentInfo inRequest)
    {
		this.topView.IsEnabled = true;			// can edit again, because I guess you didn't get the payment set up right
		return;
    }

    async void Update(SetPaymentInfo inRequest)
    {
		// A completed request with no result is handled like a failure, which makes the form
		// editable again.
		if (inRequest.Result == null)
		{
			Error(inRequest);
			return;
		}

        // The saved PaymentKey is passed back to the previous page through Shell query attributes.
        await Shell.Current.GoToAsync("..", new Dictionary<string, object> { { "PaymentKey", inRequest.Result.PaymentKey } });        // back
    }

    private void paymentType_SelectedIndexChanged(object sender, EventArgs e)
    {
        LiveCalcFee();
    }

    private void paymentAmt_TextChanged(object sender, TextChangedEventArgs e)
    {
        LiveCalcFee();
    }

    /// <summary>
    /// Preview only: the fee shown here is recomputed in CreateNewPayment when the payment is
    /// added. Non-card types clear the label; an amount that does not parse shows "error". With 100
    /// entered and a rate of 0.03, the label shows a fee of 3.00 in currency format.
    /// </summary>
    void LiveCalcFee()
    {
        if (paymentFee == null)
            return;

        if (this.PaymentType != PaymentInfo.EPaymentType.eCreditCard)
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
