/*
 * A serializable component that holds a list of button animation entries, each pairing a trigger
 * with a clip name and a flag to restart playback from the beginning. The component plays nothing
 * itself; in Awake it logs an error when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evlelia
{
    /// <summary>
    /// 独自ボタン用アニメーションクラス.
    /// </summary>
    [Serializable]
    public class ButtonAnimationController : MonoBehaviour
    {
        /// <summary>
        /// ボタンアニメーション定義クラス.
        /// </summary>
        [Serializable]
        public class AnimationInfo
        {
            /// <summary>
            /// Trigger values are explicit and not contiguous (0, 5, 6, 8, 9, 10), and Unity
            /// serializes enums by number, so renumbering one would change which trigger saved
            /// entries point to.
            /// </summary>
            [SerializeField, Tooltip("アニメを再生するためのトリガー")]
            public AnimationTrigger trigger;

            [Tooltip("再生するアニメのクリップ名(存在しない場合エラーとなります)")]
            public string clipName = string.Empty;

            [Tooltip("再生時に必ず最初から始めるかのフラグ")]
            public bool resetOnPlay;
        }

        private void Awake(){
            // The list is checked once, when the object wakes. An empty list is logged as an error
            // but does not stop the object.
            if (animationInfos.Count <= 0) {
                Debug.LogError("ButtonAnimationController(" + this.gameObject.name + ")> animationInfos.Size == 0");
            }
        }


        /// <summary>
        /// ボタンアニメーションの再生トリガー
        /// </summary>
        public enum AnimationTrigger
        {
            /// <summary> ボタンイベント発動 </summary>
            Decided = 0,
            /// <summary> 押下 </summary>
            Pressed = 5,
            /// <summary> 押下解除 </summary>
            Released = 6,
            /// <summary> 有効化 </summary>
            Enabled = 8,
            /// <summary> 無効化 </summary>
            Disabled = 9,
            /// <summary> ダブルクリック </summary>
            DoubleClicked = 10,
        }

        public List<AnimationInfo> animationInfos = new List<AnimationInfo>();

    }
}
