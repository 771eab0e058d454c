/*
 * Holds every Manager found in the scene at Awake and lets others fetch one by type; managers call
 * GetManager in their Start, after this list is filled.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    public static Main Instance;
    private Manager[] managers;

    private bool _busyTime;
    public static bool busyTime
    {
        get => Instance._busyTime;
        set => Instance._busyTime = value;
    }

    private void Awake()
    {
        Instance = GetComponent<Main>();
        // By default, inactive objects are not found, so a manager that is disabled at Awake can
        // never be returned.
        managers = GameObject.FindObjectsByType<Manager>(FindObjectsSortMode.None);
    }
    void Start()
    {

    }

    void Update()
    {

    }

    public static T GetManager<T>() where T : Manager
    {
        foreach (var item in Instance.managers)
        {
            // Exact runtime type match: a subclass of T is not returned, and with no match the
            // result is null.
            if (item.GetType() == typeof(T))
            {
                return (T)item;
            }
        }
        return default;
    }
}
