/*
 * Records, for each exhibition story id, which stage ids have been registered, keeping both story
 * ids and stage ids free of duplicates. The list must be assigned from outside first: while it is
 * null, registering does nothing and every search returns -1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameHome
{
	public class ExhibitionIdHistories
	{
		public ExhibitionIdHistories()
		{
			
		}

		public List<ExhibitionIdHistory> list {get; set;}
		public int preSelectSeriseId {get; set;}

		public void RegistStageId(int storyId, int stageId)
		{
			// The story entry is added first if needed and then looked up, so a new story gets its
			// first stage id in the same call.
			RegistStoryId(storyId);
			var seriesIndex = SearchStoryId(storyId);
			if (seriesIndex >= 0)
			{
				var index = SearchStageId(stageId, list[seriesIndex]);
				if (index < 0)
				{
					// stageIdList is created only when a story receives its first stage id.
					if (list[seriesIndex].stageIdList==null)
						list[seriesIndex].stageIdList = new List<int>();

					list[seriesIndex].stageIdList.Add(stageId);
				}
			}
		}

		public bool RegistStoryId(int id)
		{
			if (list == null)
				return false;

			var index = SearchStoryId(id);
			if (index >= 0)
			{
				// すでに登録されているので無視します
				return false;
			}
			var history = new ExhibitionIdHistory();
			history.storyId = id;
			list.Add(history);
			return true;
		}

		public int SearchStageId(int id, ExhibitionIdHistory history)
		{
			if (history == null)
				return -1;

			if (history.stageIdList == null)
				return -1;

			for(int i=0,max=history.stageIdList.Count;i<max;++i)
			{
				if (history.stageIdList[i]==id)
					return i;
			}
			return -1;
		}

		public int SearchStoryId(int id)
		{
			if (list == null)
				return -1;

			for(int i=0,max=list.Count;i<max;++i)
			{
				if (list[i].storyId==id)
					return i;
			}
			return -1;
		}
	}

	public class ExhibitionIdHistory
	{
		public ExhibitionIdHistory()
		{
		}
		public int storyId {get; set;}
		public List<int> stageIdList {get; set;}
	}
}
