/// <summary>
/// ヘッドコーチリスト通知演出済み表示履歴.
/// </summary>
public class HeadCoachListHistory
{
	public System.Collections.Generic.Dictionary<int,bool> showHeadCoachIdDict { set; get; }

	/// <summary>
	/// 指定IDが登録済みかチェック.
	/// </summary>
	/// <returns><c>true</c> if the id is registered, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public bool IsExist( int id )
	{
		if( showHeadCoachIdDict == null ){
			showHeadCoachIdDict = new System.Collections.Generic.Dictionary<int,bool>();
		}

		if( showHeadCoachIdDict.ContainsKey(id) == true ){
			return true;
		}

		return false;
	}

	/// <summary>
	/// 指定IDを登録.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void RegisterId( int id )
	{
		if( IsExist ( id ) == true ){
			return;
		}

		showHeadCoachIdDict.Add( id, true );
	}
}
