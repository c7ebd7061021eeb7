// Stand-in for the GSDK billing SDK's GSDKUnityLib.Pay.CheckOrder types CheckOrderResultInfo, ECheckOrderResultStatus (billing stand-in, not the real GSDK).
namespace GSDKUnityLib.Pay.CheckOrder
{
	// SUCCESS means the order was paid; every other value is a failure.
	public enum ECheckOrderResultStatus
	{
		SUCCESS = 0,
		NOT_PAID = 2
	}

	// Made and filled by the stand-in only; the game reads it.
	public class CheckOrderResultInfo
	{
		public ECheckOrderResultStatus Status { get; internal set; }
		public string Order { get; internal set; }

		internal CheckOrderResultInfo() {
		}
	}
}
