/*
 * Swaps a box between its closed and opened objects. PlayOpen shows the closed box, plays the
 * UIAdventureDivisionBox effect, then shows the opened box and calls the stored callback.
 */
using UnityEngine;
using Torravan;
using System;

public class AdventureDivisionBox : MonoBehaviour
{
    public GameObject effectObj;
    public GameObject closedBoxObj;
    public GameObject openedBoxObj;

    public UILabel numberLabel;

    /// <summary>
    /// Read only when the animation finishes, so a second PlayOpen before then replaces the
    /// callback the first animation will call.
    /// </summary>
    private Action endCallback;

    public void PlayOpen( Action callback )
    {
        effectObj.SetActive( true ); // 開くアニメーション

        // 開いている状態にしておく
        UIAdventureDivisionBox box = effectObj.GetComponent<UIAdventureDivisionBox>();
        // The box stays closed while the effect plays; the completion delegate below opens it.
        SetBoxStat(false);

        endCallback = callback;
        box.Play( delegate()
        {
            SetBoxStat(true);
            if (endCallback != null)
                endCallback();
        } );
    }

    /// <summary>
    /// Exactly one of the two box objects is active after each call.
    /// </summary>
    public void SetBoxStat( bool isOpened )
    {
        if (isOpened)
        {
            // 開いたアイコン
            openedBoxObj.SetActive( true );
            closedBoxObj.SetActive( false );
        }
        else
        {
            // 封じている
            openedBoxObj.SetActive( false );
            closedBoxObj.SetActive( true );
        }
    }
}
