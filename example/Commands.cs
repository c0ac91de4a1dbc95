using System;
using System.Globalization;
using System.Text;
using SoldeNix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The example's commands: wait SECONDS, mouse X Y, down, up, click X Y, drag X Y, key NAME, print NAME,
/// screenshot NAME, and # comments. Screen pixels have their origin at the bottom left of 1280x720.
/// </summary>
public static class Commands
{
    /// <summary>
    /// A drag moves at most this many pixels a frame.
    /// </summary>
    private const float DRAG_STEP = 8f;

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        Host.Print("> " + line.Trim());
        switch (words[0])
        {
            case "wait":
                int frames = Mathf.Max(1, Mathf.RoundToInt(Number(words, 1) / Time.deltaTime));
                for (int i = 0; i < frames; i++)
                {
                    Host.Step();
                }
                break;
            case "mouse":
                MoveTo(Number(words, 1), Number(words, 2));
                Host.Step();
                break;
            case "down":
            case "up":
                Host.SetMouseButton(words[0] == "down");
                Host.Step();
                break;
            case "click":
                // Two frames of hover first, as a hand would: what follows the pointer gets there.
                MoveTo(Number(words, 1), Number(words, 2));
                Host.Step();
                Host.Step();
                Host.SetMouseButton(true);
                Host.Step();
                Host.SetMouseButton(false);
                Host.Step();
                break;
            case "drag":
                Drag(Number(words, 1), Number(words, 2));
                break;
            case "key":
                Host.PressKey(words[1]);
                Host.Step();
                break;
            case "print":
                Print(string.Join(" ", words, 1, words.Length - 1));
                break;
            case "screenshot":
                RoomCamera camera = RoomController.Instance.PrepRoomCamera;
                camera.SetRenderTarget(new RenderTexture(Screen.width, Screen.height, 24));
                camera.TakeScreenShot(words.Length > 1 ? words[1] : null);
                break;
            default:
                Host.Print("unknown command: " + words[0]);
                break;
        }
    }

    private static float Number(string[] words, int index)
    {
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }

    private static void MoveTo(float x, float y)
    {
        Host.SetPointer(x, y);
    }

    /// <summary>
    /// Presses at the pointer, moves in small steps with the button held, and releases at the end.
    /// </summary>
    private static void Drag(float x, float y)
    {
        Host.SetMouseButton(true);
        Host.Step();
        Vector2 target = new Vector2(x, y);
        while ((Vector2)Input.mousePosition != target)
        {
            Vector2 pointer = Input.mousePosition;
            Vector2 delta = target - pointer;
            Vector2 next = delta.magnitude <= DRAG_STEP ? target : pointer + delta / delta.magnitude * DRAG_STEP;
            MoveTo(next.x, next.y);
            Host.Step();
        }
        Host.Step();
        Host.SetMouseButton(false);
        Host.Step();
    }

    /// <summary>
    /// The state of every active object of that name, or of the game: "state", "scenes".
    /// </summary>
    private static void Print(string name)
    {
        if (name == "state")
        {
            Host.Print(string.Format("day {0} part {1} saved position {2} suicide {3} outfit {4}", GameState.Day, GameState.Part, GameState.HasSavedPosition, GameState.SuicideSelected, PlayerManager.LastOutfit));
            return;
        }
        if (name == "scenes")
        {
            StringBuilder scenes = new StringBuilder("scenes:");
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                scenes.Append(" " + UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
            }
            Host.Print(scenes + ", active " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            return;
        }
        GameObject go = GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
        if (go == null)
        {
            Host.Print(name + ": not found");
            return;
        }
        StringBuilder text = new StringBuilder(string.Format("{0}: position {1}", go.name, go.transform.position));
        foreach (Component component in go.GetComponents<Component>())
        {
            text.Append("; " + component.GetType().Name);
            if (component is Behaviour && !((Behaviour)component).enabled)
            {
                text.Append(" (disabled)");
            }
            if (component is Text)
            {
                text.Append(" \"" + ((Text)component).text + "\"");
            }
            if (component is UnityEngine.AI.NavMeshAgent)
            {
                UnityEngine.AI.NavMeshAgent agent = (UnityEngine.AI.NavMeshAgent)component;
                text.Append(string.Format(" at {0} to {1}", agent.nextPosition, agent.destination));
            }
            if (component is RoomCamera)
            {
                text.Append(" alpha " + ((RoomCamera)component).Alpha);
            }
            if (component is Camera)
            {
                text.Append(" size " + ((Camera)component).orthographicSize);
            }
            if (component is SpriteRenderer)
            {
                text.Append(" alpha " + ((SpriteRenderer)component).color.a);
            }
            if (component is Renderer && !(component is SpriteRenderer))
            {
                text.Append(" colour " + ((Renderer)component).material.color + " offset " + ((Renderer)component).material.mainTextureOffset);
            }
            if (component is RectTransform)
            {
                text.Append(" size " + ((RectTransform)component).sizeDelta);
            }
            if (component is Animator)
            {
                text.Append(" " + ((Animator)component).Describe());
            }
        }
        Host.Print(text.ToString());
    }
}
