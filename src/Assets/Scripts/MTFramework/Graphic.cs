/*
 * Tracks the sprites created for one task and destroys them when the task's GameObject is
 * destroyed, even if a sprite sits elsewhere in the hierarchy. Each sprite's owner field and the
 * owners' lists are kept in step, so a sprite belongs to only one Graphic at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// タスクごとのグラフィック: タスクのスプライトを持ち、タスクと一緒に消す
	/// </summary>
	public class Graphic : MonoBehaviour
	{
		// 持っているスプライト
		private List<MenuSprite> f_spriteList = new List<MenuSprite>();

		/// <summary>
		/// スプライトを作る(parentなしならシーンのルートに)
		/// </summary>
		public MenuSprite AddMenuSprite(System.Type type = null, GameObject parent = null)
		{
			if (type == null) {
				type = typeof(MenuSprite);
			}

			GameObject obj = new GameObject(type.Name);
			if (parent != null) {
				obj.transform.SetParent(parent.transform);
			}

			MenuSprite sprite = obj.AddComponent(type) as MenuSprite;
			// The component added is not a MenuSprite: the new object is destroyed and null is
			// returned.
			if (sprite == null) {
				Debug.LogError("[Graphic] " + type.Name + " is not a MenuSprite");
				Destroy(obj);
				return null;
			}
			_AddSprite(sprite);
			return sprite;
		}

		/// <summary>
		/// スプライトを持つ(持ち主を変えるときにも)
		/// </summary>
		internal void _AddSprite(MenuSprite sprite)
		{
			// Moving a sprite drops it from its old owner's list, so no two owners destroy it.
			if (sprite.owner != null) {
				sprite.owner._RemoveSprite(sprite);
			}
			sprite.owner = this;
			f_spriteList.Add(sprite);
		}

		internal void _RemoveSprite(MenuSprite sprite)
		{
			f_spriteList.Remove(sprite);
			// Clears the owner only if it still points here, so a sprite already moved to another
			// owner keeps its new owner.
			if (sprite.owner == this) {
				sprite.owner = null;
			}
		}

		/// <summary>
		/// タスクが消えたら、どこにあってもスプライトを消す
		/// </summary>
		private void OnDestroy()
		{
			// Copies the list and empties it before destroying, so nothing left in it is destroyed
			// twice. isDestroyed skips sprites that are already gone.
			MenuSprite[] sprites = f_spriteList.ToArray();
			f_spriteList.Clear();

			foreach (MenuSprite sprite in sprites) {
				sprite.owner = null;
				if (!sprite.isDestroyed) {
					Destroy(sprite.gameObject);
				}
			}
		}
	}
}
