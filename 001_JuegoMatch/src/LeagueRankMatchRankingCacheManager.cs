/*
 * Caches ranking responses by RankingType. A top or around response fills both a league list and a
 * division list, while a friend response fills only one list, taken from leagueRanking. SetRanking
 * ignores any type that is already cached, so new data for that type needs Clear first.
 * GetSelectedRanking picks one of the five lists from the type and category currently selected in
 * the PvpLeagueProxy singleton. UpdateFriendStatus writes one client's status into every list that
 * is cached.
 */
using System.Collections.Generic;
using FOX3api;
using Torravan;

public class LeagueRankMatchRankingCacheManager
{
	public PvpRanking LeagueTopRanking { get; private set; }
	public PvpRanking LeagueAroundRanking { get; private set; }
	public PvpRanking DivisionTopRanking { get; private set; }
	public PvpRanking DivisionAroundRanking { get; private set; }
	public PvpRanking FriendRanking { get; private set; }
	/// <summary>
	/// Read from the proxy on each access and not stored here.
	/// </summary>
	public RankingType SelectedRankingType { get { return SingletonMono<PvpLeagueProxy>.instance.GetCurrentSelectedRankingType(); } }
	public bool IsSelectedLeagueRanking { get { return PvpLeagueProxy.IsSelectedLeagueRanking(SingletonMono<PvpLeagueProxy>.instance.SelectedRankingCategoryIndex); } }

	/// <summary>
	/// ランキングのセット
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="dto">Dto.</param>
	public void SetRanking(RankingType type, PvpRankingOutDto dto)
	{
		DebugUtils.Assert(dto != null, "Error: dto is null", DebugUtils.Hockey.SEND_ALWAYS);
		
		// The first data cached for a type wins; later calls for that type change nothing until
		// Clear.
		if (IsCachedRanking(type))
		{
			return;
		}
		
		switch (type)
		{
		case RankingType.TOP_RANKING:
			LeagueTopRanking = dto.leagueRanking;
			DivisionTopRanking = dto.divisionRanking;
			break;
			
		case RankingType.AROUND_RANKING:
			LeagueAroundRanking = dto.leagueRanking;
			DivisionAroundRanking = dto.divisionRanking;
			break;
			
		case RankingType.FRIEND_RANKING:
			FriendRanking = dto.leagueRanking;
			break;
		}
	}
	
	/// <summary>
	/// キャッシュ済判定
	/// </summary>
	/// <returns><c>true</c>, if cached ranking was ised, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	public bool IsCachedRanking(RankingType type)
	{
		switch (type)
		{
		case RankingType.TOP_RANKING:
			// A type counts as cached if either half is non-null, so a response with only a
			// division list still blocks later responses for that type.
			return LeagueTopRanking != null || DivisionTopRanking != null;
			
		case RankingType.AROUND_RANKING:
			return LeagueAroundRanking != null || DivisionAroundRanking != null;
			
		case RankingType.FRIEND_RANKING:
			return FriendRanking != null;
		}
		
		// For an unknown type this asserts and returns false, and SetRanking's switch then stores
		// nothing.
		DebugUtils.Assert(false, "Unknown ranking type: type=" + type, DebugUtils.Hockey.SEND_ALWAYS);
		return false;
	}
	
	/// <summary>
	/// 現在選択中のランキングを取得
	/// </summary>
	public PvpRanking GetSelectedRanking()
	{
		switch (SelectedRankingType)
		{
		case RankingType.TOP_RANKING:
			// For example, with around ranking selected and the division category chosen, this
			// returns DivisionAroundRanking, which may be null if it was never cached.
			return IsSelectedLeagueRanking ? LeagueTopRanking : DivisionTopRanking;
			
		case RankingType.AROUND_RANKING:
			return IsSelectedLeagueRanking ? LeagueAroundRanking : DivisionAroundRanking;
			
		case RankingType.FRIEND_RANKING:
			return FriendRanking;
		}
		
		DebugUtils.Assert(false, "Unknown ranking type: type=" + SelectedRankingType, DebugUtils.Hockey.SEND_ALWAYS);
		return null;
	}

	/// <summary>
	/// フレンドステータスの更新
	/// </summary>
	/// <param name="clientId">クライアントID</param>
	/// <param name="status">ステータス</param>
	public void UpdateFriendStatus(string clientId,FriendStatus status)
	{
		UpdateFriendStatus(LeagueTopRanking, clientId, status);
		UpdateFriendStatus(DivisionTopRanking, clientId, status);
		UpdateFriendStatus(LeagueAroundRanking, clientId, status);
		UpdateFriendStatus(DivisionAroundRanking, clientId, status);
		UpdateFriendStatus(FriendRanking, clientId, status);
	}
	/// <summary>
	/// フレンドステータスの更新
	/// </summary>
	/// <param name="ranking">ランキングデータ</param>
	/// <param name="clientId">クライアントID</param>
	/// <param name="status">ステータス</param>
	private void UpdateFriendStatus(PvpRanking ranking, string clientId, FriendStatus status)
	{
		// Null lists are skipped, and the map is created on first use. An existing entry is
		// overwritten, so repeated updates for the same client leave one entry.
		if (ranking != null)
		{
			if(ranking.friendStatus == null)
			{
				ranking.friendStatus = new Dictionary<string, FriendStatus>();
			}
			if(ranking.friendStatus.ContainsKey(clientId))
			{
				ranking.friendStatus[clientId] = status;
			}
			else
			{
				ranking.friendStatus.Add(clientId, status);
			}
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public void Clear()
	{
		// Drops all five lists, so every type counts as uncached again.
		LeagueTopRanking = null;
		LeagueAroundRanking = null;
		DivisionTopRanking = null;
		DivisionAroundRanking = null;
		FriendRanking = null;
	}
}
