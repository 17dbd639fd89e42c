/*
 * Submits payment entries together with how the receipt should be delivered, and gets back a
 * payment key and a receipt document.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TORSARIA {

	using Accounting;

	public class SetPaymentInfo : APIRequest<SetPaymentInfoResult> {

		[ JsonInclude ]
		public PaymentInfo MainPayment;
		[ JsonInclude ]
		public List<PaymentInfo> Payments;
		[ JsonInclude ]
		public List<PaymentInfo> PrePayments;
		[ JsonInclude ]
		public EReceiptOptions Receipt; //bitwise flags composed of EReceiptOptions
		[ JsonInclude ]
		public string EmailAddress;
		[ JsonInclude ]
		public string PhoneNumber;

		public SetPaymentInfo() { }

		/// <summary>
		/// Flag values are powers of two so they combine; for example Email | Text is 6, and None
		/// (0) asks for no receipt.
		/// </summary>
		[ Flags ]
		public enum EReceiptOptions	{
			None	= 0,
			File	= 1,
			Email	= 2,
			Text	= 4
		}

		public override string APIUri => "SetPaymentInfo";

	}

	/*
	 *  SetPaymentInfoResult
	 */
	 public class SetPaymentInfoResult : APIResponse {

		[ JsonInclude ]
		public PrimaryKey PaymentKey;
		/// <summary>
		/// The receipt is returned as a DocumentDef; the constructor taking a key leaves it null.
		/// </summary>
		[ JsonInclude ]
		public DocumentDef Receipt;

		public SetPaymentInfoResult() { }

		public SetPaymentInfoResult( PrimaryKey paymentKey ) {
			PaymentKey = paymentKey;
		}
	}
}
