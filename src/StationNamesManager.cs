/*
 * Exposes one StationNames table through a static Instance set in Awake.
 */
using UnityEngine;

public class StationNamesManager : MonoBehaviour
{
    public static StationNamesManager Instance;
    public StationNames names;

    private void Awake()
    {
        Instance = this;
    }
}
