/*
 * Builds a single-button dialog on DialogBase. InitParam.Create fills a centered button whose
 * label comes from localization unless a name is given. Create attaches the component and, when no
 * callback was passed, supplies one that closes the dialog, before running Init.
 */
using UnityEngine;


using Torravan;

public class DialogOk : DialogBase
{

  public class InitParam : DialogBase.InitParam
  {
    public static InitParam Create( Vector2 size, string title, string message, SimpleButtonBase.buttonCallBack callback = null, 
      string buttonName = null,
      string bodyName = "Normal", GameObject customPrefab = null )
    {
      InitParam ret = new InitParam();
      ret.buttonType = DialogBase.ButtonType.One;
      ret.size = size;
      ret.title = title;
      ret.message = message;
      
      // callback の設定
      if (callback == null) {
        ret.callback = null;
      }
      else {
        ret.callback = callback;
      }
      
      // buttonName の設定
      if(buttonName==null){
        ret.buttonCenter =  SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");  // "OK" を参照しに行くバージョン
      }else{
        ret.buttonCenter = buttonName;  // 受け取った名前を使用
      }

      ret.bodyName = bodyName;
      ret.customPrefab = customPrefab;

      return ret;
    }

  }

  
  public static DialogOk Create( GameObject go,InitParam initParam )
  {
    DialogOk ret;

    ret = go.AddComponent<DialogOk>();
    
    // 未設定の場合、自動で地局を閉じるデリゲートを登録
    if( initParam.callback == null ){
      initParam.callback = new SimpleButtonBase.buttonCallBack(ret.onClickButton);
      initParam.buttonCenter = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close");//"閉じる";
    }
    // Init runs after the fallback, so base initialization receives the final callback and label.
    ret.Init( initParam );
    return ret;
  }
  
  void onClickButton( object param ){
    Close();
  }

  
  void Init( DialogOk.InitParam initParam )
  {
    base.Init(initParam);
  }

  
  public override void Start(){
    
    base.Start();
  }

  
  public override void Update()
  {
    base.Update();
  }
  
}
