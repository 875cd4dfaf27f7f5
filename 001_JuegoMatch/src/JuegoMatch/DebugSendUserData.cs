/*
 * Debug panel with a send button and a result label, backed by an HttpSendRequest whose success
 * and failure callbacks write the outcome into the label. The send button first checks that
 * GameWork holds a logged-in user. Without one, it explains that login is required; with one, it
 * shows "Sending...".
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// ユーザデータ送信用メニュー.
	/// </summary>
	public class DebugSendUserData : SingletonMono< DebugSendUserData >
	{
		// リザルトラベル.
		UILabel labelResult;

		HttpSendRequest httpSendRequest;
		
		public static DebugSendUserData Create( GameObject go )
		{
			DebugSendUserData comp = go.AddComponent<DebugSendUserData>();
			comp.Init();
			return comp;
		}

		private void Init()
		{
			var option = new HttpSendRequest.Options( 2 );
			httpSendRequest = HttpSendRequest.Create( gameObject , OnHttpSuccess , OnHttpFailed , option );

			GameObject go1 = transform.FindChild( "LabelResult" ).gameObject;
			labelResult = go1.GetComponent<UILabel>();

			// 送信ボタン
			GameObject go2 = transform.FindChild( "ButtonSend" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go2 , OnClickSend );
			// HTTP履歴ボタン
			GameObject go3 = transform.FindChild( "ButtonHttpHistory" ).gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( go3 , OnClickHttpHistory );
		}

		void Update()
		{
		}

		// 送信ボタン押した時.
		void OnClickSend( object param )
		{
			// foxUser存在しなかったら.
			if( SingletonMono< GameWork >.instance.foxUser == null ) {
				labelResult.text = "Still not login. \nThis function can use after login.";
				return;
			}

			labelResult.text = "Sending...";
		}

		void OnHttpSuccess( object param )
		{
			// The success payload is expected to be an HttpResponseDebugUpload; any other type
			// gives null from the as cast.
			HttpResponseDebugUpload ret = param as HttpResponseDebugUpload;
			
			labelResult.text = "Send Success id :" + ret.id;
		}
		
		void OnHttpFailed( HttpResponseError error )
		{
			labelResult.text = "Send Failed";
		}

		void OnClickHttpHistory( object param )
		{
		}

	}
}
