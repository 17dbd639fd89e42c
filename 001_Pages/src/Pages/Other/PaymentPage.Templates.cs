/*
 * Builds list row templates for the payment page in code. Each row is a single-row grid whose
 * columns are 50, 150 and 100 wide, then auto. The columns hold an icon button, the payment type,
 * the amount and the fee. The button finds its command on the nearest ancestor whose binding
 * context is a PaymentViewModel, and it passes the row's own item as the parameter, so one command
 * serves every row. CreatePaymentTemplate's button applies a payment, while PaymentTemplate's
 * button removes one.
 */
using HQ.ViewModels;
using TORSARIA.Accounting;
using Microsoft.Maui.Controls;

namespace HQ;

public partial class PaymentPage : ContentPage, IQueryAttributable
{
    /// <summary>
    /// The factory runs once for each row created, so every row gets its own controls.
    /// </summary>
    private static DataTemplate CreatePaymentTemplate()
    {
        return new DataTemplate(() =>
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(150)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(100)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

            var applyButton = new Button
            {
                ImageSource = ImageSource.FromFile("add.png"),
                Padding = new Thickness(0, 0),
                HeightRequest = 20,
                BackgroundColor = Colors.Transparent
            };
            // The row's binding context is the payment item, not the view model, so the command
            // has to be looked up from an ancestor.
            applyButton.SetBinding(Button.CommandProperty,
                new Binding(nameof(PaymentViewModel.ApplyPaymentCommand),
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(PaymentViewModel))));
            // The "." path passes the row's whole bound item to the command.
            applyButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // The arguments are column, then row, which places the button in column 0, row 0.
            grid.Add(applyButton, 0, 0);

            var typeLabel = new Label();
            typeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PaymentInfo.PaymentTypeStr)));
            grid.Add(typeLabel, 1, 0);

            var amountLabel = new Label();
            // "{0:C}" formats with the current culture's currency, so 25 shows as "$25.00" under
            // en-US.
            amountLabel.SetBinding(Label.TextProperty, new Binding(nameof(PaymentInfo.Amount), stringFormat: "{0:C}"));
            grid.Add(amountLabel, 2, 0);

            var feeLabel = new Label();
            feeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PaymentInfo.Fee), stringFormat: "{0:C}"));
            grid.Add(feeLabel, 3, 0);

            // The grid is wrapped in a ViewCell, the form that cell-based lists expect.
            return new ViewCell { View = grid };
        });
    }

    /// <summary>
    /// This is a second template built imperatively; it returns the cell as object, which matches a
    /// Func&lt;object&gt; that a DataTemplate can be made from.
    /// </summary>
    private sealed class PaymentTemplate
    {
        internal object LoadDataTemplate()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(150)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(100)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

            Button button = new Button
            {
                ImageSource = ImageSource.FromFile("delete.png"),
                Padding = new Thickness(0, 0),
                HeightRequest = 20,
                BackgroundColor = Colors.Transparent
            };
            // Placement here uses attached properties, giving the same column 0, row 0 as the
            // other template.
            Grid.SetColumn(button, 0);
            Grid.SetRow(button, 0);
            // The command name is a plain string, so it must match the view model property
            // exactly; the compiler does not check it.
            button.SetBinding(Button.CommandProperty, new Binding("RemovePaymentCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(PaymentViewModel))));
            button.SetBinding(Button.CommandParameterProperty, new Binding("."));
            grid.Children.Add(button);

            // These labels are centred vertically, unlike the labels in CreatePaymentTemplate.
            Label label = new Label { VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, new Binding("PaymentTypeStr"));
            Grid.SetColumn(label, 1);
            Grid.SetRow(label, 0);
            grid.Children.Add(label);

            Label label1 = new Label { VerticalTextAlignment = TextAlignment.Center };
            label1.SetBinding(Label.TextProperty, new Binding("Amount", stringFormat: "{0:C}"));
            Grid.SetColumn(label1, 2);
            Grid.SetRow(label1, 0);
            grid.Children.Add(label1);

            Label label2 = new Label { VerticalTextAlignment = TextAlignment.Center };
            label2.SetBinding(Label.TextProperty, new Binding("Fee", stringFormat: "{0:C}"));
            Grid.SetColumn(label2, 3);
            Grid.SetRow(label2, 0);
            grid.Children.Add(label2);

            ViewCell cell = new ViewCell();
            cell.View = grid;
            return cell;
        }
    }
}
