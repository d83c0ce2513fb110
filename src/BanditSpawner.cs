using UnityEngine;

/// <summary>
/// Sends a bandit beside the engine once spawnInterval has passed since lastSpawned.
/// </summary>
public class BanditSpawner : MonoBehaviour
{
    public SteamEngine Engine;
    public float spawnInterval;
    public float xOffset;
    public float lastSpawned;

    void Update()
    {
        if (Time.time - lastSpawned >= spawnInterval)
        {
            lastSpawned = Time.time;
            GameObject bandit = PoolManager.Instance.BanditPooler.GetPooledObject();
            bandit.transform.position = Engine.transform.position + new Vector3(xOffset, 0, 0);
            bandit.SetActive(true);
        }
    }
}
