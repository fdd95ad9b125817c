/*
 * Each time it is enabled, fills a UI Text on this object or its children with the localized
 * string for textID through Language.GetText; an empty id leaves the text as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextIDHelper : MonoBehaviour
{
    public string textID;

    private void OnEnable()
    {
        if ((textID == null) || (textID == string.Empty))
        {
            return;
        }

        Text uiText = FindUIText();
        if (uiText != null)
        {
            uiText.text = Language.GetText(textID);
        }
    }

    private Text FindUIText()
    {
        // Checks this object first, then its active children.
        Text reference = GetComponentInChildren<Text>();
        if (reference == null)
        {
            reference = GetComponent<Text>();
        }

        return reference;
    }
}
