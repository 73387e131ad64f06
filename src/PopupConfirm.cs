/*
 * Confirmation popup. Show stores an action, and Confirm hides the popup and then runs that
 * action, while Cancel only hides it. The overload without text shows the localized
 * confirmationText.
 */
using System;
using UnityEngine;

public class PopupConfirm : Popup {

    private System.Action _delegateAction;

    public void Show(string text, System.Action delegateAction)
    {
        base.Show(text);
        _delegateAction = delegateAction;
    }
    public void Show(System.Action delegateAction)
    {
        base.Show(LanguageDictionary.Instance.GetInterfaceDesc("confirmationText"));
        _delegateAction = delegateAction;
    }

    public void Confirm()
    {
        Hide();
        _delegateAction();
    }
    public void Cancel()
    {
        Hide();
    }
}
