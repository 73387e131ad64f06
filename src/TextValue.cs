using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating "+n" or "-n" beside a gauge; several appear one after the other and fade away.
/// </summary>
public class TextValue : MonoBehaviour
{
    public Text Text;
    public float Delay = 0.1f;
    public float Duration = 1f;
    public float Speed = 40f;

    public void InitTextValue(int value, int index)
    {
        Text.text = value > 0 ? "+" + value : value.ToString();
        StartCoroutine(Float(index * Delay));
    }

    private IEnumerator Float(float delay)
    {
        Text.enabled = false;
        yield return new WaitForSeconds(delay);
        Text.enabled = true;
        float end = Time.time + Duration;
        while (Time.time < end)
        {
            transform.Translate(new Vector3(0, Speed * Time.deltaTime, 0));
            yield return null;
        }
        Destroy(gameObject);
    }
}
