using UnityEngine;

public class UIAnimChallenge : UIAnimationScript
{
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
    /// <summary>
    /// The animation's event sets this flag, and nothing here ever sets it back to false.
    /// </summary>
    public void OnAnimationEnd()
	{
		_isAnimationEnd = true;
	}

}
