/*
 * Keeps reusable copies of one prefab; a copy counts as free while it is inactive in the
 * hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pooler
{
    public GameObject pooledObject;
    public int pooledAmount;
    public List<GameObject> pooledObjects;

    public bool willGrow = true;


    /// <summary>
    /// Creates pooledAmount inactive copies; with no prefab assigned it leaves pooledObjects as it
    /// was.
    /// </summary>
    public void Start()
    {
        if (pooledObject)
        {
            pooledObjects = new List<GameObject>();
            for (int i = 0; i < pooledAmount; i++)
            {
                GameObject obj = GameObject.Instantiate(pooledObject);
                obj.SetActive(false);
                pooledObjects.Add(obj);
            }
        }
    }

    /// <summary>
    /// Returns the first free copy without activating it, else a new copy when willGrow is set,
    /// else null.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }

        if (willGrow)
        {
            GameObject obj = GameObject.Instantiate(pooledObject);
            pooledObjects.Add(obj);
            return obj;
        }

        return null;
    }
}
