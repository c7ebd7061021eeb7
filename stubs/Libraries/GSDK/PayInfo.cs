// Stand-in for the GSDK billing SDK's GSDKUnityLib.Pay types PayInfo, PayResultInfo, EPayResultStatus (billing stand-in, not the real GSDK).
namespace GSDKUnityLib.Pay
{
	public enum EPayResultStatus
	{
		SUCCESS = 0,
		CANCELED = 1,
		FAILED = 2
	}

	// What the game asks to buy. Needs no initialised SDK.
	public class PayInfo
	{
		public string PropID { get; set; }
		public long PriceInCurrency { get; set; }
		public string PropName { get; set; }
		public string PropDesc { get; set; }
		public string UserID { get; set; }
		public string ServerID { get; set; }
		public string UserAccount { get; set; }
	}

	public class PayResultInfo
	{
		public string OrderIDStr { get; set; }
		public EPayResultStatus Status { get; set; }
	}
}
