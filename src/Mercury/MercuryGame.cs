using System;

namespace Mercury
{
    /// <summary>
    /// Kept across levels; raises onSceneChanged with the index of each level loaded.
    /// </summary>
    public class MercuryGame : HiddenSingleton<MercuryGame>
    {
        public event Action<int> onSceneChanged;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void OnLevelWasLoaded(int level)
        {
            if (onSceneChanged != null)
            {
                onSceneChanged(level);
            }
        }
    }
}
