// Stand-in for the Unity Ads service (UnityEngine.Advertisements): the game only imports the namespace.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
	}
}
