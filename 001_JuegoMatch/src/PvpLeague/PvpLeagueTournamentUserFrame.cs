/*
 * Lets a tournament user frame switch its sprite width to a serialized final-round width; Reset
 * presets that width to 510 and finds the Frame child.
 */
using UnityEngine;

namespace PvpLeague
{
	public class PvpLeagueTournamentUserFrame : MonoBehaviour
	{
		[SerializeField]
		private int FinalUserWidth;

		[SerializeField]
		private UISprite m_Frame;


    	/// <summary>
    	/// インスペクタ拡張処理
    	/// </summary>
    	private void Reset()
    	{
			var t = this.transform;

			this.FinalUserWidth = 510;
			this.m_Frame = t.FindChild("Frame").GetComponent<UISprite>();
		}
		
		/// <summary>
		/// 3回戦のユーザでない場合は幅を短くする
		/// </summary>
		public void SetUserType(bool isFinalUser)
		{
			// False leaves the width unchanged.
			if(isFinalUser == true)
			{
				this.m_Frame.width = this.FinalUserWidth;
			}
		}
	}
}
