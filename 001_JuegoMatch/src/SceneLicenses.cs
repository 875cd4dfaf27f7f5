/*
 * Shows the startup licenses screen for up to two seconds. InitScene starts the timer, shows the
 * background and requests the in-app purchase catalog. UpdateScene marks the scene finished on a
 * mouse release or a null timer, then picks the next scene from MenuFlow.
 */
using UnityEngine;
using Torravan ;
using Menu ;

public class SceneLicenses : SceneTop<SceneLicenses>
{
	//-------------//
	//   列挙子    //
	//-------------//
	private enum Step
	{
		Init,
		Wait,
		End
	}

	//-------------//
	// メンバ変数  //
	//-------------//
	private Step	step;
	private Timer	timer ;
	
	//------------------------//
	// コンストラクタ/デストラクタ //
	//------------------------//
	public SceneLicenses(){
	}
	
	//--------------//
	// 毎フレーム処理 //
	//--------------//
	public override void Start() {
		base.Start ();
	}

	public override void Update() {
		base.Update ();
	}

	protected override void InitScene(){
		timer = Timer.Create( this.gameObject , 2.0f , true );
		MenuBG.instance.ShowBackground( "Texture/BG_StartUp.png" , true );
        ShopProxy.instance.GetNimbleMTXCatalog( true );       //app内課金カタログの取得
	}

	protected override bool UpdateScene(){
		if( Input.GetMouseButtonUp(0) )
		{
			isFinish = true ;
		}
		else if( timer == null )
		{
			isFinish = true ;
		}

		if( isFinish )
		{
			nextSceneName = MenuFlow.GetNextScene( SceneManager.SceneName.Licenses ) ;
		}

		// A tap can set isFinish early, but the scene still waits each frame until Boot reports it
		// is initialized.
		return isFinish && Boot.instance.IsInit();
	}

	protected override void FinishScene(){
		SceneManager.instance.ChangeScene( nextSceneName , true ) ;
	}
}
