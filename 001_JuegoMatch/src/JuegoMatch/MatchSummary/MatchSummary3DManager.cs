/*
 * Owns the 3D summary scene. Create instantiates the summary prefab under a parent and moves the
 * TurnSummary object under it. PreLoad must then run once to wire the camera manager, the field
 * and its Effects node, the action-line controller, a pooled mirror field and a light, and it
 * leaves the scene hidden. Show, Zoom, MoveCamera and DrawActionLine forward to the camera manager
 * and the action-line controller. IsMoving and IsFinished combine their state with TurnSummary so
 * that callers can poll for the end of a turn. OnDestroy returns the mirror field to the pool.
 */
using UnityEngine;
using Torravan;
using System;
using FOX3api;

namespace JuegoMatch.MatchSummary
{

/// <summary>
/// 3Dマッチサマリー（シーン）管理
/// </summary>
public class MatchSummary3DManager : MonoBehaviour
{
	private MatchSummaryCameraManager m_CameraManager;
	private SummaryActionLineController m_ActionLineController;
	private Vector3 m_LastBallPosition;
    private Transform m_Field;
    private Transform m_Effects;
	private Transform m_fieldMirrorTransform;

    public Camera Camera { get; private set; }

	// Prefabからインスタンス化する.
	public static MatchSummary3DManager Create(GameObject parent)
	{
		GameObject prefab = BundleResource.Load<GameObject>("Init/MatchBundles/MatchSummary/Prefabs/MatchSummary.prefab");
        GameObject go = GameObjectHelper.Instantiate<GameObject>(prefab);
        go.transform.SetParent(parent.transform);
		MatchSummary3DManager instance = go.GetComponent<MatchSummary3DManager>();
		instance.Init();
		return instance;
	}

	/// <summary>
	/// Reparents the TurnSummary singleton so that it shows and hides along with this scene's
	/// hierarchy.
	/// </summary>
	private void Init()
	{
		Transform tr = transform;
		 // BallManager
		SingletonMono<TurnSummary>.instance.ChangeParent(tr);
	}

	/// <summary>
	/// Must run after Create and before Show, Zoom or any forwarding method, because every field
	/// those methods use is assigned here.
	/// </summary>
	public void PreLoad()
	{
        Transform tr = transform;

        // カメラ関連
        Transform camera = tr.FindChild("Camera");
        this.Camera = camera.GetComponent<Camera>();
        // カメラマネージャー
        this.m_CameraManager = MatchSummaryCameraManager.Create(camera.gameObject);
        this.m_CameraManager.SetCameraType(MatchSummarySceneTypes.Wide);

		// 表示ブロック
        this.m_Field = tr.FindChild("Field");
        this.m_Effects = m_Field.FindChild("Effects");

		// アクションラインコントローラー
        this.m_ActionLineController = SummaryActionLineController.Create(tr.FindChild("ActionLineController").gameObject);

		var mirrorFieldPrefab = BundleResource.Load<GameObject>("Init/MatchBundles/MatchSummary/Prefabs/Field/MatchSummary_field_mirror.prefab");
		// Spawned with no parent, so it is not destroyed with this object, and OnDestroy despawns
		// it instead. It is placed at the field's world position.
		this.m_fieldMirrorTransform = SpawnPoolUtility.Spawn("MainPool", mirrorFieldPrefab, null);
		m_fieldMirrorTransform.position = m_Field.position;

		// ピッチのMeshRendererを取得
		var fieldRenderer = m_fieldMirrorTransform.FindChild("MatchSummary_pitch").GetComponent<MeshRenderer>();

		var pitchMirrorShader = BundleResource.Load<Shader>("Init/MatchBundles/MatchSummary/Shaders/MirrorPitchLight.shader");
		// Assigning a shader resets the material's render queue to the shader's default, so the
		// queue is saved first and restored afterwards.
		var org_queue = fieldRenderer.material.renderQueue;
		fieldRenderer.material.shader = pitchMirrorShader;
		fieldRenderer.material.renderQueue = org_queue;


		// サマリー用の影を落とす手段
		var fieldLightPrefab = BundleResource.Load<GameObject>("Init/MatchBundles/MatchSummary/Prefabs/Field/MatchSummary_Light.prefab");
		GameObject matchSummaryLight = (GameObject)Instantiate(fieldLightPrefab);
        matchSummaryLight.transform.SetParent(this.m_Field);
		matchSummaryLight.transform.localPosition = Vector3.zero;


		// 非表示にしておく.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// クリア.
	/// </summary>
	public void Clear()
	{
		// Removes every effect spawned under Effects, such as the ball position effect, together
		// with all action lines.
		GameObjectHelper.DestroyAllChildren(m_Effects);
		CleanAllLines();
	}

	/// <summary>
	/// 表示.
	/// </summary>
	public void Show()
	{
        // Returns to the wide camera every time, which undoes any earlier Zoom.
        m_CameraManager.SetCameraType(MatchSummarySceneTypes.Wide);

		gameObject.SetActive(true);
	}

	public void Zoom()
	{
        m_CameraManager.SetCameraType(MatchSummarySceneTypes.Normal);
		m_CameraManager.SetBall(SingletonMono<TurnSummary>.instance.ballTransform);
	}

	/// <summary>
	/// 非表示.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetActiveOnSubstitution(bool value)
	{
		this.m_Field.gameObject.SetActive(value);
	}

    /// <summary>
    /// The action lines follow isPause every time, but the camera follows it only when withCamera
    /// is true.
    /// </summary>
    public void SetPause(bool isPause, bool withCamera)
    {
		if (withCamera)
		{
	        this.m_CameraManager.SetPause(isPause);
		}
        this.m_ActionLineController.SetPause(isPause);
    }

	/// <summary>
	/// Highlights the player who holds the ball at the start of the current scene by swapping in
	/// the ball position material. It plays the effect on the ball, then restores the saved
	/// material before calling callback, which may be null.
	/// </summary>
	public void ShowBallPositionEffect(Action callback)
	{
		var mat = SingletonMono<MatchSummaryPlayerMaterial>.instance.GetBallPositionMaterial();

		var ballHolder = SingletonMono<TurnSummary>.instance.GetCurrentSceneStartingBallHolder();
		var originalMaterial = SingletonMono<SummaryPlayerManager>.instance.GetMaterial(ballHolder.teamSide, ballHolder.InventoryId);

		SingletonMono<SummaryPlayerManager>.instance.SetMaterial(ballHolder.teamSide, ballHolder.InventoryId, mat);

		var effect = SceneBeginBallPositionEffect.Create(this.m_Effects.gameObject);
		effect.PlayAnimation(SingletonMono<TurnSummary>.instance.ballTransform, ()=>
		{
			SingletonMono<SummaryPlayerManager>.instance.SetMaterial(ballHolder.teamSide, ballHolder.InventoryId, originalMaterial);
			if (callback != null)
			{
				callback();
			}
		});
	}

    /// <summary>
    /// 全アクションラインをクリア.
    /// </summary>
    public void CleanAllLines()
    {
        this.m_ActionLineController.ClearAllLines();
    }

	/// <summary>
	/// カメラ移動
	/// </summary>
	/// <param name="ball"></param>
	/// <param name="to"></param>
	/// <param name="callback"></param>
    public void MoveCamera(Transform ball, Vector3 to, Action callback)
    {
        this.m_CameraManager.LookAt(ball, to, callback);
    }

	/// <summary>
	/// アクションラインを表示.
	/// </summary>
    /// <param name="side">チーム</param>
    /// <param name="action">アクションタイプ</param>
    /// <param name="from">開始座標</param>
    /// <param name="to">終了座標</param>
    /// <param name="callback">完了時コールバック</param>
    public void DrawActionLine(MatchDef.TeamSide side, PlayerActionType action, Vector3 from, Vector3 to, Action callback)
    {
		this.m_ActionLineController.DrawActionLine(side, action, from, to, callback);
    }

	public void ZoomForJuegoScene(Vector3 position, Action callback)
	{
		// Zooms on a point 2.5 units above position. For example, a position of (3, 0, 5) targets
		// (3, 2.5, 5).
		this.m_CameraManager.Zoom(position + new Vector3(0, 2.5f, 0), callback);
	}

	/// <summary>
	/// 動作中かどうか.
	/// </summary>
	/// <returns></returns>
	public bool IsMoving()
	{
		// True while the action lines, the camera or TurnSummary is still moving.
		return 
			m_ActionLineController.IsMoving() ||
			m_CameraManager.IsMoving() ||
			SingletonMono<TurnSummary>.instance.IsMove();
	}

	public bool IsFinished()
	{
		// True only once TurnSummary has stopped moving and reports the turn finished. The camera
		// and the lines are not checked.
		return 
			false == SingletonMono<TurnSummary>.instance.IsMove() &&
			SingletonMono<TurnSummary>.instance.IsFinishTurn();
	}

	void OnDestroy()
	{
		// The mirror field is not a child of this object, so it has to go back to MainPool here.
		SpawnPoolUtility.SafeDespawn("MainPool", this.m_fieldMirrorTransform);
	}
}

}
