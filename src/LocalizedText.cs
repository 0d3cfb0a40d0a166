/*
 * On Start, takes the current text of each attached TextMeshPro, TextMeshProUGUI, TextMesh or UI
 * Text as a key and replaces it with LocalizationManager's translation. The swap runs once, and a
 * missing key blanks the text outside debug mode.
 */
using UnityEngine;

public class LocalizedText : MonoBehaviour
{
    void Start()
    {
        var textMeshPro = GetComponent<TMPro.TextMeshPro>();
        if (textMeshPro != null)
        {
            textMeshPro.text = Singleton<LocalizationManager>.Instance.GetText(textMeshPro.text);
        }

        var textMeshProUGUI = GetComponent<TMPro.TextMeshProUGUI>();
        if (textMeshProUGUI != null)
        {
            textMeshProUGUI.text = Singleton<LocalizationManager>.Instance.GetText(textMeshProUGUI.text);
        }

        var textMesh = GetComponent<TextMesh>();
        if (textMesh != null)
        {
            textMesh.text = Singleton<LocalizationManager>.Instance.GetText(textMesh.text);
        }

        var uiText = GetComponent<UnityEngine.UI.Text>();
        if (uiText != null)
        {
            uiText.text = Singleton<LocalizationManager>.Instance.GetText(uiText.text);
        }
    }
}
