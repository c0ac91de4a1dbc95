// Stand-in for the engine: the UI (rect transforms in screen pixels, canvases, images, texts, buttons); text changes are printed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// A transform with a rectangle in screen pixels: for UI objects the position is in screen pixels, and
    /// there are no anchors, so sizeDelta is the size.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField] private Vector2 m_sizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        public Rect rect
        {
            get { return new Rect(-m_sizeDelta.x * m_pivot.x, -m_sizeDelta.y * m_pivot.y, m_sizeDelta.x, m_sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                m_sizeDelta.x = size;
            }
            else
            {
                m_sizeDelta.y = size;
            }
        }

        /// <summary>The rectangle on screen: the position plus the rect, scaled by the lossy scale.</summary>
        internal Rect ScreenRect
        {
            get
            {
                Rect r = rect;
                Vector3 p = position;
                Vector3 s = lossyScale;
                return new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The camera is not used: UI positions are already screen pixels.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            // Rotation is ignored in this stub, which tests an axis-aligned rectangle built from
            // the position, rect and lossy scale. Unity first converts the point into the
            // rectangle's local plane.
            return rect != null && rect.ScreenRect.Contains(screenPoint);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private int m_sortingOrder;

        public int sortingOrder
        {
            get { return m_sortingOrder; }
            set { m_sortingOrder = value; }
        }
    }

    public class CanvasGroup : Component
    {
        [SerializeField] private float m_alpha = 1f;
        [SerializeField] private bool m_interactable = true;
        [SerializeField] private bool m_blocksRaycasts = true;

        public float alpha
        {
            get { return m_alpha; }
            set { m_alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_blocksRaycasts; }
            set { m_blocksRaycasts = value; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_color = Color.white;
        [SerializeField] private bool m_raycastTarget = true;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_raycastTarget; }
            set { m_raycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_sprite;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }
    }

    /// <summary>A change of text on a shown object is printed as "[text] name: text".</summary>
    public class Text : Graphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private int m_fontSize = 14;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                value = value ?? string.Empty;
                if (value != m_text)
                {
                    m_text = value;
                    if (gameObject.scene.isLoaded && gameObject.activeInHierarchy)
                    {
                        Host.Print("[text] " + name + ": " + value);
                    }
                }
            }
        }

        public int fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        private static GameObject s_selected;
        [SerializeField] private bool m_interactable = true;

        /// <summary>The object last selected with Select().</summary>
        internal static GameObject currentSelected
        {
            get { return s_selected; }
        }

        /// <summary>Forgets the selection, for Host.Reset.</summary>
        internal static void ResetState()
        {
            s_selected = null;
        }

        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        /// <summary>Interactable, and no canvas group above forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            // Every ancestor group counts here, because this stub's CanvasGroup has no
            // ignoreParentGroups. In Unity, a group with that flag set stops the search upward.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return m_interactable;
        }

        public virtual void Select()
        {
            // This stub keeps the selection in a static field and prints it when it changes.
            // Unity's Select instead sets the current EventSystem's selected object.
            if (!ReferenceEquals(s_selected, gameObject))
            {
                s_selected = gameObject;
                Host.Print("[select] " + name);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
            set { m_onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && IsInteractable())
            {
                m_onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Lays its active children out in a column from its top edge down, spaced by spacing, each frame.
    /// </summary>
    public class VerticalLayoutGroup : UIBehaviour
    {
        [SerializeField] private float m_spacing;

        public float spacing
        {
            get { return m_spacing; }
            set { m_spacing = value; }
        }

        private void Update()
        {
            // Unity's group lays children out in layout rebuilds, with padding, child alignment
            // and size control. This stub only sets positions in Update, placing each child's top
            // at the running top and its x at the parent's position x.
            RectTransform parent = (RectTransform)transform;
            float top = parent.position.y + parent.rect.yMax;
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (rect != null && child.gameObject.activeSelf)
                {
                    rect.position = new Vector3(parent.position.x, top - rect.rect.yMax, rect.position.z);
                    top -= rect.rect.height + m_spacing;
                }
            }
        }
    }
}
