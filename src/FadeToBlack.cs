using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen to black, then runs the action.
/// </summary>
public class FadeToBlack : MonoBehaviour
{
    public Animator Animator;
    public float Duration = 1f;

    public void StartFadeToBlack(Action action)
    {
        gameObject.SetActive(true);
        Animator.Play("FadeToBlack");
        StartCoroutine(Fade(action));
    }

    private IEnumerator Fade(Action action)
    {
        yield return new WaitForSeconds(Duration);
        action();
    }
}
