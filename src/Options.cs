/*
 * Fills the mouse sensitivity sliders from PlayerPrefs, falling back to the defaults in
 * sliderValues, and saves each slider's value when it changes. The defaults action writes every
 * default into PlayerPrefs, then reloads the sliders so that they match the stored values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
    [SerializeField] private Slider mouseSensitivityXSlider;
    [SerializeField] private Slider mouseSensitivityYSlider;
    public static string MOUSE_SENSITIVITY_X = "mouseSensitivityX";
    public static string MOUSE_SENSITIVITY_Y = "mouseSensitivityY";
    public static string RIGHT_STICK_SENSITIVITY_X = "rightStickSensitivityX";
    public static string RIGHT_STICK_SENSITIVITY_Y = "rightStickSensitivityY";
    /// <summary>
    /// Defaults keyed by PlayerPrefs key; the right-stick entries are written by
    /// DefaultSettingsConfirmOnClick though no slider here shows them.
    /// </summary>
    public static Dictionary<string, float> sliderValues = new()
    {
        { MOUSE_SENSITIVITY_X, 650 },
        { MOUSE_SENSITIVITY_Y, 20 },
        { RIGHT_STICK_SENSITIVITY_X, 650 },
        { RIGHT_STICK_SENSITIVITY_Y, 20 },
    };

    private void Start()
    {
        LoadValuesForAllSliders();
    }

    public void DefaultSettingsConfirmOnClick()
    {
        foreach (KeyValuePair<string, float> sliderValue in sliderValues)
        {
            PlayerPrefs.SetFloat(sliderValue.Key, sliderValue.Value);
        }
        LoadValuesForAllSliders();
    }

    public void OnSliderValueChangeMouseSensitivityX()
    {
        PlayerPrefs.SetFloat(MOUSE_SENSITIVITY_X, mouseSensitivityXSlider.value);
    }

    public void OnSliderValueChangeMouseSensitivityY()
    {
        PlayerPrefs.SetFloat(MOUSE_SENSITIVITY_Y, mouseSensitivityYSlider.value);
    }

    private float LoadSliderValue(string prefKey)
    {
        if (PlayerPrefs.HasKey(prefKey))
        {
            return PlayerPrefs.GetFloat(prefKey);
        }
        else
        {
            // The fallback is not saved here, so the key stays absent until a slider change or the
            // defaults action writes it.
            return sliderValues[prefKey];
        }
    }

    private void LoadValuesForAllSliders()
    {
        mouseSensitivityXSlider.value = LoadSliderValue(MOUSE_SENSITIVITY_X);
        mouseSensitivityYSlider.value = LoadSliderValue(MOUSE_SENSITIVITY_Y);
    }
}
