/*
 * Shows a head-coach-expired dialog and reports the outcome through a callback. Create refuses a
 * missing param or callback, stores it and sets the mode to Init. On the first Update the menu
 * collision mask is turned on and the dialog is built from the current manager's config and
 * localized strings. When a dialog button is pressed, the current dialog closes; once it has
 * closed, the mask is turned off and the callback receives GotoSelectHeadCoach.
 */
using UnityEngine;
using Menu;
using Torravan;
using FOX3api;

namespace GameHome
{
	public class HeadCoachChange : MonoBehaviour {
		private const float HEADCOACH_OFS_X = 0f;
		private const float HEADCOACH_OFS_Y = 35f;
		private const float HEADCOACH_SCALE_X = 0.595f;
		private const float HEADCOACH_SCALE_Y = 0.595f;
		
		//==============================
		//
		//		  enum/struct
		//
		//==============================
		public enum ResultType {
			None,
			GotoSelectHeadCoach,
			SelectedDefaultHeadCoach,
		}
		// 返答型
		public delegate void ResultDelegate(ResultType resultType);
		
		enum Mode {
			Init,
			Update,
			End,
		};
		
		public class InitParam {
			public ResultDelegate callback;
		}
		
		//==============================
		//
		//		  variables
		//
		//==============================
		private Mode	mode;
		private InitParam initParam;
		//==============================
		//
		//		 public methods
		//
		//==============================
		public static HeadCoachChange Create(GameObject go, InitParam initParam)
		{
			// Returns null without adding a component when the param or its callback is missing,
			// so callers must check the result.
			if(initParam == null) return null;
			if(initParam.callback == null) return null;
			HeadCoachChange headCoachChangePage = go.AddComponent<HeadCoachChange>();
			headCoachChangePage.Init(initParam);
			return headCoachChangePage;
		}
		
		//==============================
		//
		//    MonoBehaviour methods
		//
		//==============================
		// Update is called once per frame
		void Update () {
			// The Init case runs once: the dialog is built on the first frame after Create rather
			// than inside Create, and mode then stays at Update, which does nothing further.
			switch(mode){
			case Mode.Init:
				// The mask is turned on here and off only in CallCallbackFunc, so it stays on
				// until the dialog has finished closing.
				SingletonMono<MenuCollisionMask>.instance.On();
				SetupChangeManagerDialog();
				mode = Mode.Update;
				break;
			case Mode.Update:
				break;
			case Mode.End:
				break;
			}
		}
		
		//==============================
		//
		//		 private methods
		//
		//==============================
		void Init(InitParam _initParam)
		{
			initParam = _initParam;
			mode = Mode.Init;
		}
		
		void SetupChangeManagerDialog()
		{
			KadaiManager kadaiManager	 	 = SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManager();
			// The config is looked up by the current manager's id; its name fills the expiry
			// description and the config itself is handed to the dialog.
			ConfigKadaiManager configKadaiManager = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(kadaiManager.managerId);
			
			string discription = SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.Expire",configKadaiManager.name);
			HeadCoachExpireDialog.InitParam dialogInitParam = HeadCoachExpireDialog.InitParam.Create(
				SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.Title.Expire"),
				discription,
				SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.UserSelect.Expire"),
				configKadaiManager,
				this.OnDialogButtonChangeManager);
			
			HeadCoachExpireDialog.Create(this.gameObject, dialogInitParam);
		}
		
		void OnDialogButtonChangeManager(object param)
		{
			// param arrives boxed as an int and is cast to the button position enum; the value is
			// only logged, so every button leads to the same result.
			DialogBase.ButtonPosition buttonPosition = (DialogBase.ButtonPosition)(int)param;
			Debug.Log("ButtonPosition="+buttonPosition);
			// Closes whichever dialog DialogBase holds as current and defers the callback until
			// that close completes.
			DialogBase.currentDialog.Close(CallCallbackFunc);
		}

		void CallCallbackFunc( object param )
		{
			// Create already refused a null callback, so this check only matters if the stored
			// param is changed afterwards.
			if(this.initParam.callback != null)
			{
				SingletonMono<MenuCollisionMask>.instance.Off();
				this.initParam.callback.Invoke(ResultType.GotoSelectHeadCoach);
			}
		}
	}
}
