/*
 * Opens one menu by name and deactivates every other menu in the list.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    [System.Serializable]
    public struct Menu
    {
        public string menuName;
        public GameObject menuObject;
    }

    public Menu[] menus;

    public void OpenMenu(string menuName)
    {
        bool menuFound = false;
        // Every entry with a matching name is activated, including duplicates. If no name matches,
        // every menu ends up closed and the name is logged.
        foreach (Menu menu in menus)
        {
            if (menu.menuName == menuName)
            {
                menu.menuObject.SetActive(true);
                menuFound = true;
            }
            else
            {
                menu.menuObject.SetActive(false);
            }
        }

        if (!menuFound)
        {
            Debug.Log("Cannot find menu \"" + menuName + "\"");
        }
    }

}
