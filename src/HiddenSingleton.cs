using UnityEngine;

/// <summary>
/// The scene's one T, or a new hidden GameObject holding one.
/// </summary>
public class HiddenSingleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    public static T Instance
    {
        get
        {
            T instance = FindObjectOfType<T>();
            if (instance == null)
            {
                instance = new GameObject("[" + typeof(T).Name + "]").AddComponent<T>();
            }
            return instance;
        }
    }
}
