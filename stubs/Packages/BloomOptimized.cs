// Replaces Unity Standard Assets' BloomOptimized image effect: no rendering here, only its enabled flag.
namespace UnityStandardAssets.ImageEffects {
	public class BloomOptimized : UnityEngine.MonoBehaviour { }
}
