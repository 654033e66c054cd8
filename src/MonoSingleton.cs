/*
 * Finds a scene object of type T with FindObjectOfType on the first access to Instance and caches
 * it. While none exists, Instance stays null and the search is retried.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
            }

            return _instance;
        }
    }
}
