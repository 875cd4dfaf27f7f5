/*
 * Bridges Unity to an Android Java plugin that controls a webview. Init creates the Java object,
 * and every other call needs it first because plugin stays null until then. Outgoing calls are
 * built as JavaScript text. Replies arrive as text in _CallFromSyririx, which splits each one into
 * a method name and arguments for the registered callbacks.
 */
using System;
using UnityEngine;

public class SyririxNative : MonoBehaviour
{
	AndroidJavaObject plugin;
	static Action<string, string[]> jsCallback;
	static Converter<string, string> quoteConverter;

	System.Action<string, string[]> callback = (a, b) => { };
	
	//初期化
	public void Init( Action<string, string[]> _callback = null )
	{
		SetCallback( _callback );
		plugin = new AndroidJavaObject( "com.syririx.unity.SyririxNativePlugin" );
		plugin.Call( "Init", name );
	}

	void OnDestroy()
	{
		if( plugin != null )
			plugin.Call( "Destroy" );
	}

	public void SetCallback( Action<string, string[]> _callback )
	{
		// Adds the handler to the chain; because the field starts as an empty lambda, calling
		// callback works even if no handler was added.
		callback += _callback;
	}

	//webviewの表示切替
	public void SetVisible( bool isVisible )
	{
		plugin.Call( "SetVisible", isVisible );
	}

	//webviewの座標設定
	public void SetPosition( int x , int y )
	{
		plugin.Call( "SetPosition", x, y );
	}

	//webviewの遷移先を指定
	public void SetPage( string url )
	{
		plugin.Call( "SetPage", url );
	}
	
	//jsのメソッドを実行
	public void CallSyririx( string method, params string[] attrs)
	{
		// For example, CallSyririx("open", "a'b") sends
		// SyririxUnityPlugin.callFromUnity('open','a\'b');
		attrs = Array.ConvertAll<string, string>( attrs, i => "'" + EscapeJs( i ) + "'" );
		string _param = "SyririxUnityPlugin.callFromUnity('" + EscapeJs( method ) + "'," + string.Join( ",", attrs ) + ");";
		plugin.Call( "CallSyririx", _param );
	}

	static string EscapeJs( string value )
	{
		if( value == null )
			return value;
		// Backslashes are escaped first, so the backslashes added before quotes and line breaks
		// are not doubled.
		return value.Replace( "\\", "\\\\" ).Replace( "'", "\\'" ).Replace( "\r", "\\r" ).Replace( "\n", "\\n" );
	}
	
	//callRovyからコールバック
	public void _CallFromSyririx( string msg )
	{
		msg = msg.Replace( " ", string.Empty ); //スペース削除しとかないとJS側の戻り値がパースできない
		int startIndex = msg.IndexOf( '(' );
		
		string method = msg.Substring( 0, startIndex );
		// For example, "onLoad(1, ok)" becomes "onLoad(1,ok)", giving method "onLoad" and
		// arguments ["1","ok"]; a message with no '(' makes Substring throw.
		string strAttrs = msg.Substring( startIndex, msg.Length - startIndex ).Replace( "(", string.Empty ).Replace( ")", string.Empty );

		callback( method, strAttrs.Split( ',' ) );
	}
	
	//Androidアプリ側で保持しているbundle_ver_name取得して返す
	public string GetBundleVer()
	{
		return plugin.Call<string>( "GetBundleVer" );
	}
}
