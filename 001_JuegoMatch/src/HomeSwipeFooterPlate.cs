/*
 * Attaches a tutorial-advance click handler to the parent of the footer button, but only while the
 * tutorial is unfinished. On click it checks the tutorial state again, so a click after the
 * tutorial ends does nothing.
 */
using GameHome;
using UnityEngine;
using Torravan;

public class HomeSwipeFooterPlate : MonoBehaviour
{
    [SerializeField]
    private GameObject button;

    public void ActivateTutorialButtonCheck(bool isTutorialFinished)
    {
        if (!isTutorialFinished)
        {
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.button.transform.parent.gameObject, new SimpleButtonBase.buttonCallBack(this.OnClickTutorial), null);
        }
    }

    private void OnClickTutorial(object param)
    {
        if (!SingletonMono<TutorialProxy>.instance.IsTutorialFinished)
        {
            SingletonMono<TutorialHelper>.instance.ProgressTutorial(null, null, null);
        }
    }
}
