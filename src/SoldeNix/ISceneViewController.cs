namespace SoldeNix
{
    /// <summary>
    /// A scene's controller; SceneManager initialises it with the load data and waits for
    /// Initialized before the load completes.
    /// </summary>
    public interface ISceneViewController
    {
        bool Initialized { get; }

        void Initialize(object loadData);
    }
}
