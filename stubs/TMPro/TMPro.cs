// Stand-in for TextMeshPro: a text label and an input field whose Select and ActivateInputField
// make it the EventSystem's selected object.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public bool richText = true;
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
        public UnityEvent onEndEdit = new();

        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
        public void ActivateInputField() => Select();
    }
}
