namespace Evlelia
{
	/// <summary>
	/// コレクション画面(メインメニューから遷移する)
	/// </summary>
	public class Collection : Task
	{
	}
}
