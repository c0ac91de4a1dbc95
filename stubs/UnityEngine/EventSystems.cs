// Stand-in for the engine: the event system's pointer events (enter, exit, down, up, click) for the mouse's left button.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Empty here. Unity's UIBehaviour also declares IsActive, IsDestroyed and the layout and
    /// canvas callbacks that UI components override.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Only these four members and a parameterless constructor exist here. Unity's class is built
    /// with an EventSystem and also carries the press position, delta, click count and raycast
    /// results.
    /// </summary>
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>
    /// Each frame: finds the topmost raycast target under the mouse and sends the pointer events to the
    /// enabled handlers on it and its parents, as the engine's event system does.
    /// </summary>
    internal static class PointerInput
    {
        private static PointerEventData s_data = new PointerEventData();
        private static GameObject s_hovered;
        private static GameObject s_downTarget;

        /// <summary>Forgets the hover and press, for Host.Reset.</summary>
        internal static void ResetState()
        {
            s_data = new PointerEventData();
            s_hovered = null;
            s_downTarget = null;
        }

        internal static void Process()
        {
            s_data.position = Input.mousePosition;
            s_data.button = PointerEventData.InputButton.Left;
            GameObject hit = Raycast(s_data.position);
            if (!ReferenceEquals(hit, s_hovered))
            {
                ChangeHover(hit);
            }
            if (Input.GetMouseButtonDown(0))
            {
                s_downTarget = Execute<IPointerDownHandler>(hit, h => h.OnPointerDown(s_data));
                s_data.pointerPress = FindHandler<IPointerClickHandler>(hit);
            }
            if (Input.GetMouseButtonUp(0))
            {
                // Up goes only to the object that took the down event. Unity sends it to the
                // pressed object, which is the click handler when no down handler was found. Unity
                // then clicks only when that pressed object is the click handler under the
                // release.
                Execute<IPointerUpHandler>(s_downTarget, h => h.OnPointerUp(s_data), false);
                GameObject clickTarget = FindHandler<IPointerClickHandler>(hit);
                if (clickTarget != null && ReferenceEquals(clickTarget, s_data.pointerPress))
                {
                    Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(s_data), false);
                }
                s_downTarget = null;
                s_data.pointerPress = null;
            }
        }

        /// <summary>
        /// Exit goes to the old object and its parents, enter to the new object and its parents, both
        /// stopping below their common ancestor.
        /// </summary>
        private static void ChangeHover(GameObject hit)
        {
            GameObject old = s_hovered;
            s_hovered = hit;
            Transform common = null;
            if (old != null && hit != null)
            {
                for (Transform t = hit.transform; t != null && common == null; t = t.parent)
                {
                    for (Transform o = old.transform; o != null; o = o.parent)
                    {
                        if (ReferenceEquals(o, t))
                        {
                            common = t;
                            break;
                        }
                    }
                }
            }
            if (old != null)
            {
                for (Transform t = old.transform; t != null && !ReferenceEquals(t, common); t = t.parent)
                {
                    Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(s_data));
                }
            }
            s_data.pointerEnter = hit;
            if (hit != null)
            {
                for (Transform t = hit.transform; t != null && !ReferenceEquals(t, common); t = t.parent)
                {
                    Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(s_data));
                }
            }
        }

        /// <summary>
        /// The topmost raycast-target graphic containing the point: the highest sorting order of its
        /// outermost canvas first, then the latest in hierarchy order.
        /// </summary>
        private static GameObject Raycast(Vector2 point)
        {
            Graphic best = null;
            int bestOrder = int.MinValue;
            foreach (Graphic graphic in Host.FindLive<Graphic>())
            {
                if (!graphic.enabled || !graphic.raycastTarget || graphic.rectTransform == null
                    || !RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, point))
                {
                    continue;
                }
                Canvas canvas = null;
                bool blocked = false;
                for (Transform t = graphic.transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        canvas = c;
                    }
                    CanvasGroup group = t.GetComponent<CanvasGroup>();
                    if (group != null && !group.blocksRaycasts)
                    {
                        blocked = true;
                    }
                }
                // Sorting uses the outermost enabled canvas, and every CanvasGroup above counts.
                // In Unity, a nested canvas with override sorting keeps its own order, and a group
                // that ignores parent groups stops the climb.
                if (canvas != null && !blocked && canvas.sortingOrder >= bestOrder)
                {
                    best = graphic;
                    bestOrder = canvas.sortingOrder;
                }
            }
            return best != null ? best.gameObject : null;
        }

        /// <summary>The first object from start upwards with an enabled handler of type T.</summary>
        private static GameObject FindHandler<T>(GameObject start) where T : class
        {
            for (Transform t = start != null ? start.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Sends to the first handler object from start upwards (or start only); returns it.</summary>
        private static GameObject Execute<T>(GameObject start, Action<T> call, bool bubble = true) where T : class
        {
            GameObject target = bubble ? FindHandler<T>(start) : start;
            if (target != null)
            {
                Send(target, call);
            }
            return target;
        }

        private static void Send<T>(GameObject target, Action<T> call) where T : class
        {
            foreach (T handler in Handlers<T>(target))
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Host.LogException(e, handler.GetType().Name + "." + typeof(T).Name);
                }
            }
        }

        private static List<T> Handlers<T>(GameObject target) where T : class
        {
            List<T> handlers = new List<T>();
            if (target == null)
            {
                return handlers;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is T && behaviour != null && behaviour.isActiveAndEnabled)
                {
                    handlers.Add(component as T);
                }
            }
            return handlers;
        }
    }
}
