/*
 * Builds a two-button confirmation dialog on DialogBase and forwards Init, Start and Update to the
 * base unchanged. InitParam.Create puts buttonName on the right button and buttonName2 on the
 * left, each defaulting to the localized Yes and No texts when null. It stores callback and
 * callback2 for DialogBase to attach.
 */
using UnityEngine;
using Torravan;

public class DialogYesNo : DialogBase
{

  public class InitParam : DialogBase.InitParam
  {
    public static InitParam Create(Vector2 size, string title, string message, SimpleButtonBase.buttonCallBack callback,
      SimpleButtonBase.buttonCallBack callback2 = null, string buttonName = null, string buttonName2 = null, 
      string bodyName = "Normal", GameObject customPrefab = null)
    {
      InitParam ret = new InitParam();
      ret.buttonType = DialogBase.ButtonType.Two;
      ret.size = size;
      ret.title = title;
      ret.message = message;
      if (buttonName == null)
      {
        ret.buttonRight = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes");//"はい";
      }
      else
      {
        ret.buttonRight = buttonName;
      }
      if (buttonName2 == null)
      {
        ret.buttonLeft = SingletonMono<LocalizationProxy>.instance.GetKey("Common.No");//"いいえ";
      }
      else
      {
        ret.buttonLeft = buttonName2;
      }
      ret.callback = callback;
      ret.callback2 = callback2;
      ret.bodyName = bodyName;
      ret.customPrefab = customPrefab;

      return ret;
    }
  }
  /// <summary>
  /// Attaches the component to go and initializes it at once. Unlike DialogOk, no default callback
  /// is supplied, so a null callback stays null.
  /// </summary>
  public static DialogYesNo Create(GameObject go, DialogYesNo.InitParam initParam)
  {
    DialogYesNo ret = go.AddComponent<DialogYesNo>();
    ret.Init(initParam);
    return ret;
  }

  void Init(DialogYesNo.InitParam initParam)
  {
    base.Init(initParam);
  }

  public override void Start()
  {
    base.Start();
  }

  public override void Update()
  {
    base.Update();
  }
}
