/*
 * Two-button switch where one side at a time counts as selected. Init reads the starting side and
 * callback, attaches the shared OnTapButton handler to the Left and Right children, and sets their
 * labels and icons. It then calls ToggleButton, which enables only the side that is not selected.
 * A tap flips the flag, re-applies the enable states and reports the new side to the callback;
 * SetButton drives the same path from code.
 */
using System;
using UnityEngine;
using Torravan;

public class WidgetCommonSwitchButton : MonoBehaviour
{
    public struct Options
    {
        public string LeftButtonSpriteName;
        public string LeftButtonText;
        public string RightButtonText;
        public string RightButtonSpriteName;
        public Action<bool> ToggleCallback;
        /// <summary>
        /// False means the left side starts selected.
        /// </summary>
        public bool IsRightButtonSelected;                  // 右ボタンが選択されているかどうか
        public bool IsLeftButtonDisabled;
        public bool IsRightButtonDisabled;
    }

    private SimpleSpriteButton m_LeftButton = null;         // 左ボタン
    private UISprite m_LeftIcon = null;

    private SimpleSpriteButton m_RightButton = null;        // 右ボタン
    private UISprite m_RightIcon = null;

    private bool m_IsRightSelected;                         // 右ボタン選択中かどうか
    /// <summary>
    /// When false the left button stays disabled whichever side is selected; the right flag below
    /// works the same way.
    /// </summary>
    private bool m_IsLeftButtonEnabled;                     // そもそも左ボタン有効かどうか
    private bool m_IsRightButtonEnabled;                    // そもそも右ボタン有効かどうか

    private Action<bool> m_ToggleCallback = null;           // ボタン切り替え時のコールバック

    //========================================================================>
    // コンストラクタ
    //========================================================================>
    public static WidgetCommonSwitchButton Create(GameObject parent, Options options)
    {
        GameObject goPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonSwitchButton.prefab");
        GameObject go = NGUITools.AddChild(parent, goPrefab);

        var widget = go.GetComponent<WidgetCommonSwitchButton>();
        widget.Init(options);

        return widget;
    }

    private void Init(Options options)
    {
        Transform transBase = transform;

        // ボタン切り替えフラグ初期化
        m_IsRightSelected = options.IsRightButtonSelected;
        m_ToggleCallback = options.ToggleCallback;

        // 左ボタン初期設定
        Transform transLeft = transBase.FindChild("Left");
        m_LeftButton = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(transLeft.gameObject, OnTapButton);
        m_LeftButton.SetLabel(options.LeftButtonText);

        Transform transLeftIcon = transLeft.FindChild("Icon");
        m_LeftIcon = transLeftIcon.GetComponent<UISprite>();
        m_LeftIcon.spriteName = options.LeftButtonSpriteName;

        m_IsLeftButtonEnabled = !options.IsLeftButtonDisabled;

        // 右ボタン初期設定
        Transform transRight = transBase.FindChild("Right");
        m_RightButton = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(transRight.gameObject, OnTapButton);
        m_RightButton.SetLabel(options.RightButtonText);

        Transform transRightIcon = transRight.FindChild("Icon");
        m_RightIcon = transRightIcon.GetComponent<UISprite>();
        m_RightIcon.spriteName = options.RightButtonSpriteName;

        m_IsRightButtonEnabled = !options.IsRightButtonDisabled;

        // とりあえず今は初期状態
        ToggleButton();
    }

    //========================================================================>
    // コールバック
    //========================================================================>
    private void OnTapButton(object param)
    {
        // Both buttons share this handler and it does not check which one was tapped; only the
        // unselected button is enabled, so flipping the flag moves the selection to the tapped
        // side.
        m_IsRightSelected = !m_IsRightSelected;
        ToggleButton();

        if (m_ToggleCallback != null)
        {
            // Receives true when the right side is now selected.
            m_ToggleCallback(m_IsRightSelected);
        }
    }

    //========================================================================>
    // メソッド
    //========================================================================>
    private void ToggleButton()
    {
        // The selected side is disabled and the other enabled: with the right selected, left is
        // enabled and right disabled, and a tap on left switches them.
        if ( m_IsLeftButtonEnabled )
        {
            m_LeftButton.SetEnable(m_IsRightSelected, false, false);
        }
        else
        {
            // 左ボタン押下無効
            m_LeftButton.SetEnable(false);
        }

        if (m_IsRightButtonEnabled)
        {
            m_RightButton.SetEnable(!m_IsRightSelected, false, false);
        }
        else
        {
            // 右ボタン押下無効
            m_RightButton.SetEnable(false);
        }
    }

    public void SetButton(bool isRight)
    {
        // Asking for the side already selected does nothing and fires no callback.
        if( isRight == m_IsRightSelected)
        {
            return;
        }

        // Reuses the tap path, so the callback fires just as for a tap.
        OnTapButton(null);
    }

    public UIWidget GetRightButtonWidget()
    {
        return m_RightButton.transform.gameObject.GetButtonWidget();
    }
}
