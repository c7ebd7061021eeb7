// Stand-in for the GSDK billing SDK's GSDKUnityLib.GCPC.Util (billing stand-in, not the real GSDK).
namespace GSDKUnityLib.GCPC
{
	public static class Util
	{
		// The game runs as a TV build here, never as the Windows PC build.
		public static bool IsPlatformWindows() {
			return false;
		}
	}
}
