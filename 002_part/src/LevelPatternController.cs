/*
 * Picks one collectable variant per container. Each distinct parent of a CollectableController
 * under this object is a container; all of its collectables are deactivated, then the one at the
 * index is activated.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPatternController : MonoBehaviour
{
    public int collectableIndex;
    public void UpdateCollectableType(int index) {
        collectableIndex = index;
        List<GameObject> containers = new List<GameObject>();
        // Including inactive children finds variants that are currently hidden.
        foreach(CollectableController collectable in transform.GetComponentsInChildren<CollectableController>(true)) {
            if (!containers.Contains(collectable.transform.parent.gameObject)) {
                containers.Add(collectable.transform.parent.gameObject);
            }
        }
        for (int i = 0; i < containers.Count; i++) {
            CollectableController[] list = containers[i].transform.GetComponentsInChildren<CollectableController>(true);
            foreach (CollectableController item in list) {
                item.gameObject.SetActive(false);
            }
            // Index 1 activates the second collectable; the index must be below the count in every
            // container.
            list[collectableIndex].gameObject.SetActive(true);
        }
    }
}
