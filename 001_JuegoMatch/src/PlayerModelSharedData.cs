/*
 * Converts the master database's player bind pose matrices into a Matrix4x4 array once, at
 * construction, and returns that same array to every caller.
 */
using UnityEngine;

public class PlayerModelSharedData
{
	Matrix4x4[] m_bindPoses;
	
	public PlayerModelSharedData()
	{
		MasterDatabase database = MasterData.GetDatabase();
		
		UnityMatrix4x4[] unityMatrices = database.PlayerModelBindPoseMatrices;
		
		int numBindPoseMatrices = unityMatrices.Length;
		m_bindPoses = new UnityEngine.Matrix4x4[numBindPoseMatrices];
		
		for(int index = 0; index < numBindPoseMatrices; ++ index)
		{
			m_bindPoses[index] = (Matrix4x4)unityMatrices[index];
		}
	}
	
	public Matrix4x4[] GetBindPoses() { return m_bindPoses; }
}
