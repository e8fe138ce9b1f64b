/*
 * Reuses copies of one prefab under this pool's object. Spawn takes the oldest despawned copy or
 * clones the prefab, activates it and returns its component of type T. Despawn deactivates a
 * spawned copy and keeps it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool : MonoBehaviour {
    public GameObject prefab;

    private readonly List<GameObject> spawned = new List<GameObject>();
    private readonly List<GameObject> despawned = new List<GameObject>();

    public T Spawn<T>() {
        GameObject instance;

        if(despawned.Count > 0) {
            instance = despawned[0];
            despawned.RemoveAt(0);
        } else {
            instance = Instantiate(prefab, transform);
        }

        spawned.Add(instance);
        instance.SetActive(true);

        return instance.GetComponent<T>();
    }

    public void Despawn(Component component) {
        // Objects this pool did not spawn, or has already taken back, are ignored.
        if(spawned.Remove(component.gameObject)) {
            component.gameObject.SetActive(false);
            despawned.Add(component.gameObject);
        }
    }

    public void DespawnAll() {
        foreach(var instance in spawned.ToArray()) {
            Despawn(instance.transform);
        }
    }
}
