/*
 * Pooled object that renders the kadai unlock effect through its camera into a 512×512 render
 * texture for UI display. Create mounts the asset bundle on the first call only, spawns the prefab
 * from "MainPool" and binds a new render texture; Animate restarts the "Unlock" state and
 * OnFinishedEventTrigger runs the stored callback. Despawn releases the texture and returns the
 * object to the pool.
 */
using System;
using Torravan;
using UnityEngine;

public class KadaiItemUnlockAnimation : MonoBehaviour, ISpawnable
{
	private const int TextureSize = 512;
	private const int DepthBuffer = 0;
	private const string UnlockStateName = "Unlock";
	
	[SerializeField]
	private Animator m_Animator;
	
	[SerializeField]
	private Camera m_Camera;

	private System.Action m_CompleteCallback;

	[NonSerialized]
	public RenderTexture renderTexture;

	/// <summary>
	/// Static, so the bundle is mounted once per process, not once per instance.
	/// </summary>
	private static bool m_firstCreate = true;

	void ISpawnable.Despawn()
	{
		// The camera is detached from the texture before the texture is destroyed.
		m_Camera.targetTexture = null;
		WorkaroundStuff.DestroyRenderTexture(renderTexture);
		SpawnPoolUtility.SafeDespawn("MainPool", transform);
	}

	public static KadaiItemUnlockAnimation Create(Transform parent)
	{
		if (m_firstCreate) {
			BundleResource.MountAssetBundle("init/kadaiunlock.unity3d");
			m_firstCreate = false;
		}

		GameObject unlockPrefab = BundleResource.Load<GameObject> ("Init/KadaiUnlock/Prefab/UnLock.prefab");
		Transform animation = SpawnPoolUtility.Spawn("MainPool", unlockPrefab, parent);
		animation.localPosition = new Vector3(500, 500, 500);
		animation.localRotation = unlockPrefab.transform.localRotation;
		animation.localScale = unlockPrefab.transform.localScale;
		
		// Each spawn gets a new render texture, whether the instance is new or reused from the
		// pool.
		KadaiItemUnlockAnimation backAnimation = animation.GetComponent<KadaiItemUnlockAnimation>();
		backAnimation.Init();
		return backAnimation;
	}

	private void Init()
	{
		renderTexture = CreateRenderTexture();
		m_Camera.targetTexture = renderTexture;
	}

	public bool NeedReCreateRenderTexture()
	{
		// True when no texture exists or its GPU contents have been lost, per
		// RenderTexture.IsCreated.
		return renderTexture == null || renderTexture.IsCreated() == false;
	}

	public void ReCreateRenderTexture()
	{
		renderTexture = CreateRenderTexture();
		m_Camera.targetTexture = renderTexture;
	}

	private RenderTexture CreateRenderTexture()
	{
		// Square texture with no depth buffer.
		var renderTexture = new RenderTexture(TextureSize, TextureSize, DepthBuffer, RenderTextureFormat.ARGB32);
		renderTexture.name = "UnlockRenderTexture";
		renderTexture.antiAliasing = 1;
		renderTexture.generateMips = false;
		renderTexture.wrapMode = TextureWrapMode.Clamp;
		renderTexture.filterMode = FilterMode.Bilinear;
		renderTexture.anisoLevel = 0;
		renderTexture.Create();
		return renderTexture;
	}

	private void Reset()
	{
		// Unity editor hook that fills the serialized references; it requires a child named
		// "LockCamera".
		var trans = transform;
		m_Animator = trans.GetComponent<Animator>();
		m_Camera = trans.FindChild("LockCamera").GetComponent<Camera>();
	}

	public void Animate(System.Action callback)
	{
		m_CompleteCallback = callback;
		// Plays from normalized time 0 on layer 0, so a repeated call restarts the animation.
		m_Animator.Play(UnlockStateName, 0, 0.0f);

	}

	private void OnFinishedEventTrigger()
	{
		// The callback is kept after it runs, so each later trigger runs it again.
		if (m_CompleteCallback != null) {
			m_CompleteCallback();
		}
	}
}
