/*
 * Spawns the next piece of scenery when the player's collider enters this trigger. It takes a
 * rail, mountain, hills or sky object from the shared pools by type and places it mXOffset ahead
 * on x, at this object's height and depth.
 */
using UnityEngine;

public class RailSpawner : MonoBehaviour
{
    public float mXOffset;
    public SpawnType type;

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Spawn();
        }
    }
    public void Spawn()
    {
        GameObject go = null;

        switch (type)
        {
            case SpawnType.Rail:
                go = PoolManager.Instance.RailPooler.GetPooledObject();
                break;
            case SpawnType.Mountain:
                go = PoolManager.Instance.MountainPooler.GetPooledObject();
                break;
            case SpawnType.Hills:
                // The int overload excludes the upper bound, so each of the five hills pools has
                // an equal chance.
                int hillsIndex = Random.Range(0, 5);
                if (hillsIndex == 0)
                    go = PoolManager.Instance.HillsPooler1.GetPooledObject();
                else if (hillsIndex == 1)
                    go = PoolManager.Instance.HillsPooler2.GetPooledObject();
                else if (hillsIndex == 2)
                    go = PoolManager.Instance.HillsPooler3.GetPooledObject();
                else if (hillsIndex == 3)
                    go = PoolManager.Instance.HillsPooler4.GetPooledObject();
                else if (hillsIndex == 4)
                    go = PoolManager.Instance.HillsPooler5.GetPooledObject();
                break;
            case SpawnType.Sky:
                go = PoolManager.Instance.SkyPooler.GetPooledObject();
                break;
        }

        go.transform.position = new Vector3(transform.position.x + mXOffset, transform.position.y, transform.position.z);
        // Rotation is reset because pooled objects keep their old state; activating last means the
        // object is enabled already in place.
        go.transform.rotation = Quaternion.identity;
        go.SetActive(true);
    }
}
