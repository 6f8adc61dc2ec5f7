// A plain stand-in of the Unity Ads service: no ad network is reached; showing an ad prints one line.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Show() => Debug.Log("Ad shown");
	}
}
