namespace Evlelia
{
	/// <summary>
	/// ミニゲーム画面(メインメニューから遷移する)
	/// </summary>
	public class MiniGame : Task
	{
	}
}
