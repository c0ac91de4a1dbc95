/*
 * On arrival, shows a popup and blocks character control until FinishedPopup hides it and restores
 * control.
 */
using UnityEngine;

public class InteractiveSpokenDialog : InteractiveDestination
{
	public GameObject Popup;

	#region InteractiveDestination

	public override void OnPlayerArrival()
	{
		SoldeNix.Singleton<RoomController>.Instance.Cursor.CanControlCharacter = false;
		Popup.SetActive( true );
	}

	#endregion

	/// <summary>
	/// Control stays off until this runs.
	/// </summary>
	public virtual void FinishedPopup()
	{
		Popup.SetActive( false );
		SoldeNix.Singleton<RoomController>.Instance.Cursor.CanControlCharacter = true;
	}
}
