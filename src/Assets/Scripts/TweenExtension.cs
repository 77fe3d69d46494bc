/*
 * Builds iTween parameters and stops or queries iTween components on a GameObject. KeyType lists
 * the tween option keys, and KeyNames holds the lowercase string for each one at the matching
 * position, so GetKeyName is a plain array lookup. TweenInfo is a mutable bag of tween settings.
 * Each SetParamOf* method overwrites only the fields it takes, so one TweenInfo can be refilled
 * for different tween kinds. The Stop* helpers call IsPlaying first and pass the same prefix
 * ("move", "rotate", "scale", "color", "value") to iTween.Stop only when a matching component
 * exists.
 */
using UnityEngine;


namespace Evlelia
{
	public class Tween
	{
		/// <summary>
		/// Values run from 0 in declaration order and are used directly as indices into KeyNames,
		/// so a new key must be added at the same position in both.
		/// </summary>
		public enum KeyType
		{
			X = 0,
			Y,
			Z,
			R,
			G,
			B,
			A,

			FromValue,
			ToValue,
			Time,
			IsLocal,

			EaseType,
			LoopType,
			Delay,

			OnStartFunction,
			OnStartParam,
			OnUpdateFunction,
			OnUpdateParam,
			OnCompleteFunction,
			OnCompleteParam,

			Path,
			OrientToPath,
			IncludeChildren,
		}

		/// <summary>
		/// There are 23 strings, one per KeyType member in the same order; a missing or reordered
		/// entry shifts every key after it.
		/// </summary>
		public static string[] KeyNames = { 
			"x", "y", "z", "r", "g", "b", "a", 
			"from", "to", "time", "islocal", "easetype", 
			"looptype", "delay", "onstart", "onstartparams", "onupdate", 
			"onupdateparams", "oncomplete", "oncompleteparams", "path", "orienttopath",
			"includechildren"
		};

		/// <summary>
		/// For example, KeyType.Delay is 13, and KeyNames[13] is "delay"; a value outside 0..22
		/// throws IndexOutOfRangeException.
		/// </summary>
		public static string GetKeyName(KeyType keyType)
		{
			return KeyNames[(int)keyType];
		}

		/// <summary>
		/// toValue is an object, so the Vector3 or Color given to the setters is stored boxed, and
		/// readers must cast it back to the type that was set.
		/// </summary>
		public class TweenInfo
		{
			public object toValue;
			public object fromValue;
			public Vector3[] toValues;
			public int time;
			public Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear;
			public Mathf.InterpolationLoopType loopType;
			public int delay;
			/// <summary>
			/// Defaults to true, and only the move, rotate, scale and color setters change it.
			/// </summary>
			public bool localChanged = true;
			public bool orientToPath;
			public bool includeChildren;

			public string onStartFunctionName;
			public object onStartParam;
			public string onUpdateFunctionName;
			public object onUpdateParam;
			public string onCompleteFunctionName;
			public object onCompleteParam;

			/// <summary>
			/// Single-target move: fills toValue but leaves toValues, fromValue, orientToPath and
			/// includeChildren as they were before.
			/// </summary>
			public void SetParamOfMoveTo(
				Vector3 toValue,
				int time,
				Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,
				Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None,
				int delay = 0,
				bool localChanged = true,

				string onStartFunctionName = null,
				object onStartParam = null,
				string onUpdateFunctionName = null,
				object onUpdateParam = null,
				string onCompleteFunctionName = null,
				object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;

				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}

			/// <summary>
			/// Path overload: fills toValues instead of toValue, so any earlier toValue stays in
			/// place alongside the path.
			/// </summary>
			public void SetParamOfMoveTo(
				Vector3[] toValues,
				int time,
				Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,
				Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None,
				int delay = 0,
				bool localChanged = true,
				bool orientToPath = false,

				string onStartFunctionName = null,
				object onStartParam = null,
				string onUpdateFunctionName = null,
				object onUpdateParam = null,
				string onCompleteFunctionName = null,
				object onCompleteParam = null)
			{
				this.toValues = toValues;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;
				this.orientToPath = orientToPath;

				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}

			public void SetParamOfRotateTo(
				Vector3 toValue,
				int time,
				Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,
				Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None,
				int delay = 0,
				bool localChanged = true,

				string onStartFunctionName = null,
				object onStartParam = null,
				string onUpdateFunctionName = null,
				object onUpdateParam = null,
				string onCompleteFunctionName = null,
				object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;

				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}

			public void SetParamOfScaleTo(
				Vector3 toValue,
				int time,
				Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,
				Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None,
				int delay = 0,
				bool localChanged = true,

				string onStartFunctionName = null,
				object onStartParam = null,
				string onUpdateFunctionName = null,
				object onUpdateParam = null,
				string onCompleteFunctionName = null,
				object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;

				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}

			/// <summary>
			/// Only this setter writes includeChildren; the others leave it untouched.
			/// </summary>
			public void SetParamOfColorTo(
				Color toValue,
				int time,
				Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,
				Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None,
				int delay = 0,
				bool localChanged = true,
				bool includeChildren = false,

				string onStartFunctionName = null,
				object onStartParam = null,
				string onUpdateFunctionName = null,
				object onUpdateParam = null,
				string onCompleteFunctionName = null,
				object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;
				this.localChanged = localChanged;
				this.includeChildren = includeChildren;

				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}

			/// <summary>
			/// Stores both ends of the range and never touches localChanged, orientToPath or
			/// includeChildren.
			/// </summary>
			public void SetParamOfValueTo(
				object toValue,
				object fromValue,
				int time,
				Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,
				Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None,
				int delay = 0,

				string onStartFunctionName = null,
				object onStartParam = null,
				string onUpdateFunctionName = null,
				object onUpdateParam = null,
				string onCompleteFunctionName = null,
				object onCompleteParam = null)
			{
				this.toValue = toValue;
				this.fromValue = fromValue;
				this.time = time;
				this.mode = mode;
				this.loopType = loopType;
				this.delay = delay;

				this.onStartFunctionName = onStartFunctionName;
				this.onStartParam = onStartParam;
				this.onUpdateFunctionName = onUpdateFunctionName;
				this.onUpdateParam = onUpdateParam;
				this.onCompleteFunctionName = onCompleteFunctionName;
				this.onCompleteParam = onCompleteParam;
			}
		}



		/// <summary>
		/// The IsPlaying check keeps iTween.Stop from being called when no move tween is on the
		/// object.
		/// </summary>
		public static void StopMoveTo(GameObject targetObject)
		{
			string tweenMethod = "move";
			if (IsPlaying(targetObject, tweenMethod))
			{
				iTween.Stop(targetObject, tweenMethod);
			}
		}

		public static void StopRotateTo(GameObject targetObject)
		{
			string tweenMethod = "rotate";
			if (IsPlaying(targetObject, tweenMethod))
			{
				iTween.Stop(targetObject, tweenMethod);
			}
		}

		public static void StopScaleTo(GameObject targetObject)
		{
			string tweenMethod = "scale";
			if (IsPlaying(targetObject, tweenMethod))
			{
				iTween.Stop(targetObject, tweenMethod);
			}
		}

		public static void StopColorTo(GameObject targetObject)
		{
			string tweenMethod = "color";
			if (IsPlaying(targetObject, tweenMethod))
			{
				iTween.Stop(targetObject, tweenMethod);
			}
		}

		public static void StopValueTo(GameObject targetObject)
		{
			string tweenMethod = "value";
			if (IsPlaying(targetObject, tweenMethod))
			{
				iTween.Stop(targetObject, tweenMethod);
			}
		}

		/// <summary>
		/// With a null or empty type, any iTween component on the object counts as playing.
		/// </summary>
		public static bool IsPlaying(GameObject targetObject, string type = null)
		{
			var cps = targetObject.GetComponents<iTween>();
			// The component array is tested for null and for zero length, and either case returns
			// false.
			if (cps != null && cps.Length > 0)
			{
				if (string.IsNullOrEmpty(type))
				{
					return true;
				}
				else
				{
					foreach (var cp in cps)
					{
						// The component's type and method are joined, and the result is compared
						// against the requested prefix without regard to case. For example, type
						// "move" and method "to" give "moveto", which matches "move".
						string tweenMethod = cp.type + cp.method;
						// Joined names shorter than the prefix are skipped, so Substring never
						// runs past the end of the string.
						if (!string.IsNullOrEmpty(tweenMethod) && tweenMethod.Length >= type.Length)
						{
							tweenMethod = tweenMethod.Substring(0, type.Length);
							if (tweenMethod.ToLower() == type.ToLower())
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}
	}
}
