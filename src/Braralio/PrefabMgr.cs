/*
 * Creates UI objects from prefabs fetched by path through Loader.inst, and destroys them again.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Braralio {
  public class PrefabMgr {
    public GameObject CreateInstance (string prefabPath, Transform parent) {
      var prefab = Loader.inst.GetPrefab(prefabPath);
      if (prefab == null) {
        throw new Exception(string.Format("Prefab [{0}] is not exist", prefabPath));
      }
      // Both the prefab and the new instance need a RectTransform, because pivot and
      // anchoredPosition are copied from it after reparenting.
      var genSource = prefab.GetComponent<RectTransform>();

      var obj = GameObject.Instantiate(prefab);
      var rect = obj.GetComponent<RectTransform>();
      rect.transform.SetParent(parent);
      rect.pivot = genSource.pivot;
      rect.anchoredPosition = genSource.anchoredPosition;
      // Reusing the prefab name drops the "(Clone)" suffix that Unity's Instantiate adds.
      obj.name = prefab.name;
      obj.SetActive(true);
      return obj;
    }

    public void DestroyInstance (GameObject inst) {
      GameObject.Destroy(inst);
    }
  }
}
