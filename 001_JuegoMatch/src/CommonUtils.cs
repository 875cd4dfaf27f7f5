/*
 * Static helpers shared by scenes. They detect a press or the back key, set the frame rate from
 * the graphics quality setting, check whether a press hit nothing and play a tap sound for it, and
 * apply a font size parsed from text.
 */
using UnityEngine;
using Torravan;
using FOX3api;

public class CommonUtils
{
    private static Camera mainCameraObject = null;

    //タッチもしくはクリックする
    public static bool IsScreenPressed()
    {
        // The Android back key counts as a press, as does a release of mouse button 0 in this
        // frame.
        if (DetectBackKey.IsBackKey() || Input.GetMouseButtonUp(0))
        {
            return true;
        }

        return false;
    }

    //タッチもしくはクリックする
    public static bool IsScreenPressedAndPlay()
    {
        return IsScreenPressed();
    }

    //ゲームのフレームレートをグラフィック設定により設定する処理
    public static void LockFrameRate(bool is2DScene)
    {
        int framerate = Application.targetFrameRate;

        ConfigGraphicsQuality quality = GameOptions.GraphicsQuality;
        if (is2DScene)
        {
            switch (quality)
            {
                // At HIGH quality, 2D scenes run at 60 frames per second; every other quality
                // level gets 30.
                case ConfigGraphicsQuality.HIGH: framerate = 60; break;

                default: framerate = 30; break;
            }
        }
        else
        {
            switch (quality)
            {
                // -1 leaves 3D scenes at HIGH quality on the platform's default rate.
                case ConfigGraphicsQuality.HIGH: framerate = -1; break;

                default: framerate = 30; break;
            }
        }

        Application.targetFrameRate = framerate;
    }

    //指定した座標にオブジェクトが無い事を判定
    public static bool IsPressedNothingExists()
    {
        if (mainCameraObject == null)
        {
            // The UI camera is looked up once and kept in the static field.
            mainCameraObject = SingletonMono<UIManager>.instance.uiRoot.gameObject.transform.FindChild("Camera").gameObject.GetComponent<Camera>();
        }

        if (mainCameraObject != null)
        {

            // While any touch is active the mouse branch is skipped, and only the first touch
            // ending counts.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended) //タッチ終了
                {
                    Ray ray = mainCameraObject.ScreenPointToRay(Input.GetTouch(0).position);
                    // True when the ray from the press point hits no collider.
                    return (!Physics.Raycast(ray));
                }
            }
            else if (Input.GetMouseButtonDown(0))   //クリック開始
            {
                Ray ray = mainCameraObject.ScreenPointToRay(Input.mousePosition);
                
                return (!Physics.Raycast(ray));
            }

        }

        return false;
    }

    /** 何も無い場所が押されたらタップの効果音を鳴らす。 */
    public static void PlaySEIfPressedNothingExists()
    {
        if (IsPressedNothingExists())
        {
            SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Tap);
        }
    }

    public static int SetUILabelFontSizeFromString(UILabel uiLabel, string sizeText)
    {
        int fontSize = 0;
        if (int.TryParse(sizeText, out fontSize))
        {
            uiLabel.fontSize = fontSize;
        }
        // For example, "24" sets the label to 24 and returns 24, while "abc" leaves the label
        // unchanged and returns 0.
        return fontSize;
    }
}
