namespace Evlelia
{
	/// <summary>
	/// ガチャ画面(メインメニューから遷移する)
	/// </summary>
	public class Gacha : Task
	{
	}
}
