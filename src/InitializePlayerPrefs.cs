/*
 * Writes the defaults from Options.sliderValues into PlayerPrefs for keys not yet saved, and can
 * optionally wipe all saved prefs first. CameraController reads these keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitializePlayerPrefs : MonoBehaviour
{
    [SerializeField]
    private bool resetPlayerPrefsOnStart;

    private void Start()
    {
        if (resetPlayerPrefsOnStart)
        {
            PlayerPrefs.DeleteAll();
        }

        foreach (KeyValuePair<string, float> keyValuePair in Options.sliderValues)
        {
            // Values the player has already saved are kept.
            if (!PlayerPrefs.HasKey(keyValuePair.Key))
            {
                PlayerPrefs.SetFloat(keyValuePair.Key, keyValuePair.Value);
            }
        }
    }
}
