using System;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 数学(UnityEngine.Mathf の代わり)
	/// </summary>
	public static class Mathf
	{
		/// <summary>
		/// 補間の仕方
		/// </summary>
		public enum InterpolationMode { Linear }

		/// <summary>
		/// 補間の繰り返し
		/// </summary>
		public enum InterpolationLoopType { None }

		public static int Clamp(int value, int min, int max)
		{
			if (value < min) {
				return min;
			}
			if (value > max) {
				return max;
			}
			return value;
		}

		/// <summary>
		/// from から to へ duration フレームかけて動かしたときの time フレーム目の値
		/// </summary>
		public static float Interpolate(float from, float to, int time, int duration, InterpolationMode mode = InterpolationMode.Linear)
		{
			if (duration <= 0) {
				return to;
			}
			float rate = (float)Clamp(time, 0, duration) / duration;

			// InterpolationMode.Linear
			return from + (to - from) * rate;
		}
	}

	/// <summary>
	/// 乱数
	/// </summary>
	public static class Random
	{
		private static System.Random f_random = new System.Random();

		/// <summary>
		/// min から max まで(両端を含む)の整数
		/// </summary>
		public static int NextInt(int max, int min)
		{
			if (max < min) {
				int temp = max;
				max = min;
				min = temp;
			}
			return (int)f_random.NextInt64(min, (long)max + 1);
		}
	}

	/// <summary>
	/// オブジェクト
	/// </summary>
	public class Object : UnityEngine.Object
	{
		/// <summary>
		/// parent の下(孫以下、非アクティブも含む)から名前で探す
		/// </summary>
		public static GameObject FindChildObject(string name, GameObject parent)
		{
			if (parent == null) {
				return null;
			}

			Transform parentTransform = parent.transform;
			for (int i = 0; i < parentTransform.childCount; i++) {
				GameObject child = parentTransform.GetChild(i).gameObject;
				if (child.name == name) {
					return child;
				}
				GameObject found = FindChildObject(name, child);
				if (found != null) {
					return found;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 日時(Ticks)
	/// </summary>
	public static class Date
	{
		/// <summary>
		/// 今の時刻(DateTime.Now.Ticks)
		/// </summary>
		public static long GetTime()
		{
			return DateTime.Now.Ticks;
		}

		/// <summary>
		/// a - b の時間
		/// </summary>
		public static TimeSpan GetDiffDateTime(long a, long b)
		{
			return new TimeSpan(a - b);
		}
	}
}
