/*
 * Deactivates the parent of this component's object, which also hides this object along with it.
 */
using UnityEngine;

public class CloseParentPanel : MonoBehaviour
{
    public void CloseParent()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
