/*
 * Keeps a list of instances of one prefab, parented to this object, and hands out one that is not
 * active in the hierarchy. Callers activate what they get and deactivate it to return it. When
 * none is free, the pool grows by growAmount if willGrow is set; otherwise GetPooledObject returns
 * null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A class for object pooling.
/// </summary>
public class ObjectPooler : MonoBehaviour {

    public GameObject pooledObject;
    public int pooledAmount = 20;
    public bool willGrow = true; // Pool can grow if required
    public int growAmount = 20; // How many objects the pool will grow by at a time

    /// <summary>
    /// Instances are only ever added; nothing removes or destroys them.
    /// </summary>
    private List<GameObject> pool;

    void Awake() {
        pool = new List<GameObject>();
        AddToPool(pooledAmount);
    }
    /// <summary>
    /// Return an instance that is not currently in use to the object that called it.
    /// </summary>
    /// <returns> An instance that is not currently in use. </returns>
    public GameObject GetPooledObject() {
        // i is declared outside the loop, so after a full scan it equals the old pool size, which
        // is the index of the first new instance. For example, with 20 instances all active,
        // growth adds indices 20 to 39 and index 20 is returned.
        int i = 0;
        for (; i < pool.Count; i++) {
            if (!pool[i].activeInHierarchy) {
                return pool[i];
            }
        }
        // Otherwise, check if the pool can grow
        if (willGrow) {
            AddToPool(growAmount);
            return pool[i];
        }
        return null;
    }
    /// <summary>
    /// Adds instances to the pool.
    /// </summary>
    /// <param name="amount"> The amount of objects to add. </param>
    void AddToPool(int amount) {
        int start = pool.Count;
        int end = pool.Count + amount;
        for (int i = start; i < end; i++) {
            pool.Add((GameObject)Instantiate(pooledObject));
            // Instances are parented under the pooler and start inactive, so they count as free.
            pool[i].transform.parent = transform;
            pool[i].SetActive(false);
        }
    }
    /// <summary>
    /// Disables all instances.
    /// </summary>
    public void DisableAll() {
        foreach (GameObject obj in pool) {
            obj.SetActive(false);
        }
    }
    /// <summary>
    /// Safely disables all instances, one frame later.
    /// </summary>
    public void SafeDisableAll() {
        StartCoroutine("DisableAtEndOfFrame");
    }
    /// <summary>
    /// Disables all instances in the pool one frame later.
    /// </summary>
    /// <returns> Disable all objects. </returns>
    IEnumerator DisableAtEndOfFrame() {
        // Disabling waits for the end of the current frame, so objects stay active for the rest of
        // that frame.
        yield return new WaitForEndOfFrame();
        DisableAll();
    }
    /// <summary>
    /// Gets the active objects.
    /// </summary>
    /// <returns> A list of active objects. </returns>
    public List<GameObject> GetActiveObjects() {
        List<GameObject> activeObjects = new List<GameObject>();
        // Returns a new list on each call, so changing it does not affect the pool.
        for (int i = 0; i < pool.Count; i++) {
            if (pool[i].activeInHierarchy) {
                activeObjects.Add(pool[i]);
            }
        }
        return activeObjects;
    }
}
