using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Alien words in the game's phrases read as human words once the player knows them.
/// </summary>
public class AlienDictionnary : MonoBehaviour
{
    public static AlienDictionnary Instance;

    public void OnEnable()
    {
        Instance = this;
    }

    public string TranslateGamePhrase(string phrase)
    {
        bool decodeAll = DebugMode.Instance != null && DebugMode.Instance.DecodeAlienLanguage;
        return Regex.Replace(phrase, @"\w+", match =>
        {
            Word word = Data.Instance.Words.Find(w => w.Alien == match.Value);
            if (word != null && (decodeAll || GameplayManager.Instance.Player.ListKnownWords.Contains(word.Alien)))
            {
                return word.Human;
            }
            return match.Value;
        });
    }
}
