/*
 * Static count of drags in progress shared by all items. Dragging is allowed only at zero, EndDrag
 * never goes below zero, and enabling or disabling any manager resets the count.
 */
using UnityEngine;

public class NGUIDragDropManager : MonoBehaviour
{
	static int		enableCounter;
	
	void OnEnable()
	{
		ForceClear();
	}
	
	void OnDisable()
	{
		ForceClear();
	}
	
	public static void ForceClear()
	{
		enableCounter = 0;
	}
	
	public static void StartDrag()
	{
		enableCounter++;
	}
	
	public static void EndDrag()
	{
		enableCounter--;
		if(enableCounter < 0)
		{
			enableCounter = 0;
		}
	}
	
	public static bool CheckDraggable()
	{
		if(enableCounter == 0)
		{
			return true;
		}
		return false;
	}
}
