/*
 * Holds data for one scene: a match phase, whether the camera is reversed, and an ordered list of
 * cut scenes, each marked unique or not.
 */
using System.Collections.Generic;

namespace JuegoMatch
{
	public class ScenePlayData
	{
		public class CutScene
		{
			public bool isUnique;
			public string sceneName;

			public CutScene()
			{
				
			}

			public CutScene(bool isUnique, string sceneName)
			{
				this.isUnique = isUnique;
				this.sceneName = sceneName;
			}
		}

		public MatchDef.MatchPhase phase;
		public bool isReverseCamera;
		public List<CutScene> cutSceneList = new List<CutScene>();
		/// <summary>
		/// The three-argument constructor does not set this flag, so it keeps its default of true.
		/// </summary>
		public bool isUniquAutoCheck = true;

		public ScenePlayData()
		{
		
		}

		public ScenePlayData(MatchDef.MatchPhase phase, bool isReverseCamera, List<CutScene> cutSceneList)
		{
			this.phase = phase;
			this.isReverseCamera	= isReverseCamera;
			this.cutSceneList		= cutSceneList;
		}
	}
}
