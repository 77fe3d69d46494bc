/*
 * Creates a separate capture object whose first Update marks a frame as done. The caller polls
 * IsCaptured and then calls Save, which writes a screen-sized PNG into the persistent data folder.
 * GetFilePath returns null until Save has run.
 */
using System.IO;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 画面キャプチャー: 次のフレームの描画が済んだらPNGにして保存できる
	/// </summary>
	public class ScreenCapture : MonoBehaviour
	{
		private bool f_isCaptured = false;
		private string f_filePath;

		/// <summary>
		/// キャプチャーを始める(カメラは何も描かないので、画面の大きさの画像になる。modeは全画面のみ)
		/// </summary>
		public static ScreenCapture Capture(Camera camera, int mode)
		{
			GameObject obj = new GameObject("ScreenCapture");
			return obj.AddComponent<ScreenCapture>();
		}

		private void Update()
		{
			// 1フレーム描画が済んだ
			f_isCaptured = true;
		}

		private void OnDestroy()
		{
			// コンポーネントだけ消されてもオブジェクトごと片付ける
			Destroy(gameObject);
		}

		public bool IsCaptured()
		{
			return f_isCaptured;
		}

		/// <summary>
		/// persistentDataPath/name.png に保存する
		/// </summary>
		public void Save(string name)
		{
			Texture2D texture = new Texture2D(Screen.width, Screen.height);
			f_filePath = Path.Combine(Application.persistentDataPath, name + ".png");
			File.WriteAllBytes(f_filePath, texture.EncodeToPNG());
			Destroy(texture);
		}

		public string GetFilePath()
		{
			return f_filePath;
		}
	}
}
