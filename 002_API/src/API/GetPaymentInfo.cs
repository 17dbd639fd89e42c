/*
 * Requests payment details and returns client and examinee amounts, a copay flag, a card-fee rate,
 * and the main, regular and prepayment entries.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TORSARIA {

	using Accounting;

	public class GetPaymentInfo : APIRequest<GetPaymentInfoResult> {

		/// <summary>
		/// Both keys are left null by the constructor and must be assigned by the caller before
		/// sending.
		/// </summary>
		[ JsonInclude ]
		public PrimaryKey PaymentFor;

		[ JsonInclude ]
		public PrimaryKey PaymentKey;

		public GetPaymentInfo(){
			
		}

		public override string APIUri => "GetPaymentInfo";
	}

	public class GetPaymentInfoResult : APIResponse {
		[ JsonInclude ]
		public decimal ClientPay;
		[ JsonInclude ]
		public decimal ExamineePay;
		[ JsonInclude ]
		public bool IsCopay;
		[ JsonInclude ]
		public decimal CreditCardFeeRate;
		[ JsonInclude ]
		public PaymentInfo MainPayment;
		[ JsonInclude ]
		public List<PaymentInfo> Payments;
		[ JsonInclude ]
		public List<PaymentInfo> PrePayments;
		
		public GetPaymentInfoResult() { }
	}
}
