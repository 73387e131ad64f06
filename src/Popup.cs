using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup: Show activates it, plays its show animation and loads its info; Hide plays its hide
/// animation, at whose end the animation calls EndHide, which leaves it hidden.
/// </summary>
public class Popup : MonoBehaviour
{
    /// <summary>
    /// The text that Show(text) sets, when the popup has one.
    /// </summary>
    public Text Text;

    protected Animator _animator;
    protected bool _infoLoaded;
    private bool _shown;

    public bool IsVisible { get; private set; }

    public virtual void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// A popup is set up with the scene, then hidden until it is shown.
    /// </summary>
    protected virtual void Start()
    {
        if (!_shown)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        IsVisible = true;
        _shown = true;
        _infoLoaded = false;
        if (_animator != null)
        {
            _animator.ResetTrigger("Hide");
            _animator.SetTrigger("Show");
        }
        LoadInfo();
    }

    public virtual void Show(string text)
    {
        Text.text = text;
        Show();
    }

    public virtual void Hide()
    {
        IsVisible = false;
        if (_animator != null && gameObject.activeInHierarchy)
        {
            _animator.ResetTrigger("Show");
            _animator.SetTrigger("Hide");
        }
        else
        {
            EndHide();
        }
    }

    protected virtual void LoadInfo()
    {
    }

    /// <summary>
    /// A hide cut short by its view going away (the animation cannot end there) ends at once.
    /// </summary>
    private void OnDisable()
    {
        if (!IsVisible && gameObject.activeSelf)
        {
            EndHide();
        }
    }

    /// <summary>
    /// End of the hide animation.
    /// </summary>
    public virtual void EndHide()
    {
        Deactivate();
        gameObject.SetActive(false);
    }

    public virtual void Deactivate()
    {
    }

    protected virtual void OnRectTransformDimensionsChange()
    {
    }
}
