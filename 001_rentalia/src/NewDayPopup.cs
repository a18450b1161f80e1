/*
 * Popup menu script that starts its state's new-day sequence when shown and fires the static
 * success callback after it leaves.
 */
using UnityEngine;
using com.rentalia.game;

public class NewDayPopup : MenuScript
{
	NewDayPopupState newDayPopupState = null;

	public GameObject progress;

	void Start ()
	{
		newDayPopupState = (NewDayPopupState)menuState;
	}

	public override void OnTransIn()
	{
		base.OnTransIn();
		newDayPopupState.MenuIn();
	}

	public override void OnTransOut()
	{
		base.OnTransOut();
		NewDayPopupState.Success();
	}
}
