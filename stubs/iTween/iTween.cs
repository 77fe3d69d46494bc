// Stand-in for iTween (tween library): the tween component and Stop; nothing animates.
using System;
using UnityEngine;

/// <summary>One tween on a GameObject.</summary>
public class iTween : MonoBehaviour
{
	public string type;
	public string method;

	/// <summary>Removes the object's tweens whose type+method starts with type.</summary>
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) {
			string name = tween.type + tween.method;
			if (name.StartsWith(type, StringComparison.OrdinalIgnoreCase)) {
				Destroy(tween);
			}
		}
	}
}
