/*
 * Opens a get-item window with the WindowOpen state, showing either the ball object or the ticket
 * object; PlayIdle switches to the Idle state. OnAnimationEnd sets a flag that IsAnimationEnd
 * reports and that nothing here clears.
 */
using UnityEngine;

public class UIAnimChallengeItemGetWindow : UIAnimationScript
{
	public GameObject ballObj;
	public GameObject ticketObj;

	public Animator topAnim;
	public UILabel uiLabelGetMessage;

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

	public void PlayTicket()
	{
		ballObj.SetActive( false );
		ticketObj.SetActive( true );

		topAnim.Play( "WindowOpen" );
	}

	public void PlayBall()
	{
		ballObj.SetActive( true );
		ticketObj.SetActive( false );

		topAnim.Play( "WindowOpen" );
	}

	public void PlayIdle()
	{
		topAnim.Play( "Idle" );
	}
	public void OnAnimationEnd()
	{
		_isAnimationEnd = true;
	}
}
