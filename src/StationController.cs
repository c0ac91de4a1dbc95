/*
 * Base controller for station scenes. Initialize indexes the canvas's station buttons by type,
 * creates the station cursor and applies a debug day when none is set. LoadSequenceScene loads a
 * scene additively, finds its Sequence, hooks the completion callback and starts it. The
 * controller also manages the info text, a dimming overlay, and a tool label that Update fades in
 * on button hover.
 */
using System.Collections.Generic;
using SoldeNix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class StationController : Singleton<StationController>, ISceneViewController
{
    public Sequence SequenceController;

    public Text InfoText;
    public Image Fade;

    public bool Initialized { get; private set; }
    public Camera Camera;
    [SerializeField] private StationCursor m_stationCursor;
    public StationCursor StationCursor { get { return m_stationCursor; } }

    public Canvas StationCanvas;

    public GameObject ToolBox;
    public Text ToolText;

    private CanvasGroup m_group;
    private float m_targetAlpha;


    public int DebugCadaver;

    public virtual void OnLoadComplete()
    {
    }

    public override void Awake()
    {
        IsPersistent = false;
        // ToolBox must carry a CanvasGroup, since Update reads it every frame.
        m_group = ToolBox.GetComponent<CanvasGroup>();
        base.Awake();
    }

    private string m_defaultText = string.Empty;

    public void Update()
    {
        // Eases toward the target alpha with a step that shrinks with the gap and is capped at
        // MaxFadeStep. Example: going from 0 to 1 with cap 0.05, alpha reaches 0.05, then 0.0975.
        // Values under 0.025 snap to 0 so the fade-out ends.
        m_group.alpha = Mathf.Lerp(m_group.alpha, m_targetAlpha, Mathf.Clamp(Mathf.Abs(m_targetAlpha - m_group.alpha), 0.0f, MaxFadeStep));
        if(m_group.alpha < 0.025f)
        {
            m_group.alpha = 0;
        }
    }

    private Dictionary<StationCursor.StationButtonType, StationButton> m_buttons = new Dictionary<StationCursor.StationButtonType, StationButton>();

    public virtual void Initialize(object LoadData)
    {
        StationButton[] buttons = StationCanvas.GetComponentsInChildren<StationButton>();

        foreach(StationButton button in buttons)
        {
            // Add throws if two buttons share an ItemType.
            m_buttons.Add(button.ItemType, button);
        }
        
        m_stationCursor = Instantiate(m_stationCursor);
        m_stationCursor.Initialize();
        m_stationCursor.transform.SetParent(this.transform);

        // Day 0 is treated as debug: DebugCadaver becomes the day, with part 3.
        if(GameState.Day == 0)
        {
            GameState.SetDayAndPart(DebugCadaver, 3, true);
        }
    }

    protected void LoadSequenceScene(string sceneName, UnityEngine.Events.UnityAction OnSequenceComplete)
    {
        ManagerLocator.SceneManager.LoadSceneAdditiveAsync(sceneName, null,
            delegate (SceneData data)
            {
                // Takes the first root object that contains a Sequence. If none is found,
                // SequenceController keeps whatever value it already had.
                foreach (GameObject sceneObject in data.SceneAsset.GetRootGameObjects())
                {
                    Sequence sequenceController = sceneObject.GetComponentInChildren<Sequence>();
                    if (sequenceController != null)
                    {
                        this.SequenceController = sequenceController;
                        break;
                    }
                }

                if (this.SequenceController == null)
                {
                    Debug.LogError(string.Format("No sequence controller found in {0}.", data.SceneName));
                }
                else
                {
                    this.SequenceController.SequenceCompleteEvent.AddListener(OnSequenceComplete);
                    this.SequenceController.StartActionSequence();
                }

                // Set even when no sequence is found, so loading counts as finished either way.
                Initialized = true;
            });
    }

    public void SetDefaultText(string defaultText)
    {
        // HideOverrideText restores this default after an override.
        m_defaultText = defaultText;
        this.InfoText.text = m_defaultText;
    }

    public void SetOverrideText(string overrideText)
    {
        this.InfoText.text = overrideText;
    }

    public void HideOverrideText()
    {
        this.InfoText.text = m_defaultText;
    }

    public float FadeAmount = 2.0f / 3.0f;

    Color m_fadeColour = Color.black;
    public float MaxFadeStep = 0.05f;

    public void ShowOverlay()
    {
        // FadeAmount is the overlay alpha, two thirds by default; the overlay blocks raycasts
        // while shown.
        m_fadeColour.a = FadeAmount;
        Fade.color = m_fadeColour;
        Fade.raycastTarget = true;
    }

    public void HideOverlay()
    {
        m_fadeColour.a = 0.0f;
        Fade.color = m_fadeColour;
        Fade.raycastTarget = false;
    }

    public void OnButtonHover(PointerEventData data)
    {
        // The label shows the hovered object's name.
        ToolText.text = data.pointerEnter.name;

        m_targetAlpha = 1.0f;
    }

    public void OnButtonUnhover(PointerEventData data)
    {
        m_targetAlpha = 0.0f;
    }

    public StationButton GetStationButton(StationCursor.StationButtonType buttonType)
    {
        // Throws KeyNotFoundException for a type with no button registered in Initialize.
        return m_buttons[buttonType];
    }
}
