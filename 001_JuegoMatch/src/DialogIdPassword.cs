/*
 * Shows a modal ID/password entry dialog built on DialogBase and keeps its OK button disabled
 * until both fields hold usable text. InitParam.Create fills a two-button parameter set that loads
 * the IdPasswordDialog prefab. Create adds the component and runs Init, which looks up the input
 * widgets, seeds them, wires change handlers for the editable fields and turns the collision mask
 * on. Each change event strips disallowed characters, writes the cleaned text back and decides
 * again whether OK is enabled. ExtendClose turns the mask off, pairing with Init.
 */
using UnityEngine;
using Torravan;

public class DialogIdPassword : DialogBase
{
    /// <summary>
    /// Minimum password length in characters, checked after character stripping: a 7-character
    /// password leaves OK disabled, while 8 enables it.
    /// </summary>
    const int MIN_PASSWORD_LENGTH = 8;

    // input部品
    UIInput inputPass;
    UILabel labelPass;
    UIInput inputID;
    UILabel labelID;

    //buttons
    SimpleSpriteButton btnOk;
    SimpleButtonBase.buttonCallBack infoCallback;
  
    public class InitParam : DialogBase.InitParam
    {
        /// <summary>
        /// Both flags default to true, so fields are editable unless the caller clears them. Create
        /// sets neither these flags nor id and password, which stay null until set on the returned
        /// object.
        /// </summary>
        public bool id_editable = true;
        public bool password_editable = true;

        public string id;
        public string password;
        public bool showInfoButton;
        public SimpleButtonBase.buttonCallBack infoCallback;

        /// <summary>
        /// Always builds a two-button layout. buttonName labels the right button and buttonName2
        /// the left, each falling back to a fixed default when null. customPrefab is always the
        /// IdPasswordDialog prefab, and bodyName is stored alongside it.
        /// </summary>
        public static InitParam Create(Vector2 size, string title, string message, SimpleButtonBase.buttonCallBack callback,
      SimpleButtonBase.buttonCallBack callback2 = null, string buttonName = null, string buttonName2 = null, string bodyName = "Normal",
      bool showInfoButton = false, SimpleButtonBase.buttonCallBack infoCallback = null)
        {
            InitParam ret = new InitParam();
            ret.buttonType = DialogBase.ButtonType.Two;
            ret.size = size;
            ret.title = title;
            ret.message = message;
            if (buttonName == null)
            {
                ret.buttonRight = "はい";
            }
            else
            {
                ret.buttonRight = buttonName;
            }
            if (buttonName2 == null)
            {
                ret.buttonLeft = "いいえ";
            }
            else
            {
                ret.buttonLeft = buttonName2;
            }
            ret.callback = callback;
            ret.callback2 = callback2;
            ret.bodyName = bodyName;
            ret.customPrefab = BundleResource.Load<GameObject>("Common/Dialog/IdPasswordDialog.prefab");
            ret.showInfoButton = showInfoButton;
            ret.infoCallback = infoCallback;
            return ret;
        }
    }

    //################################################################
    //
    //   データ取得アクセサ
    //
    public string GetID()
    {
        // Reads the label text fresh from the hierarchy on every call instead of using the cached
        // labelID, and returns the raw text before any prefix handling.
        GameObject label = dialog.transform.FindChild("Dialog/id/Label").gameObject;
        return label.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Both prefix helpers split whatever the label currently shows, which can include text that
    /// OnChangeID has not cleaned yet.
    /// </summary>
    public string GetIDWithoutPrefix()
    {
        string id = GetID();
        return GameWork.RemoveUserIdPrefix(id);
    }

    public string GetIDPrefix()
    {
        string id = GetID();
        return GameWork.GetUserIdPrefix(id);
    }

    public string GetPassword()
    {
        GameObject label = dialog.transform.FindChild("Dialog/pass/Label").gameObject;
        return label.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Adds the component to go and initializes it at once, so the returned instance can be read
    /// from as soon as this returns.
    /// </summary>
    public static DialogIdPassword Create(GameObject go, InitParam initParam)
    {
        DialogIdPassword ret = go.AddComponent<DialogIdPassword>();
        ret.Init(initParam);
        return ret;
    }

    void Init(DialogIdPassword.InitParam initParam)
    {
        // Every lookup below goes through dialog, so base initialization has to run first.
        base.Init(initParam);

        //input
        inputPass = dialog.transform.FindChild("Dialog/pass").gameObject.GetComponent<UIInput>();
        labelPass = dialog.transform.FindChild("Dialog/pass/Label").gameObject.GetComponent<UILabel>();
        inputID = dialog.transform.FindChild("Dialog/id").gameObject.GetComponent<UIInput>();
        labelID = dialog.transform.FindChild("Dialog/id/Label").gameObject.GetComponent<UILabel>();

        //input
        labelID.text = initParam.id;
        labelPass.text = initParam.password;

        // A read-only field gets its BoxCollider disabled so it cannot be tapped, and no change
        // handler is attached for it.
        if (!initParam.id_editable)
        {  // 入力不可
            dialog.transform.FindChild("Dialog/id").gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {  // 入力可
            EventDelegate.Add(inputID.onChange, OnChangeID);
        }
        if (!initParam.password_editable)
        {  // 入力不可
            dialog.transform.FindChild("Dialog/pass").gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {  // 入力可
            EventDelegate.Add(inputPass.onChange, OnChangePassword);
        }
        //button
        GameObject button1 = dialog.transform.FindChild("Dialog/Button/ButtonRight").gameObject;
        btnOk = button1.GetComponent<SimpleSpriteButton>();
        // OK always starts disabled, even when id and password were preset. Only a change event or
        // the isOkButtonEnabled setter can enable it.
        btnOk.SetEnable(false, false, false);

        GameObject buttoninfo = dialog.transform.FindChild("Dialog/I_Btn/Button").gameObject;
        // The info button is bound to infoCallback with its own GameObject as the callback
        // parameter, then shown or hidden according to showInfoButton.
        buttoninfo.GetOrCreate<SimpleSpriteButton>(initParam.infoCallback, buttoninfo);
        buttoninfo.SetActive(initParam.showInfoButton);

        // Turned on here and off again in ExtendClose.
        SingletonMono<Menu.MenuCollisionMask>.instance.On();
    }

    /// <summary>
    /// Removes every character whose UTF-8 encoding takes three or more bytes, and returns true
    /// only if something was removed, so callers write back only when the text changed. Example:
    /// "aé日" keeps 'a' (1 byte) and 'é' (2 bytes) and drops '日' (3 bytes), leaving "aé" and
    /// returning true. Null or empty input returns false and leaves text untouched.
    /// </summary>
    public static bool ValidateChars(ref string text)
    {
        if (string.IsNullOrEmpty(text)) return false;
        bool result = false;
        for (int i = 0; i < text.Length; i++)
        {
            var b = System.Text.Encoding.UTF8.GetBytes(text.Substring(i, 1));
            if (b.Length >= 3)
            {
                // The post-decrement removes at i and then steps back, so the loop's increment
                // revisits the same index, which now holds the following character.
                text = text.Remove(i--, 1);
                result = true;
            }
        }
        return result;
    }

    public void OnChangePassword()
    {
        string id = GetID();
        string password = GetPassword();

        if (ValidateChars(ref password))
        {
            // The input only receives the cleaned text when stripping changed something. The
            // checks below use the cleaned password.
            inputPass.value = password;
        }

        // The ID is only tested for emptiness. The password must be non-empty and at least
        // MIN_PASSWORD_LENGTH long after stripping.
        if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(password) && password.Length >= MIN_PASSWORD_LENGTH)
        {
            btnOk.SetEnable(true, false, false);
        }
        else
        {
            btnOk.SetEnable(false, false, false);
        }
    }

    public void OnChangeID()
    {
        string id = GetID();
        string password = GetPassword();

        // ID cleaning goes through TutorialProxy's ValidateCharsANK, and the result is written
        // back only when that call returns true.
        if (SingletonMono<TutorialProxy>.instance.ValidateCharsANK(ref id))
        {
            inputID.value = id;
        }
        if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(password) && password.Length >= MIN_PASSWORD_LENGTH)
        {
            btnOk.SetEnable(true, false, false);
        }
        else
        {
            btnOk.SetEnable(false, false, false);
        }
    }

    /// <summary>
    /// Write-only override of the OK state. The next change event recomputes the state and can undo
    /// this.
    /// </summary>
    public bool isOkButtonEnabled
    {
        set { btnOk.SetEnable(value, false, false); }
    }

    /// <summary>
    /// Releases the collision mask that Init turned on.
    /// </summary>
    protected override void ExtendClose()
    {
        SingletonMono<Menu.MenuCollisionMask>.instance.Off();
    }

}
