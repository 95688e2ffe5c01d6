/*
 * Copies every child of an archetype object into each child of this object. It then moves each
 * child to the archetype's local position and sets its Image to native size. Start fills both
 * child arrays, so PrefabChildMake must be called after Start. Calling it again adds another set
 * of copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class FurniturePrefab : MonoBehaviour
{
    public GameObject archyType;

    public Transform[] archyChilds;

    public Transform[] prefabs;

    void Start()
    {
        prefabs = transform.GetChildAll();
        archyChilds = archyType.transform.GetChildAll();
    }

    void Update()
    {

    }

    public void PrefabChildMake()
    {
        var prefabsLenghth = prefabs.Length;
        for (int a = 0; a < prefabsLenghth; a++)
        {
            var archyLength = archyChilds.Length;
            for (int b = 0; b < archyLength; b++)
            {
                // Each copy is parented to the target child, so every target ends up with the
                // archetype's full set of children.
                Instantiate(archyChilds[b], prefabs[a].transform);
            }

            prefabs[a].transform.localPosition = archyType.GetComponent<RectTransform>().localPosition;
            prefabs[a].GetComponent<Image>().SetNativeSize();
        }
    }
}
