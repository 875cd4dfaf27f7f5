namespace Torravan
{
	/// <summary>
	/// システム定義
	/// リリースするクラスが自由にデータを持たないように列挙型のデータのみを記述していく予定
	/// </summary>
	public class SystemDef
	{
		/// <summary>
		/// 難易度
		/// </summary>
		public enum Difficulty
		{
			EASY = 0,
			NORMAL,
			HARD,
			/// <summary>
			/// MAX is a count of the values before it, not a playable difficulty.
			/// </summary>
			MAX,
		}

		/// <summary>
		/// 属性
		/// </summary>
		public enum Element
		{
			RED = 0,
			GREEN,
			BLUE,
			/// <summary>
			/// MAX is a count of the elements before it, not an element.
			/// </summary>
			MAX,
		}
	}
}
