using UnityEngine;

/// <summary>
/// The marker shown where the player was sent to walk.
/// </summary>
public class ClickToMoveEffectController : MonoBehaviour
{
    public void Pulse(Vector3 point)
    {
        transform.position = point;
        gameObject.SetActive(true);
    }
}
