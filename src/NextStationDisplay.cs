/*
 * Each frame, shows the x distance to the station in thousands of units, and the station's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextStationDisplay : MonoBehaviour 
{
    public Text      text;
    public Text      nextStationName;
    public GameObject station;
    public SteamEngine Engine;

    private void LateUpdate () 
    {
        // Clamped at zero once the station is passed; 2500 units ahead shows 2.50.
        text.text = Mathf.Max (0, (station.transform.position.x - Engine.transform.position.x) / 1000).ToString ("F2");
        nextStationName.text = station.GetComponentInChildren<SetStationName>().StationName.text;
    }
}
