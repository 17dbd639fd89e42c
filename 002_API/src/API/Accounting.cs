namespace TORSARIA.Accounting;

using System;

/// <summary>
/// A Payment that will be added to a charge
/// </summary>
public class PaymentInfo
{
    /// <summary>
    /// State of the payment's deposit
    /// </summary>
    public enum EDepositStatus
	{
		/// <summary>
		/// Payment has not yet been deposited.  Deposit will occur on same day.
		/// </summary>
		NotDeposited	= 0,
		/// <summary>
		/// Payment has been deposited, but not yet reconciled
		/// </summary>
		DepositCreated	= 1,
		/// <summary>
		/// Payment has been deposited and reconciled
		/// </summary>
		DepositComplete	= 2,
		/// <summary>
		/// Deposit has not been created and should not be because of specific condition (I.E. cash due, etc.
		/// </summary>
		Ignored		= 32,
	}

	/// <summary>
	/// Allowable payment types
	/// </summary>
	public enum EPaymentType
	{
		/// <summary>
		/// Not defined
		/// </summary>
		eNone		= 0,
		/// <summary>
		/// Cash payment
		/// </summary>
		eCash		= 1,
		/// <summary>
		/// Check
		/// </summary>
		eCheck		= 2,
		/// <summary>
		/// Credit Card
		/// </summary>
		eCreditCard	= 3,
		/// <summary>
		/// A voucher
		/// </summary>
		eVoucher	= 10,
		/// <summary>
		/// State/Federal Invoice
		/// </summary>
		eInvoice	= 20,
		/// <summary>
		/// Refund (usually negative)
		/// </summary>
		eRefund		= 90,
		/// <summary>
		/// Payment was split between multiple types
		/// </summary>
		eSplit		= 98,
		/// <summary>
		/// Other
		/// </summary>
		eOther		= 99,
	}

	/// <summary>
	/// Gets the string version of a payment type
	/// </summary>
	/// <param name="inType"></param>
	/// <returns></returns>
	public static string PaymentType(EPaymentType inType)
	{
		// Each known type is passed with its English text to CTranslator.TranslateInternal. A
		// value outside the enum, for example a cast integer such as 4, matches no case and falls
		// through.
		switch (inType)
		{
			case PaymentInfo.EPaymentType.eNone:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eNone, "None");
			case PaymentInfo.EPaymentType.eCash:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eCash, "Cash");
			case PaymentInfo.EPaymentType.eCheck:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eCheck, "Check");
			case PaymentInfo.EPaymentType.eCreditCard:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eCreditCard, "Credit Card");
			case PaymentInfo.EPaymentType.eVoucher:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eVoucher, "Voucher");
			case PaymentInfo.EPaymentType.eInvoice:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eInvoice, "Invoice");
			case PaymentInfo.EPaymentType.eRefund:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eRefund, "Refund");
			case PaymentInfo.EPaymentType.eSplit:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eSplit, "Split");
			case PaymentInfo.EPaymentType.eOther:
				return CTranslator.TranslateInternal(PaymentInfo.EPaymentType.eOther, "Other");
		}

		// Only values outside EPaymentType reach here, and this text is returned untranslated.
		return "Unknown";
	}


    #region Public fields

    /// <summary>
    /// The person making the payment.  If writing to the datablase this is either the rider or the client.
    /// </summary>
    public PrimaryKey UserKey { get; set; }

	/// <summary>
	/// Payment key.  <see cref="PKInvalid"/> if not yet saved
	/// </summary>
	public PrimaryKey PaymentKey { get; set; }

	/// <summary>
	/// State of the payment's deposit
	/// </summary>
	public EDepositStatus DepositStatus { get; set; }

	/// <summary>
	/// Person who deposited the payment
	/// </summary>
	public PrimaryKey DepositBy { get; set; }

	/// <summary>
	/// The key of the charge associated with this payment
	/// </summary>
	public PrimaryKey ChargeKey { get; set; }

	/// <summary>
	/// Type of payment
	/// </summary>
	public EPaymentType Type { get; set; }
	/// <summary>
	/// A string for the type of payment.
	/// </summary>
	public string PaymentTypeStr => PaymentType(Type);
	/// <summary>
	/// Amount paid.  Always positive.  Fee will be added to this
	/// </summary>
	public decimal Amount { get; set; }

	/// <summary>
	/// Processing fee for payment.
	/// </summary>
	public decimal? Fee { get; set; }

	/// <summary>
	/// If true then this is a copay/client payment
	/// </summary>
	public bool IsCopay { get; set; }

	/// <summary>
	/// Check no
	/// </summary>
	public string? CheckNo { get; set; }

    /// <summary>
    /// Description of the charge for the client
    /// </summary>
    public string? Comments { get; set; }


	/// <summary>
	/// User-specified date that the payment was made
	/// </summary>
	public DateTime DatePaid { get; set; }

	/// <summary>
	/// What this Payment is paying
	/// </summary>
	public string? PaymentFor { get; set; }

    /// <summary>
    /// User to whom the payment applies to
    /// </summary>
    public PrimaryKey PaymentBy { get; set; }

    #endregion

    /// <summary>
    /// Leaves every property at its default: Type eNone, Amount 0, Fee null, DepositStatus
    /// NotDeposited (0), DatePaid DateTime.MinValue, and the keys at their type's default.
    /// </summary>
    public PaymentInfo()
	{

	}

	/// <summary>
	/// Faster constructor for an unassigned payment
	/// </summary>
	public PaymentInfo(PrimaryKey inPaymentKey)
	{
		// Only the key is set. Type stays eNone, Amount 0 and DepositStatus NotDeposited.
		PaymentKey		= inPaymentKey;
	}

	/// <summary>
	/// Faster constructor
	/// </summary>
	/// <param name="inPaymentBy"></param>
	/// <param name="inPaymentFor"></param>
	public PaymentInfo(PrimaryKey inPaymentBy, string inPaymentFor, bool inIsCopay)
	{
		// Amount stays 0 and Fee stays null until the caller sets them.
		Type			= EPaymentType.eNone;
		// Local time, not UTC.
		DatePaid		= DateTime.Now;
		PaymentBy		= inPaymentBy;
		PaymentFor		= inPaymentFor;
		IsCopay			= inIsCopay;
		// This is always NotDeposited here, and setting Type to eCreditCard afterwards does not
		// change it. Only the full constructor derives the status from the type.
		DepositStatus	= EDepositStatus.NotDeposited;
	}

	/// <summary>
	/// Full constructor 
	/// </summary>
	/// <param name="inPaymentBy"></param>
	/// <param name="inPaymentFor"></param>
	/// <param name="inType"></param>
	/// <param name="inAmount"></param>
	/// <param name="inCheckNo"></param>
	/// <param name="inComments"></param>
	/// <param name="inDatePaid"></param>
	public PaymentInfo(PrimaryKey inPaymentBy, string inPaymentFor, 
		EPaymentType inType, decimal inAmount,
		string? inCheckNo, string inComments, DateTime inDatePaid, bool inIsCopay)
	{
		Type		= inType;
		Amount		= inAmount;
		CheckNo		= inCheckNo;
		Comments	= inComments; 
		DatePaid	= inDatePaid;
		PaymentBy	= inPaymentBy;
		PaymentFor	= inPaymentFor;
		IsCopay		= inIsCopay;
		// Credit card payments start as Ignored (32), so they are kept out of the deposit flow.
		// Every other type starts as NotDeposited (0).
		DepositStatus = inType == EPaymentType.eCreditCard ? EDepositStatus.Ignored : EDepositStatus.NotDeposited;
	}
}
