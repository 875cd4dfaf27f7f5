/*
 * Data types for camera events. AnimationEventClone copies the string parameter and time out of
 * Unity AnimationEvents, and CameraEvent is an empty component with an OnEvent receiver.
 * CameraEventJson describes one camera setup and converts it to and from JSON with JsonFx.
 * Serialize writes every field under its own name. Deserialize reads the same keys back, casting
 * enums and floats through JsonConverterBase and warning on some missing keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using Pathfinding.Serialization.JsonFx;

namespace JuegoMatch
{
	 // アニメーションのサンプリング時に取得したイベントのクローン
	public class AnimationEventClone
	{
		public AnimationEventClone( AnimationEvent animationEvent )
		{
			stringParameter	= animationEvent.stringParameter;
			time			= animationEvent.time;
		}
		
		public string stringParameter{ get; set;}
		public float time{get; set;}
		
		/// <summary>
		/// Builds an array of the same length in the same order; an empty input gives an empty
		/// array.
		/// </summary>
		public static AnimationEventClone[] CopyTo( AnimationEvent[] animationEvent )
		{
			AnimationEventClone[] dest = new AnimationEventClone[ animationEvent.Length ];
			for( int i = 0 ; i < animationEvent.Length ; i++ ) {
				dest[i] = new AnimationEventClone( animationEvent[i] );
			}
			return dest;
		}
	}
	
	public class CameraEvent : MonoBehaviour
	{
		void Start()
		{
		}

		void Update()
		{
		}
		
		void OnEvent( AnimationEvent ae )
		{
		}
	}


	// json保存用
	public class CameraEventJson {
		// カメラの種類
		public enum Type {
			Default = 0,		// デフォルト
			Anime,				// アニメーションカメラ
			Fixed,				// 固定カメラ
			Rail,				// レールカメラ
			Practice,			// 練習カメラ
			BallFixed,			// ボール固定用カメラ
			PlayerFixed,		// プレイヤー固定用カメラ
		};

		// 固定カメラの見つめ方
		public enum WatchType {
			None = 0,		// なし
			Ball,			// ボール
			Player,			// プレイヤー
			Point,			// 座標
		};

		/// <summary>
		/// A new instance is a Fixed camera with juegoPlayerId -1 until Deserialize overwrites it.
		/// </summary>
		public Type		type = Type.Fixed;
		public string	cameraName;
		public MatchDef.MatchPhase	phase;
		public int		juegoPlayerId = -1;
		public WatchType watchType;
		public string	pointName;
		public float	angleX;
		public float	angleY;
		public float	radius;
		public bool		isDOF;

		// Json化
		public string Serialize()
		{
			Dictionary< string, object > dict = new Dictionary< string, object >();
			// These keys must match the ones Deserialize looks up.
			dict.Add( "type" , type );
			dict.Add( "cameraName" , cameraName );
			dict.Add( "phase" , phase );
			dict.Add( "juegoPlayerId" , juegoPlayerId );
			dict.Add( "watchType" , watchType );
			dict.Add( "pointName" , pointName );
			dict.Add( "angleX" , angleX );
			dict.Add( "angleY" , angleY );
			dict.Add( "radius" , radius );
			dict.Add( "isDOF" , isDOF );
			
			return JsonWriter.Serialize( dict );
		}

		// 辞書から値を取り出して返す. キーがなかったらデフォルト値を返す.
		T Parse<T>( string key , Dictionary< string, object > dict ) {
			T value = default(T);
			if( dict.ContainsKey( key ) ) {
				// The value is unboxed with a plain cast, so the stored object must already be
				// exactly type T; unlike the JsonConverterBase fields, no conversion happens.
				value = (T)dict[ key ];
			}
			return value;
		}
		
		public void Deserialize( string jsonStr )
		{
			var castBase = new JsonConverterBase();
			
			// If the JSON is not an object, the as cast yields null.
			var dict = JsonReader.Deserialize( jsonStr ) as Dictionary<string, object>;
			// typeのパース.
			string typeKey = "type";
			if( dict.ContainsKey( typeKey ) )
			{
				type = castBase.CastEnum<Type>( dict[typeKey] );
			}
			else {
				// A missing type keeps the field's current value, with only a warning.
				DebugUtils.LogWarning( "Not found Key:" + typeKey , DebugUtils.Hockey.SEND_NEVER );
			}

			// カメラ名parse.
			string cameraNameKey = "cameraName";
			// A missing cameraName becomes null, with no warning.
			cameraName = Parse<string>( cameraNameKey , dict );

			// フェーズparse.
			string phaseKey = "phase";
			// A missing phase silently keeps the current value.
			if( dict.ContainsKey( phaseKey ) )
			{
				phase = castBase.CastEnum<MatchDef.MatchPhase>( dict[phaseKey] );
			}

			// パーソンparse.
			string personIdKey = "juegoPlayerId";
			// A missing juegoPlayerId becomes 0, not the -1 field default.
			juegoPlayerId = Parse<int>( personIdKey , dict );			

			string watchTypeKey = "watchType";
			if( dict.ContainsKey( watchTypeKey ) )
			{
				watchType = castBase.CastEnum<WatchType>( dict[watchTypeKey] );
			}
			else {
				DebugUtils.LogWarning( "Not found Key:" + watchTypeKey , DebugUtils.Hockey.SEND_NEVER );
			}
			
			string pointNameKey = "pointName";
			pointName = Parse<string>( pointNameKey , dict );

			string angleXKey = "angleX";
			if( dict.ContainsKey( angleXKey ) )
			{
				angleX = castBase.CastFloat( dict[angleXKey] );
			}
			else {
				DebugUtils.LogWarning( "Not found Key:" + angleXKey , DebugUtils.Hockey.SEND_NEVER );
			}

			string angleYKey = "angleY";
			if( dict.ContainsKey( angleYKey ) )
			{
				angleY = castBase.CastFloat( dict[angleYKey] );
			}
			else {
				DebugUtils.LogWarning( "Not found Key:" + angleYKey , DebugUtils.Hockey.SEND_NEVER );
			}

			string radiusKey = "radius";
			if( dict.ContainsKey( radiusKey ) )
			{
				radius = castBase.CastFloat( dict[radiusKey] );
			}
			else {
				DebugUtils.LogWarning( "Not found Key:" + radiusKey , DebugUtils.Hockey.SEND_NEVER );
			}

			string isDofKey = "isDOF";
			// A missing isDOF becomes false.
			isDOF = Parse<bool>( isDofKey , dict );
		}
	}
}
