/*
 * Detaches the selection frame held by the ClickBoard object's SetCurrentButtonSelect, moves it up
 * to ClickBoard's parent and hides it. The lookup is redone on every call.
 */
using UnityEngine;

public class RemoveSelectionFrameFromButton : MonoBehaviour
{
    static GameObject clickBoard;
	static SetCurrentButtonSelect mSetCurrentButtonSelect;
	static Transform selectionFrameTran;
	static string clickBoardStr = "ClickBoard";

	public static void RemoveSelectionFrame()
	{
		clickBoard = GameObject.Find(clickBoardStr);
		mSetCurrentButtonSelect = clickBoard.GetComponent<SetCurrentButtonSelect>();
		selectionFrameTran = mSetCurrentButtonSelect.selectionFrame.transform;
		selectionFrameTran.parent = clickBoard.transform.parent;
		selectionFrameTran.gameObject.SetActive(false);

	}
}
