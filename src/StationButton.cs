using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A tool button at a station: clicking it makes the station cursor that tool, and hovering it
/// shows the tool's name.
/// </summary>
public class StationButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public StationCursor.StationButtonType ItemType;
    public Texture2D CursorImage;
    public Vector2 CursorOffset;
    [EventRef] public string UseSound;
    public bool UseSoundLoops;
    public UnityEvent OnButtonOn = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        StationController.Instance.StationCursor.ChangeCursorType(ItemType, CursorImage, CursorOffset, UseSound, UseSoundLoops);
        OnButtonOn.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        StationController.Instance.OnButtonHover(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        StationController.Instance.OnButtonUnhover(eventData);
    }
}
