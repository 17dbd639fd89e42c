using HQ.ViewModels;
using Microsoft.Maui.Dispatching;
using CommunityToolkit.Maui.Views;

namespace HQ
{
    [QueryProperty(nameof(Payment), "Payment")]
    [QueryProperty(nameof(ofcId), "ofcId")]
    public partial class PaymentPage : ContentPage, IQueryAttributable
    {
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

        public PaymentPage()
        {
            InitializeComponent();
        }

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
            prePaymentList.ItemTemplate = new DataTemplate(LoadPrePaymentTemplate);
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
            paymentList.ItemTemplate = new DataTemplate(LoadPaymentTemplate);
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

        private void cancelBtn_Clicked(object sender, EventArgs e)
        {
            MainThread.InvokeOnMainThreadAsync(() => Navigation.PopModalAsync());
        }

        // Create payment and save
        private async void saveBtn_Clicked(object sender, EventArgs e)
        {
            await GTMWrapper.SelectContent("Save", "Payment");

            if (((PaymentViewModel)this.BindingContext).AmountDue > 0)
            {
                ViewModels.PaymentViewModel pvm = (ViewModels.PaymentViewModel)this.BindingContext;

                // Set Receipt objects for saving
                pvm.Receipt.CopyToFile = rctFile.IsChecked;
                pvm.Receipt.CopyToEmail = rctEmail.IsChecked;
                pvm.Receipt.CopyToText = rctText.IsChecked;

                pvm.Receipt.EmailAddress = rctEmailAddr.Text;
                pvm.Receipt.TextNumber = rctPhoneNum.Text;

                if (pvm.ReceiptDateTime == null)
                    pvm.ReceiptDateTime = DateTime.Now;

                string strErrMsg = "";

                await Task.Run(() => pvm.Save(ref strErrMsg));

                if (string.IsNullOrEmpty(strErrMsg))
                {
                    if (isCopay.IsChecked && pvm.InvoiceNum > 0)
                        await GTMWrapper.ShowAlert("HQ", "Payment was saved. (Invoice is saved.)", "OK");
                    else
                        await GTMWrapper.ShowAlert("HQ", "Payment was saved.", "OK");
                
                    await MainThread.InvokeOnMainThreadAsync(() => Navigation.PopModalAsync());
                }
                else
                    await GTMWrapper.ShowAlert("HQ", "Save Failed! " + strErrMsg, "OK");
            }
            else
            {
                if (((PaymentViewModel)this.BindingContext).AmountDue < 0)
                    await GTMWrapper.ShowAlert("HQ", "Payments exceed amount due on this visit.", "OK");
                else
                    await GTMWrapper.ShowAlert("HQ", "Payment was saved.", "OK");
            }
        }

        // Add payment to visit
        private void addPayment_Clicked(object sender, EventArgs e)
        {
            GiveTheGoodNews(1);
        }

        private async void paymentAmt_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void paymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
