// Stand-in for spine-unity's Spine.Unity.SkeletonGraphic UI component (library stand-in, not the real Spine runtime; no skeleton is drawn).
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonGraphic : MonoBehaviour
	{
		// Added by the project's modified spine-unity copy: animate in unscaled time (so it keeps moving while Time.timeScale is 0).
		public bool dontusetimescale;
	}
}
