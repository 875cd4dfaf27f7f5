namespace JuegoMatch.MatchSummary
{
	/// <summary>
	/// マッチサマリーシーンの種別.
	/// 初期値はWide.
	/// </summary>
	public enum MatchSummarySceneTypes
	{
		/// <summary>
		/// ニュースの帯部分を表示しない.
		/// 出現：キャンペーン期間。キャンペーン画像が存在する時.
		/// </summary>
		Wide, 

		/// <summary>
		/// ニュースの帯部分を表示する
		/// 出現：キャンペーン期間外
		/// </summary>
		Normal
	}
}
