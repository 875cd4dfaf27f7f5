/*
 * Rebuilds the bench row in the match footer from a list of inventory ids. It creates one
 * PlayerItem for each id that resolves to a local player and places each item by its list index.
 */
using FOX3api;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// 交代要員の表示
	/// </summary>
	public class MatchSubstitutionMembers : MonoBehaviour
	{
		[SerializeField]
		UIGrid m_Grid;
		
		public static MatchSubstitutionMembers Create( GameObject go )
		{
			MatchSubstitutionMembers component = go.GetComponent<MatchSubstitutionMembers>();
			component.Init();
			return component;
		}
		
		private void Init()
		{
		}

		private void Reset()
		{
			Transform self = transform;
			m_Grid	= self.GetComponent<UIGrid>();
		}

		/// <summary>
		/// 交代要員を設定
		/// </summary>
		/// <param name="inventoryIds">所持ID</param>
		public void SetMembers( List<int> inventoryIds )
		{
			// All existing children are removed first, so each call replaces the row; a null or
			// empty list leaves the row empty.
			GameObjectHelper.DestroyAllChildren( transform );

			if( inventoryIds != null )
			{
				int count = inventoryIds.Count;
				for( int i = 0; i < count; i++ )
				{
					AddPlayer( inventoryIds[i], i );
				}
			}

		}

		/// <summary>
		/// プレイヤーを追加
		/// </summary>
		/// <param name="inventoryId">所持ID</param>
		/// <param name="index">番号</param>
		private void AddPlayer( int inventoryId, int index )
		{
			Player player = PlayerProxy.instance.GetLocalPlayer( inventoryId );
			// An id with no local player is skipped, but its index is still used, which leaves a
			// gap. For example, with index 1 missing out of indexes 0, 1 and 2, the items sit at x
			// 0 and at 2 times cellWidth.
			if( player != null )
			{
				PlayerItem item = PlayerItem.Create( gameObject, player, null );
				item.transform.SetParent( transform );

				item.SetTapMode(PlayerListWindow.TapMode.NONE );
				item.IconSetup = new PlayerItemSpecialIconSetup { isMatchIn = true };
				// The position is set directly from the index and the grid's cell width rather
				// than by the grid's own layout.
				item.transform.localPosition = new Vector3( m_Grid.cellWidth * index, 0, 0 );
			}
		}
	}
}
