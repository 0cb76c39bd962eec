/*
 * Destroys the assigned object when a UI button calls DestroyOnClick.
 */
using UnityEngine;

public class DestroyViaButton : MonoBehaviour
{
    [SerializeField]
    private GameObject objectToDestroy;

    public void DestroyOnClick()
    {
        Destroy(objectToDestroy);
    }
}
