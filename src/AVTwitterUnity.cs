/***
 * Monobehaviour class to handle Twitter login and such stuff
 ***/

using UnityEngine;

#if UNITY_IPHONE
#endif

public abstract class AVTwitterUnity : MonoBehaviour
{
    public abstract void Login();

    public abstract bool IsLoggedIn();
    public abstract void PostMessage(string msg);

    static AVTwitterUnity m_Instance = null;

    public static AVTwitterUnity Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject().AddComponent<AVTwitterUnityAndroid>();
            }
            return m_Instance;
        }
    }
}
