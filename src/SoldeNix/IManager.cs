namespace SoldeNix
{
    /// <summary>
    /// A manager spawned by ManagerLocator; it calls onComplete once it is ready.
    /// </summary>
    public interface IManager
    {
        bool IsInitialized { get; }

        void Initialize(System.Action onComplete);
    }
}
