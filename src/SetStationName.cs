/*
 * Writes a fresh random station name each time the object is enabled, if a name manager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetStationName : MonoBehaviour
{
    public Text StationName;

    public void OnEnable()
    {
        if (StationNamesManager.Instance)
        {
            StationName.text = StationNamesManager.Instance.names.GetCombinedStationName();
        }
    }
}
