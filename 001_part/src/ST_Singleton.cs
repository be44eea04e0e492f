/*
 * Base for MonoBehaviours that should exist once: GetInstance caches the first object of the type
 * it finds, and Awake destroys any other GameObject carrying the type. The surviving instance runs
 * Initialize and is kept across scene loads.
 */
using UnityEngine;

public abstract class ST_Singleton<T_TYPE> : MonoBehaviour where T_TYPE : ST_Singleton<T_TYPE>
{
    private static T_TYPE sInstance = null;

    public static T_TYPE GetInstance()
    {
        if (sInstance == null)
        {
            // FindObjectOfType searches only active loaded objects and returns null when there is
            // none.
            sInstance = FindObjectOfType(typeof(T_TYPE)) as T_TYPE;
        }
        return sInstance;
    }

    protected abstract void Initialize();

    private void Awake()
    {
        T_TYPE tInstance = GetInstance();
        if (tInstance == null)
        {
            tInstance = this as T_TYPE;
        }

        // The whole GameObject of a duplicate is destroyed, not just this component.
        if (tInstance != (this as T_TYPE))
        {
            Destroy(gameObject);
            return;
        }

        sInstance = tInstance;
        Initialize();
        DontDestroyOnLoad(gameObject);
    }
}
