/*
 * A MonoBehaviour component with an empty body: no fields, no behavior.
 */
using UnityEngine;

namespace Evlelia
{
	public class AssetBundleViewer : MonoBehaviour {
		
	}
}
