/*
 * Reference-counts requests to show a blocking communication overlay (a full-screen panel plus the
 * loading spinner). SetDisp(true) and SetDisp(false) calls are meant to be paired. A force-off can
 * suppress the overlay while remembering the pending count, and RestoreDispForceOff brings it back
 * when the last push is undone.
 */
using Torravan;

public class CommMarkPanel : SingletonMono<CommMarkPanel>
{
	/// <summary>
	/// Number of open show requests. The overlay is visible while this is above zero.
	/// </summary>
	private int		counter = 0;
	/// <summary>
	/// Show count saved during a push force-off and adjusted by SetDisp calls made while
	/// suppressed.
	/// </summary>
	private int		backupCounter = 0;
	/// <summary>
	/// Depth of nested SetDispForceOff(true) pushes.
	/// </summary>
	private int		dispOffCounter = 0;

	private UnityEngine.GameObject	fullScreen;
	private UIPanel	m_panel;


	//--------------------------------------------------------
	/// <summary>
	/// コンポーネントを付加して初期化.
	/// </summary>
	//--------------------------------------------------------
	public static CommMarkPanel Create( UnityEngine.GameObject go )
	{
		var	script = go.AddComponent<CommMarkPanel>();
		script.Init();
		return script;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init()
	{
		UnityEngine.GameObject	parent = UIManager.instance.resident;
		UnityEngine.GameObject	prefab = BundleResource.Load<UnityEngine.GameObject>("Common/Dialog/CommMarkPanel.prefab");
		UnityEngine.GameObject	go     = NGUITools.AddChild( parent, prefab );

		m_panel			= go.GetComponent<UIPanel>();
		fullScreen		= go.transform.FindChild( "FullScreen" ).gameObject;

		counter = 0;
	}

	/// <summary>
	/// 表示一時.
	/// </summary>
	public void SetDispForceOff(bool isPush = false)
	{
		LoadingAnimation.instance.Hide(LoadingAnimation.AnimationType.Spinner);
		SetActive(false);

		if(isPush == true)
		{
			dispOffCounter += 1;
			if(dispOffCounter == 1)
			{
				backupCounter = counter;
			}
		}
		else
		{
			backupCounter = 0;
		}
		counter = 0;
	}
	/// <summary>
	/// 表示戻し.
	/// </summary>
	public void RestoreDispForceOff()
	{
		if(dispOffCounter > 0)
		{
			dispOffCounter -= 1;
			if(dispOffCounter == 0 && backupCounter > 0)
			{
				SetDisp(true);
				counter = backupCounter;
				backupCounter = 0;
			}
		}
	}

	/// <summary>
	/// 表示設定.
	/// </summary>
	public void SetDisp( bool flag )
	{
		if(flag == true)
		{
			// While suppressed, requests only adjust the saved count, and nothing is shown.
			if(dispOffCounter > 0)
			{
				backupCounter++;
				return;
			}
			if(counter <= 0)
			{
				LoadingAnimation.instance.Show(LoadingAnimation.AnimationType.Spinner);
				SetActive(true);
				counter = 0;
			}
			counter++;
		}
		else
		{
			if(dispOffCounter > 0)
			{
				backupCounter--;
				return;
			}
			counter--;
			if(counter <= 0)
			{
				LoadingAnimation.instance.Hide(LoadingAnimation.AnimationType.Spinner);
				SetActive(false);
			}
		}
	}

	/// <summary>
	/// 表示中か.
	/// </summary>
	public bool IsDisp()
	{
		return LoadingAnimation.instance.IsShowing(LoadingAnimation.AnimationType.Spinner);
	}

	private void SetActive( bool isActive )
	{
		m_panel.enabled = isActive;

		fullScreen.SetActive( isActive );
	}
}
