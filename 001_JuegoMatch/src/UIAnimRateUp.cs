/*
 * Plays a three-stage rate-up animation and counts a label from one value to another.
 * StartAnimation plays the opening clip. When the opening ends, the loop clip starts along with a
 * one-second number count-up. When the count-up finishes, the close clip plays, and the end of
 * that clip applies the final colour and calls the stored callback. The end of the loop clip is
 * ignored.
 */
using UnityEngine;
using Torravan;

public class UIAnimRateUp : UIAnimationScript
{
	private enum AnimationType {
		RateUpOpen,
		RateUpLoop,
		RateUpClose,
	}

	public Animator rateUpController;
	private System.Action callback;

    AnimationType currentAnimationType;


    [SerializeField]
    UILabel rateUpLabel;

    private Color rateUpColor;

    NumberChangingAnimation numberAnimation;
    private int fromValue;
    private int toValue;

	public void StartAnimation(System.Action callback, int fromValue, int toValue, Color rateUpFinalColor)
    {		
		// A null callback keeps whatever callback an earlier call stored.
		if(callback != null)
		{
			this.callback = callback;
		}
        currentAnimationType = AnimationType.RateUpOpen;
        rateUpController.gameObject.SetActive(true);
        rateUpController.Play("PlayerRateUp_Open");

        this.fromValue = fromValue;
        this.toValue = toValue;
        
        rateUpLabel.text = fromValue.ToString();
        rateUpColor = rateUpFinalColor;
    }

	public override void OnAnimationEnd(Animator animator)
	{
        switch(currentAnimationType)
        {
            case AnimationType.RateUpOpen:
                rateUpController.Play("PlayerRateUp_Loop");
                currentAnimationType = AnimationType.RateUpLoop;
                PlayNumberAnimation();
                break;

            case AnimationType.RateUpClose:
                rateUpLabel.color = rateUpColor;
                if(callback != null)
                {
                    callback();
                }
                break;
        }
    }

    private void PlayNumberAnimation()
    {
        
        numberAnimation = NumberChangingAnimation.Create(rateUpLabel.gameObject);            
        
        // Base Value으로 변경.
        rateUpLabel.text = fromValue.ToString();
        numberAnimation.ValueChanged = (float value) => {
            // The cast truncates, so 64.7 shows as 64; the finish callback then writes the exact
            // toValue.
            rateUpLabel.text = ((int)value).ToString();
        };
        numberAnimation.UseThousands = false;
        numberAnimation.RunAnimationWithDuration(1f, fromValue, toValue, () => {

            rateUpLabel.text = toValue.ToString();
            // Moves to the close clip only while still looping, so the close is started once.
            if(currentAnimationType == AnimationType.RateUpLoop)
            {
                currentAnimationType = AnimationType.RateUpClose;
                rateUpController.Play("PlayerRateUp_Close");
            }
            
        });
    }

}
