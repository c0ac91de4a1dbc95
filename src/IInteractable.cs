/// <summary>
/// A room object that reacts when the player clicks it.
/// </summary>
public interface IInteractable
{
    void OnObjectInteracted();
}
