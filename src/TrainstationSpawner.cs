using UnityEngine;

/// <summary>
/// Puts the next station stationDistance beyond the one the display shows, so the display and the
/// timer measure to the new one.
/// </summary>
public class TrainstationSpawner : MonoBehaviour
{
    public NextStationDisplay display;
    public float stationDistance;

    public void Spawn()
    {
        GameObject station = PoolManager.Instance.TrainstationPool.GetPooledObject();
        station.transform.position = display.station.transform.position + new Vector3(stationDistance, 0, 0);
        station.SetActive(true);
        display.station = station;
    }
}
