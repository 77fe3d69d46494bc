// Stand-in for the Nend native ad plugin (ad service): the ad view component; loads and shows nothing.
namespace NendUnityPlugin.AD.Native
{
	/// <summary>Native ad view (no members are called).</summary>
	public class NendAdNativeView : UnityEngine.MonoBehaviour { }
}
