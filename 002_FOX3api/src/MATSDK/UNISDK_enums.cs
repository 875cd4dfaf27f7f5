using System;
using Torravan.PhotoshopConverter;

/// <summary>
/// GooglePlay is 0 and AmazonAppstore 1.
/// </summary>
public enum UniRateMarketType {
	GooglePlay,
	AmazonAppstore
}

namespace MATSDK {
	/// <summary>
	/// BOTTOM_CENTER is 0, so it is the default when none is set.
	/// </summary>
	public enum MATBannerPosition {
		BOTTOM_CENTER,
		TOP_CENTER
	}

	/// <summary>
	/// UNKNOWN is 0, the default when gender is not set.
	/// </summary>
	public enum MATAdGender {
		UNKNOWN,
		MALE,
		FEMALE
	}
}  // namespace MATSDK

#if false
namespace Torravan.PhotoshopConverter {
	/// <summary>Photoshop 定数</summary>
	public struct PSConstants {
		/// <summary>
		/// Structs here only group constants; they hold no instance data.
		/// </summary>
		public struct Core {
			public const String PhotoshopConverter = "PhotoshopConverter";
		}

		/// <summary>
		/// Key names read from the layer export JSON; changing a string changes which field is
		/// read.
		/// </summary>
		public struct Json {
			public const String Blend = "blend";
			public const String Depth = "depth";
			public const String Height = "height";
			public const String Kind = "kind";
			public const String Name = "name";
			public const String Prefix = "prefix";
			public const String Text = "text";
			// ConfigWidgetText
			public const String TextAlign = "text_align";
			// ConfigWidgetText
			public const String TextColor = "text_color";
			// ConfigWidgetText
			public const String TextSize = "text_size";
			public const String Type = "type";
			public const String TypeName = "typename";
			public const String Width = "width";
			public const String X = "x";
			public const String Y = "y";

			// Unityゲーム独自記載記法
			public const String LayerGroup = "layerGroup";
		}
	}

	/// <summary>
	/// Layer kinds found in the export data.
	/// </summary>
	public enum PSLayerKinds {
		// スマートオブジェクト
		SMARTOBJECT,

		// テキスト
		TEXT
	}

	/// <summary>
	/// LayerSet is a folder, ArtLayer a single layer.
	/// </summary>
	public enum PSLayerTypes {
		// フォルダ
		LayerSet,

		// レイヤー
		ArtLayer
	}

	public enum PSTextAlignTypes {
		// 左
		LEFT,

		// 中央
		CENTER,

		// 右
		RIGHT
	}

	/// <summary>
	/// NORMAL is 0, the default blend.
	/// </summary>
	public enum PSBlendModes {
		// 通常
		NORMAL,

		// 加算
		ADD,

		// 乗算
		MULTIPLY
	}
}  // namespace Torravan.PhotoshopConverter
#endif
