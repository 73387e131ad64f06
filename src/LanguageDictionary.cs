using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's texts in the player's language, read from Resources/Text/Dictionary/{language}, by
/// category ("interface", "technologyName", "technologyDesc", "resourceName", "resourceDesc",
/// "tutorial") and key.
/// </summary>
public class LanguageDictionary : MonoBehaviour
{
    public static LanguageDictionary Instance;

    private JSONNode _texts;

    public void OnEnable()
    {
        Instance = this;
        IEnumerator loading = RefreshDictionary();
        while (loading.MoveNext())
        {
        }
    }

    /// <summary>
    /// Loads the texts of Parameters.Language.
    /// </summary>
    public IEnumerator RefreshDictionary()
    {
        string file = "Text/Dictionary/" + GameplayManager.Instance.Parameters.Language;
        _texts = JSON.Parse(Resources.Load<TextAsset>(file).text);
        yield return null;
    }

    /// <summary>
    /// Null when the category has no such key.
    /// </summary>
    public string GetValue(string category, string key)
    {
        string value = _texts[category][key].Value;
        return value == string.Empty ? null : value;
    }

    /// <summary>
    /// The interface text of the key (the key itself when missing), formatted with the arguments
    /// when there are some.
    /// </summary>
    public string GetInterfaceDesc(string key, params object[] args)
    {
        string text = GetValue("interface", key) ?? key;
        return args.Length > 0 ? string.Format(text, args) : text;
    }

    public string GetTechnologyName(string abbreviation)
    {
        return GetValue("technologyName", abbreviation) ?? abbreviation;
    }

    public string GetTechnologyDesc(string abbreviation)
    {
        return GetValue("technologyDesc", abbreviation) ?? abbreviation;
    }

    public string GetResourceName(string resourceType)
    {
        return GetValue("resourceName", resourceType) ?? resourceType;
    }

    public string GetResourceDesc(string resourceType)
    {
        return GetValue("resourceDesc", resourceType) ?? resourceType;
    }
}
