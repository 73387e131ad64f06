/*
 * Sizes a scroll area's LayoutElement to its first child's height, capped per platform, and shows
 * the scrollbar only when the content overflows. A popup calls PopupEnabled after filling the
 * content, and the next Update measures once and clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class AdaptScrollRect : MonoBehaviour
{
    public Scrollbar Scrollbar;
    
    public float MaxHeightComputer;
    public float MaxHeightMobile;

    private LayoutElement _layoutElement;
    private RectTransform _rectChild;
    private bool _isPopupEnabled = false;
    
    void Start ()
    {
        _layoutElement = GetComponent<LayoutElement>();
        // The content must be child 0 with a RectTransform, and Start must run before the first
        // flagged Update.
        _rectChild = transform.GetChild(0).GetComponent<RectTransform>();
    }

    public void PopupEnabled()
    {
        _isPopupEnabled = true;
    }

	void Update ()
	{
		if (_isPopupEnabled)
		{
		    _isPopupEnabled = false;

            float maxHeight = 0f;
            
            if (GameplayManager.IsMobile())
            {
                maxHeight = MaxHeightMobile;
            }
            else
            {
                maxHeight = MaxHeightComputer;
            }

            // For example, a child 800 tall with a cap of 600 gives a preferred height of 600 and
            // shows the scrollbar; a child 400 tall gives 400 and hides it.
            _layoutElement.preferredHeight = Mathf.Min(_rectChild.sizeDelta.y, maxHeight);          

            if (Scrollbar != null)
            {
                if (_rectChild.sizeDelta.y > maxHeight)
                {
                    Scrollbar.gameObject.SetActive(true);
                }
                else
                {
                    // When everything fits, the scrollbar and content are reset to the start
                    // before the scrollbar is hidden.
                    Scrollbar.value = 0;
                    _rectChild.anchoredPosition = Vector2.zero;
                    Scrollbar.gameObject.SetActive(false);
                }
            }
		}


	}
}
