/*
 * Holds one sound playback request and converts it to and from JSON form. A request is an SE or
 * BGM, played 2D or 3D at a position, with an SE label, BGM label, SE event and overlay flag.
 * Serialize writes all seven fields under fixed keys through JsonFx's JsonWriter. Deserialize
 * reads the same keys from an already parsed dictionary, assigns each field it finds and leaves
 * missing ones at their current values.
 */
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// SE&BGM再生イベント
	/// </summary>
	public class SoundEvent
	{
		/// <summary>
		/// イベントタイプ
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// SE
			/// </summary>
			SE,

			/// <summary>
			/// BGM
			/// </summary>
			BGM,
		}

		/// <summary>
		/// 再生タイプ
		/// </summary>
		public enum Dimension
		{
			/// <summary>
			/// 2D
			/// </summary>
			Dimension2D,

			/// <summary>
			/// 3D
			/// </summary>
			Dimension3D,
		}

		/// <summary>
		/// イベントタイプ
		/// </summary>
		public Type type;

		/// <summary>
		/// 再生タイプ
		/// </summary>
		public Dimension dimension;

		/// <summary>
		/// SEラベル
		/// </summary>
		public SoundLabel.SELabel seLabel;

		/// <summary>
		/// BGMラベル
		/// </summary>
		public SoundLabel.BGMLabel bgmLabel;

		/// <summary>
		/// 再生位置
		/// </summary>
		public Vector3 position;

		/// <summary>
		/// 現在のBGMの上に重ねて再生する
		/// </summary>
		public bool isOverlay;

		/// <summary>
		/// SEイベント
		/// </summary>
		public SoundLabel.SEEvent seEvent = SoundLabel.SEEvent.None;

		/// <summary>
		/// JSON文字列に変換する
		/// </summary>
		/// <returns>JSON文字列</returns>
		public string Serialize()
		{
			// These key names must match the ones Deserialize looks up.
			var dict = new Dictionary<string, object>();
			dict.Add("type", type);
			dict.Add("dimension", dimension);
			dict.Add("seLabel", seLabel);
			dict.Add("bgmLabel", bgmLabel);
			dict.Add("position", position);
			dict.Add("seEvent", seEvent);
			dict.Add("isOverlay", isOverlay);
			return JsonWriter.Serialize(dict);
		}

		/// <summary>
		/// 辞書から値を復元する
		/// </summary>
		/// <param name="dict">復元元の辞書</param>
		public void Deserialize(Dictionary<string, object> dict)
		{
			var converter = new JsonConverterBase();

			string typeKey = "type";
			if (dict.ContainsKey(typeKey))
			{
				// Conversion errors for type, dimension and bgmLabel are not caught here and
				// propagate to the caller; only seLabel and seEvent catch them.
				type = converter.CastEnum<Type>(dict[typeKey]);
			}
			else
			{
				DebugUtils.LogWarning("Not found Key:" + typeKey, DebugUtils.Hockey.SEND_NEVER);
			}

			string dimensionKey = "dimension";
			if (dict.ContainsKey(dimensionKey))
			{
				dimension = converter.CastEnum<Dimension>(dict[dimensionKey]);
			}
			else
			{
				DebugUtils.LogWarning("Not found Key:" + dimensionKey, DebugUtils.Hockey.SEND_NEVER);
			}

			// SEラベルは無くてもよい
			string seLabelKey = "seLabel";
			// A missing seLabel key is silent. A failed conversion only logs and leaves seLabel
			// unchanged.
			if (dict.ContainsKey(seLabelKey))
			{
				try
				{
					seLabel = converter.CastEnum<SoundLabel.SELabel>(dict[seLabelKey]);
				}
				catch (Exception e)
				{
					DebugUtils.LogWarning("SE Label convert Error:" + e.ToString(), DebugUtils.Hockey.SEND_NEVER);
				}
			}

			string bgmLabelKey = "bgmLabel";
			if (dict.ContainsKey(bgmLabelKey))
			{
				bgmLabel = converter.CastEnum<SoundLabel.BGMLabel>(dict[bgmLabelKey]);
			}
			else
			{
				DebugUtils.LogWarning("Not found Key:" + bgmLabelKey, DebugUtils.Hockey.SEND_NEVER);
			}

			string positionKey = "position";
			if (dict.ContainsKey(positionKey))
			{
				// The position value must already be a nested dictionary; any other type makes
				// this cast throw.
				position = converter.CastVector3((Dictionary<string, object>)dict[positionKey]);
			}
			else
			{
				DebugUtils.LogWarning("Not found Key:" + positionKey, DebugUtils.Hockey.SEND_NEVER);
			}

			string seEventKey = "seEvent";
			if (dict.ContainsKey(seEventKey))
			{
				try
				{
					// On failure, a newly created event keeps its initial None.
					seEvent = converter.CastEnum<SoundLabel.SEEvent>(dict[seEventKey]);
				}
				catch (Exception e)
				{
					DebugUtils.LogWarning("SE Label convert Error:" + e.ToString(), DebugUtils.Hockey.SEND_NEVER);
				}
			}
			else
			{
				DebugUtils.LogWarning("Not found Key:" + seEventKey, DebugUtils.Hockey.SEND_NEVER);
			}

			// 重ね再生フラグは無くてもよい
			string isOverlayKey = "isOverlay";
			if (dict.ContainsKey(isOverlayKey))
			{
				// This is a direct unboxing, so the stored value must be a bool or the cast
				// throws.
				isOverlay = (bool)dict[isOverlayKey];
			}
		}
	}
}
