using SoldeNix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the open thread in full, with an accept button when the thread can be accepted.
/// </summary>
public class EmailThreadContainer : MonoBehaviour
{
    public Text Body;
    public Button AcceptButton;
    public Text AcceptText;
    /// <summary>
    /// Body font size for each GameOptions.FontSize, smallest first.
    /// </summary>
    public int[] FontSizes = { 14, 18, 22 };

    private EmailThread m_thread;

    private void Awake()
    {
        AcceptButton.onClick.AddListener(Accept);
    }

    public void SetThread(EmailThread thread)
    {
        m_thread = thread;
        Body.fontSize = FontSizes[(int)ManagerLocator.Save.Options.FontSize];
        Body.text = string.Join("\n\n", thread.Emails);

        bool canAccept = !string.IsNullOrEmpty(thread.AcceptResponse);
        AcceptButton.gameObject.SetActive(canAccept);
        if (canAccept)
        {
            AcceptText.text = thread.AcceptResponse;
        }
    }

    private void Accept()
    {
        DesktopViewController.Instance.SetDayAndPartAndExitToScene(m_thread, m_thread.AcceptScene);
    }
}
