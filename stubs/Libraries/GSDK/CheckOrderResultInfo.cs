// Stand-in for the GSDK billing SDK's GSDKUnityLib.Pay.CheckOrder types CheckOrderResultInfo, ECheckOrderResultStatus (billing stand-in, not the real GSDK).
namespace GSDKUnityLib.Pay.CheckOrder
{
	// SUCCESS means the order was paid; every other value is a failure.
	public enum ECheckOrderResultStatus
	{
		SUCCESS = 0,
		FAILED = 1,
		NOT_PAID = 2,
		NETWORK_ERROR = 3
	}

	public class CheckOrderResultInfo
	{
		public ECheckOrderResultStatus Status { get; set; }
		public string Order { get; set; }

		public CheckOrderResultInfo() {
			Status = ECheckOrderResultStatus.FAILED;
			Order = string.Empty;
		}
	}
}
