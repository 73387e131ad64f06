/*
 * Base popup that shows one resource stack. Start finds the ResourceItem, ResourceType and
 * Description children by name. Show fills the item and the localized resource name from
 * GameplayManager.SelectedResourceItem, which must be set before Show is called. Subclasses write
 * the description text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupResourceItem : Popup {
    protected ResourceItem _resourceItem;
    protected Text _resourceType;
    protected Text _description;

    override protected void Start()
    {
        base.Start();
        Transform t = transform.Find("ResourceItem");
        // ResourceItem and ResourceType are optional and are skipped when absent. The Description
        // child has no null check, so it must exist.
        if (t != null)
        {
            _resourceItem = t.GetComponent<ResourceItem>();
            _resourceItem.gameObject.SetActive(true);
        }

        t = transform.Find("ResourceType");
        if (t != null)
        {
            _resourceType = t.GetComponent<Text>();
        }

        t = transform.Find("Description");
        _description = t.GetComponent<Text>();
    }

    override public void Show()
    {
        base.Show();

        if (_resourceItem != null)
        {
            _resourceItem.Init(null, GameplayManager.Instance.SelectedResourceItem.Resource.Type, GameplayManager.Instance.SelectedResourceItem.Tons);
        }

        if(_resourceType != null)
        {
            _resourceType.text = LanguageDictionary.Instance.GetResourceName(GameplayManager.Instance.SelectedResourceItem.Resource.Type.ToString());
        }
    }
}
