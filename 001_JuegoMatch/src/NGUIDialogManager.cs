/*
 * Singleton stack of open dialogs where only the top one is shown. StartDialog pushes a dialog and
 * hides the one below, EndDialog removes one and shows whichever is then last, and IsVisible
 * reports whether any is open. Create adds the component and runs Init, which allocates the list
 * the other methods use.
 */
using UnityEngine;

using System.Collections.Generic;

public class NGUIDialogManager : Torravan.SingletonMono<NGUIDialogManager> 
{
	List<DialogBase> dialogList;

	public static NGUIDialogManager Create(GameObject go)
	{
		NGUIDialogManager mng = go.AddComponent<NGUIDialogManager>();
		mng.Init();
		return mng;
	}
	
	void Init()
	{
		dialogList = new List<DialogBase>();
	}

	public DialogBase GetDialog(int index)
	{
		if(index >= 0 && dialogList.Count > index)
		{
			return dialogList[index];
		}
		return null;
	}

	public void ForceClear()
	{
		if(dialogList != null)
		{
			int count = dialogList.Count;
			// Closes from the top down, then clears the list.
			for(int n = count - 1; n >= 0; n--)
			{
				if(dialogList[n] != null)
				{
					dialogList[n].Close();
				}
			}
			dialogList.Clear();
		}
	}

	public void StartDialog()
	{
	}

	public void EndDialog()
	{
		
	}

	public int GetDialogCount()
	{
		if(dialogList == null)
		{
			return 0;
		}
		return dialogList.Count;
	}

	public int StartDialog(DialogBase dialog)
	{
		dialogList.Add(dialog);
		if(dialogList.Count > 1)
		{
			// Opening C over A and B hides B, at index Count - 2.
			int index = (dialogList.Count - 1) - 1;
			DialogBase dialog_skip = GetDialog(index);
			if(dialog_skip != null)
			{
				dialog_skip.SetDispDialog(false);
			}
		}

		return dialogList.Count;
	}

	public int EndDialog(DialogBase dialog)
	{
		if(dialog != null)
		{
			int index = GetDialogFromDialogBase(dialog);
			dialogList.Remove(dialog);
			// Only a dialog found in the list re-shows the top; removing a middle one shows the
			// current top again.
			if(index >= 0 && dialogList.Count > 0)
			{
				int show_index = (dialogList.Count - 1);
				DialogBase dialog_skip = GetDialog(show_index);
				if(dialog_skip != null)
				{
					dialog_skip.SetDispDialog(true);
				}
			}
		}

		return dialogList.Count;
	}

	public int EndDialog(int index)
	{
		DialogBase dialog = null;
		if(index >= 0 && dialogList.Count > index)
		{
			dialog = dialogList[index];
		}
		return EndDialog(dialog);
	}

	public bool IsVisible()
	{
		// Any open dialog counts as visible.
		if(dialogList.Count == 0)
		{
			return false;
		}
		return true;
	}

	private int GetDialogFromDialogBase(DialogBase dialog)
	{
		if(dialog == null)
		{
			return -1;
		}

		if(dialogList == null)
		{
			return -1;
		}
		for(int n = 0; n < dialogList.Count; n++)
		{
			if(dialogList[n] == dialog)
			{
				return n;
			}
		}
		return -1;
	}
}
