/*
 * Plays the accident telop's open or close state from its start on layer 0. OnAnimationEnd latches
 * a flag that nothing here clears, so IsAnimationEnd stays true afterwards.
 */
using UnityEngine;

public class UIAnimChallengeAccident : MonoBehaviour
{
	public Animator animCtrl;
	private bool _isAnimationEnd;

	public bool IsAnimationEnd
	{
		get { return _isAnimationEnd; }
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

    public void OnAnimationEnd()
	{
		_isAnimationEnd = true;
	}

    private void playOpen()
    {
		animCtrl.Play("AccidentTelopOpwn",0,0f);
    }

    private void playClose()
    {
		animCtrl.Play("AccidentTelopClose",0,0f);
    }

    public void PlayOpen()
    {
      playOpen();


    }

    public void PlayClose()
    {
      playClose();

    }
}
