/*
 * Copies each float passed to OnTextChanged into _textPublic as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextChanged : MonoBehaviour {

    public Text _textPublic;

	public void OnTextChanged (float value) {
        _textPublic.text = value.ToString();
    }
}
