/*
 * Instantiates the prefab as a child of newObjectParent, keeping its local transform values.
 */
using UnityEngine;

public class InstantiateViaButton : MonoBehaviour
{
    [SerializeField]
    GameObject PrefabToInstantiate;
    [SerializeField]
    Transform newObjectParent;

    public void InstantiateOnClick()
    {
        Instantiate(PrefabToInstantiate, newObjectParent);
    }
}
