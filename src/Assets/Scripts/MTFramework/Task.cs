/*
 * Base class for screen-level units of work. It turns Unity's Awake, Start and Update into
 * OnAwake, OnStart and OnUpdate. It counts updates per phase, sends the Escape key to OnBackKey
 * when the task's group is enabled, and links child tasks to their parent. The enabled back-key
 * groups, input and config are static, so every task shares them. Exit destroys the task's
 * GameObject (children and Graphic sprites go with it) and tells the parent through OnExitChild.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// タスク: 画面ひとつ分の処理の単位
	/// Awake/Start/Update から OnAwake/OnStart/OnUpdate を呼び、フェーズと戻るキーと子タスクを管理する
	/// </summary>
	public class Task : MonoBehaviour
	{
		/// <summary>
		/// 戻るキーのグループ
		/// </summary>
		public enum BackKeyGroup { A, B, C, EXIT, NONE }

		// 有効な戻るキーのグループ(全タスク共通)
		private static HashSet<BackKeyGroup> f_enabledBackKeyGroups = new HashSet<BackKeyGroup>();

		// 共通のもの
		private static InputManager f_input = new InputManager();
		private static SystemConfig f_systemConfig = new SystemConfig();

		/// <summary>
		/// 親タスク(AddTaskで作られたときだけ)
		/// </summary>
		protected Task f_parentTask;

		// このタスクのグラフィック
		private Graphic f_graphic;

		// フェーズ
		private int f_phase = 0;
		// このフェーズで済んだ更新の回数
		private int f_phaseTime = 0;
		// SetPhaseされてまだ新しいフェーズの更新が来ていない
		private bool f_isPhaseChanged = false;

		// 戻るキーのグループ
		private BackKeyGroup f_backKeyGroup = BackKeyGroup.NONE;

		// 終了済み
		private bool f_isExit = false;

		public ResourceLoader resourceLoader { get { return ResourceLoader.GetInstance(); } }
		public Graphic graphic { get { return f_graphic; } }
		public Sound sound { get { return Sound.GetInstance(); } }
		public InputManager input { get { return f_input; } }
		public SystemConfig systemConfig { get { return f_systemConfig; } }

		// ---------------------------------------
		// エンジンから呼ばれる

		private void Awake()
		{
			// Added before OnAwake, so OnAwake can already create sprites through graphic.
			f_graphic = gameObject.AddComponent<Graphic>();
			OnAwake();
		}

		private void Start()
		{
			OnStart();
		}

		private void Update()
		{
			// 戻るキー
			if (Input.GetKeyDown(KeyCode.Escape) && _IsBackKeyEnabled(f_backKeyGroup)) {
				// Runs before OnUpdate in the same frame. A SetPhase made here is picked up by the
				// reset below, so this frame's OnUpdate already sees phase time 0.
				OnBackKey();
			}

			// フェーズが変わってから最初の更新
			if (f_isPhaseChanged) {
				// The counter is reset here rather than in SetPhase, so the new phase starts
				// counting from its first update.
				f_isPhaseChanged = false;
				f_phaseTime = 0;
			}

			OnUpdate();

			// 更新中にフェーズが変わらなければ数える
			if (!f_isPhaseChanged) {
				// SetPhase during frame N's OnUpdate: frame N is not counted. Frame N+1 resets to
				// 0, and OnUpdate sees 0, then the count becomes 1. Frame N+2 sees 1.
				f_phaseTime++;
			}
		}

		// ---------------------------------------
		// 派生クラスで書くもの

		public virtual void OnAwake() {}
		public virtual void OnStart() {}
		public virtual void OnUpdate() {}
		/// <summary>
		/// Unity calls this by name when the GameObject is destroyed, and overrides in derived
		/// tasks receive it.
		/// </summary>
		public virtual void OnDestroy() {}

		/// <summary>
		/// 戻るキーが押された(グループが有効なときだけ、OnUpdateの前に呼ばれる)
		/// </summary>
		protected virtual void OnBackKey() {}

		/// <summary>
		/// 子タスクがExitした
		/// </summary>
		protected virtual void OnExitChild(Task child, int code) {}

		// ---------------------------------------
		// 名前・フェーズ

		/// <summary>
		/// GameObjectに名前をつける
		/// </summary>
		public void SetName(string name)
		{
			gameObject.name = name;
		}

		public int GetPhase()
		{
			return f_phase;
		}

		/// <summary>
		/// フェーズを変える。次の更新からGetPhaseTimeは0に戻る
		/// </summary>
		public void SetPhase(int phase, bool log = true)
		{
			if (log) {
				DebugPrint("SetPhase " + f_phase + " -> " + phase);
			}
			f_phase = phase;
			f_isPhaseChanged = true;
		}

		/// <summary>
		/// このフェーズで済んだ更新の回数(フェーズ最初の更新で0)
		/// </summary>
		public int GetPhaseTime()
		{
			// Reports 0 from the SetPhase call until the first update of the new phase.
			return f_isPhaseChanged ? 0 : f_phaseTime;
		}

		// ---------------------------------------
		// 子タスク・終了

		/// <summary>
		/// 子タスクを作る(このタスクのGameObjectの下)
		/// </summary>
		public Task AddTask(System.Type type)
		{
			GameObject obj = new GameObject(type.Name);
			// Placed under this task's object, so destroying this task also destroys the child.
			obj.transform.SetParent(transform);

			// AddComponent runs the child's Awake, and so OnAwake, before f_parentTask is set
			// below, so OnAwake cannot use the parent yet.
			Task task = obj.AddComponent(type) as Task;
			if (task == null) {
				DebugError("AddTask: " + type.Name + " is not a Task");
				Destroy(obj);
				return null;
			}
			task.f_parentTask = this;
			return task;
		}

		public void Exit()
		{
			Exit(0);
		}

		/// <summary>
		/// 終了する。フレームの終わりに子タスクとスプライトごと消え、親にはすぐ知らせる
		/// </summary>
		public void Exit(int code)
		{
			// Further calls do nothing, so the parent is told once.
			if (f_isExit) {
				return;
			}
			f_isExit = true;

			// Unity destroys the object at the end of the frame, so code after Exit still runs,
			// and the parent is told before that.
			Destroy(gameObject);

			if (f_parentTask != null) {
				f_parentTask.OnExitChild(this, code);
			}
		}

		// ---------------------------------------
		// 戻るキー

		public void SetBackKeyGroup(BackKeyGroup group)
		{
			f_backKeyGroup = group;
		}

		public BackKeyGroup GetBackKeyGroup()
		{
			return f_backKeyGroup;
		}

		public static void EnableBackKey(BackKeyGroup group)
		{
			f_enabledBackKeyGroups.Add(group);
		}

		public static void DisableBackKey(BackKeyGroup group)
		{
			f_enabledBackKeyGroups.Remove(group);
		}

		private static bool _IsBackKeyEnabled(BackKeyGroup group)
		{
			// NONEは戻るキーを受けない
			return group != BackKeyGroup.NONE && f_enabledBackKeyGroups.Contains(group);
		}

		// ---------------------------------------
		// その他

		public void UnloadUnusedAssets()
		{
			// The returned asynchronous operation is not kept, so nothing waits for it to finish.
			Resources.UnloadUnusedAssets();
		}

		public void DebugPrint(string message)
		{
			Debug.Log("[" + gameObject.name + "] " + message);
		}

		public void DebugWarning(string message)
		{
			Debug.LogWarning("[" + gameObject.name + "] " + message);
		}

		public void DebugError(string message)
		{
			Debug.LogError("[" + gameObject.name + "] " + message);
		}
	}
}
