using UnityEngine;
using Torravan;

//カットシーンにエディタ機能付けて再生を楽にするクラス
///<summary>
///カットシーン再生用のエディタ機能を持ったクラス
///</summary>
public class CutsceneEditor : MonoBehaviour {
	/// <summary>再生させるまでの待ち時間</summary>
	[SerializeField]
	private float m_playDelay;
	/// <summary>再生対象のカットシーンが親になるオブジェクト</summary>
	[SerializeField]
	private GameObject m_cutSceneRoot;
	/// <summary>複数カットシーンを一度に再生できるか</summary>
	[SerializeField]
	private bool m_autoPlayAllCutscenes;

}
