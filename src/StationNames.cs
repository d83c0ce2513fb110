/*
 * Builds random station names by joining a random first half and second half with a space.
 */
using UnityEngine;

[System.Serializable]
public class StationNames
{
    [SerializeField]
    public string[] FirstHalfs;
    [SerializeField]
    public string[] SecondHalfs;

    public string GetCombinedStationName()
    {
        return GetCombinedStationName(100);
    }

    /// <summary>
    /// Draws again until the name is no longer than length, counting the space; two five-letter
    /// halves give 11.
    /// </summary>
    public string GetCombinedStationName(int length)
    {
        string name = string.Empty;

        while (name.Length > length || name.Length == 0)
        {
            name = string.Empty;
            name += FirstHalfs[Random.Range(0, FirstHalfs.Length)];
            name += " ";
            name += SecondHalfs[Random.Range(0, SecondHalfs.Length)];
        }
        return name;
    }
}
