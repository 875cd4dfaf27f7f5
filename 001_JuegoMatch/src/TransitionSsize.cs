/*
 * A TransitionBase whose animation runs through the SSizeTransitionManager in m_Transition. Status
 * moves from TransitionIn through TransitionLoop and TransitionOut to TransitionFinish. Until the
 * first FinishInitScene call, isFirst makes StartTransition do nothing, and that first
 * FinishInitScene only clears the flag.
 */
using UnityEngine;
using Torravan;

public class TransitionSsize : TransitionBase
{
	private SSizeTransitionManager m_Transition;
    
    private bool isFirst = true;

    //--------------------------------------------------------------------
    // Staticメソッド. 
    //--------------------------------------------------------------------
    public static TransitionSsize Create(GameObject go) {
        TransitionSsize trans = go.AddComponent<TransitionSsize>();
        trans.Init();
        return trans;
	}

	private void Init() {
	}

    //--------------------------------------------------------------------
    public override void Update()
    {
        base.Update();

        switch (status)
        {
            case Status.TransitionIn:
                // Play is called on every frame while status stays TransitionIn; its completion
                // callback moves the status to TransitionLoop.
                m_Transition.Play(() =>
                {
                    status = Status.TransitionLoop;
                });
                break;

            case Status.TransitionLoop:
                break;

            case Status.TransitionOut:
                // Stop is called on every frame while the status is TransitionOut, but only the
                // first call starts the Out phase; its callback sets the status to finished.
                m_Transition.Stop(() =>
                {
                    status = Status.TransitionFinish;
                });

                break;

            case Status.TransitionFinish:
                break;
        }
    }

    //--------------------------------------------------------------------
    public override void StartTransition(bool isBackToPrevScene) {
		if (isFirst) {
			return;
		}
		status = Status.TransitionIn;
    }

    //--------------------------------------------------------------------
    public override void FinishInitScene() {
		if (isFirst) {
			isFirst = false;
			return;
		}
		// Out starts only from TransitionLoop. A call in any other state, including while the
		// in-animation is still running, is ignored.
		if (status != Status.TransitionLoop) {
			return;
		}
		status = Status.TransitionOut;
    }
}
