using UnityEngine;
using ProtoBuf;

/// <summary>
/// Serialized by numeric value, so add members only before the count entry and never reorder.
/// </summary>
[ProtoContract]
public enum PlayerAnimationCategory
{
	IDLE,					// アイドル
	LOCOMOTION,				// 歩行、走行
	SHOOT,					// シュート
	HEADER,					// ヘディング
	PASS,					// パス
	DRIBBLE,				// ドリブル
	TRAP,					// トラップ
	PICK,					// ピックアップ（フィールディング時の取得）
	THROW,					// スロー（フィールディング時のパス）
	SLIDING_TACKLE,			//スライディング
	JUMP_AVOID,				//ジャンプ回避
	KEEPER_PUNCH,			// キーパー用パンチング
	KEEPER_SAVE,			//キーパー用ブラインドセーブ
	KEEPER_THROW,			//キーパー用投げ
	KEEPER_DROP_KICK,		//キーパー用インサイドキック
	OTHER,					// その他
	/// <summary>
	/// Count of categories; must stay last.
	/// </summary>
	NUM_PLAYER_ANIMATION_CATEGORIES,
}
