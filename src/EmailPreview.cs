using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One thread's entry in the desktop's list; clicking it opens the thread.
/// </summary>
public class EmailPreview : MonoBehaviour, IPointerClickHandler
{
    public EmailThread EmailThreadAsset;
    public Text Title;

    private void Start()
    {
        Title.text = EmailThreadAsset.name;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        DesktopViewController.Instance.SetupFullEmail(EmailThreadAsset);
        GetComponent<Selectable>().Select();
    }
}
