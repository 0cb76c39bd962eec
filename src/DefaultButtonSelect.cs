/*
 * On enable, selects a chosen button in the EventSystem when a gamepad is connected, so menus can
 * be navigated with a controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DefaultButtonSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject ButtonToDefaultSelect;

    private void OnEnable()
    {
        // Sets ButtonToDefaultSelect as EventSystem.selectedObject whenever disabled object is Enabled.
        // EventSystem.selectedObject is used for selecting the currently selected GameObject in the UI Canvas

        // We want to select a default button to manage controller (gamepad) controls when a menu is opened
        // We don't to set this when a menu is opened in mouse / keyboard mode because the highlight is pretty ugly

        // This script is assigned to all objects with menus inside so that the system is automatic

        if (PlayerInputs.GamepadIsActive())
        {
            EventSystem.current.SetSelectedGameObject(ButtonToDefaultSelect);
        }
    }
}
