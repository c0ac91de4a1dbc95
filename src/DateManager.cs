/*
 * Hands out the current day's date string, read from a serialized DateList.
 */
using SoldeNix;
using UnityEngine;

public class DateManager : MonoBehaviour, IManager
{
	[SerializeField]
	private DateList DayList;

	#region IManager

	public bool IsInitialized { get; private set; }

	public void Initialize( System.Action onComplete )
	{
		// Reports completion at once; nothing needs preparing.
		onComplete();
	}

	#endregion

	public string GetDateStringForCurrentDay()
	{
		return DayList.GetDateStringFromCurrentDay();
	}
}
