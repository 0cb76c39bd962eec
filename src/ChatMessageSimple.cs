/*
 * Shows one chat line and resizes the background panel's height to the text's height plus 8 units
 * of padding, keeping the panel's width.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChatMessageSimple : MonoBehaviour
{
    [SerializeField]
    private TMP_Text messageText;

    [SerializeField]
    private Image backgroundPanel;

    private const float PANEL_PADDING = 8;

    public void DisplayMessage(string message)
    {
        // Set the message text
        messageText.text = message;

        // Rebuilds the canvas layout now, so the text size read next is current this frame.
        Canvas.ForceUpdateCanvases();

        // Resize the background panel based on the size of the text
        float textHeight = messageText.GetComponent<RectTransform>().sizeDelta.y;
        // Example: a text height of 40 gives a panel height of 48.
        backgroundPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(
            backgroundPanel.GetComponent<RectTransform>().sizeDelta.x,
            textHeight + PANEL_PADDING);
    }
}
