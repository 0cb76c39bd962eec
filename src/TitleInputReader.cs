/*
 * On the title screen, Back moves the UI selection from the name or code input field up to that
 * field's parent object. When neither field is selected, it leaves the join menu for the main
 * menu, as the join menu's Back button does.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class TitleInputReader : MonoBehaviour
{
    #region Settings
    [SerializeField]
    private GameObject JoinMenu;
    [SerializeField]
    private GameObject CodeNameInputObject;
    [SerializeField]
    private GameObject JoinCodeInputObject;

    private PlayerInput _playerInput;

    #endregion

    private void Start()
    {
        _playerInput = GetComponent<PlayerInput>();
    }

    private void OnBack(InputValue value)
    {
        if (PlayerInputs.Triggered(value))
        {
            GameObject currentObject = EventSystem.current.currentSelectedGameObject;
            // Compared by GameObject reference, so the serialized fields must be the very objects
            // the EventSystem selects.
            if (currentObject ==  CodeNameInputObject)
            {
                EventSystem.current.SetSelectedGameObject(CodeNameInputObject.transform.parent.gameObject);
            }
            else if (currentObject == JoinCodeInputObject)
            {
                EventSystem.current.SetSelectedGameObject(JoinCodeInputObject.transform.parent.gameObject);
            }
            else
            {
                JoinMenu.transform.parent.GetComponent<SteamLobby>().BackFromJoinMenuOnClick();
            }
        }
    }
}
