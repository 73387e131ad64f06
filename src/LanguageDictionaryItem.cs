using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text of the interface that follows the player's language.
/// </summary>
[RequireComponent(typeof(Text))]
public class LanguageDictionaryItem : MonoBehaviour
{
    public string Category = "interface";
    public string Key;

    private void Start()
    {
        RefreshLanguage();
    }

    public void RefreshLanguage()
    {
        GetComponent<Text>().text = LanguageDictionary.Instance.GetValue(Category, Key) ?? Key;
    }
}
