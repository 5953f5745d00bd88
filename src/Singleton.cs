/*
 * One shared instance of a MonoBehaviour: the one already in the scenes, else a new GameObject named
 * after the type that carries it. It is kept across scene loads.
 */
using UnityEngine;

public class Singleton<T> where T : MonoBehaviour
{
    private static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Object.FindObjectOfType<T>();
                if (s_Instance == null)
                {
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                Object.DontDestroyOnLoad(s_Instance.gameObject);
            }
            return s_Instance;
        }
    }
}
