/*
 * Fills an adventure stopper panel from Options: the frame takes the current difficulty colour and
 * the label shows the given message. Either serialized reference may be unset, and is then
 * skipped.
 */
using UnityEngine;
public class WidgetAdventureStopper : MonoBehaviour
{
    [SerializeField]
    UIWidget frameWidget;

    [SerializeField]
    UILabel messageLabel;

    public Options options;

	public class Options
	{
		public int index;
        public string message;
	}

    public void Setup(Options options)
    {
        this.options = options;

        if (this.frameWidget != null)
        {
            this.frameWidget.color = Torravan.SingletonMono<AdventureProxy>.instance.GetNowDifficultyColor();
        }

        if (this.messageLabel != null)
        {
            this.messageLabel.text = options.message;
        }
    }
}
