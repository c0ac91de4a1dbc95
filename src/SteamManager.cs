using SoldeNix;
using UnityEngine;

/// <summary>
/// The platform's sign-in service is not rebuilt here; this plain stand-in only reports ready.
/// </summary>
public class SteamManager : MonoBehaviour, IManager
{
    public bool IsInitialized { get; private set; }

    public void Initialize(System.Action onComplete)
    {
        IsInitialized = true;
        onComplete();
    }
}
