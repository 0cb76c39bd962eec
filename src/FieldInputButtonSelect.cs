/*
 * On click, focuses a TextMeshPro input field. When editing ends, it waits one frame and then
 * selects this object in the EventSystem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class FieldInputButtonSelect : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField inputFieldToSelect;

    public void InputFieldSelectOnClick()
    {
        inputFieldToSelect.Select();
    }

    public void InputFieldOnEndEdit()
    {
        StartCoroutine("SelectGameObjectNextFrame");
    }

    IEnumerator SelectGameObjectNextFrame()
    {
        yield return null;

        EventSystem.current.SetSelectedGameObject(gameObject);

        yield return null;
    }
}
