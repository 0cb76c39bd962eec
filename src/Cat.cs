/*
 * Networked interactable that, when Interact is called, spawns a display prefab as its child on
 * every client through a Mirror ClientRpc, waits five seconds, then destroys it the same way. The
 * _dummyMeowing flag ignores further interactions until the cycle ends.
 */
using Mirror;
using System.Collections;
using UnityEngine;

public class Cat : NetworkBehaviour, IInteractable
{
    [SerializeField]
    private GameObject DisplayObjectPrefab;

    [SerializeField]
    private BoxCollider boxCollider;

    private bool _dummyMeowing;
    private GameObject _objectInstance;

    public void Interact()
    {
        if (!_dummyMeowing)
        {
            StartCoroutine("DummyMeow");
        }
    }

    private IEnumerator DummyMeow()
    {
        // The flag is raised before spawning and cleared only after the destroy, so interactions
        // during the five seconds do nothing.
        _dummyMeowing = true;
        InstantiateTheObject();
        yield return new WaitForSeconds(5);
        DestroyTheObject();
        _dummyMeowing = false;
        yield return null;
    }

    #region Client RPC
    [ClientRpc]
    void InstantiateTheObject()
    {
        // Each client keeps its own reference. Parenting the instance to the cat makes it follow
        // the cat.
        _objectInstance = Instantiate(DisplayObjectPrefab, transform);
    }

    [ClientRpc]
    void DestroyTheObject()
    {
        Destroy(_objectInstance);
    }
    #endregion
}
