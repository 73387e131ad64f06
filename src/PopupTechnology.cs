/*
 * Lists the player's known technologies in a pooled set of TechnologyBar rows, optionally with
 * build buttons for an empty slot. CreateTechnologyBar fills the pool first. Each Show variant
 * then starts LoadInfo, which activates one bar per known technology and asks AdaptScrollRect to
 * resize. EndHide calls Deactivate, which hides every bar so the next load starts with none shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupTechnology : Popup
{
    [Serializable]
    public class UI
    {
        public Transform Panel;
        public RectTransform PanelRectTransform;
        public GridLayoutGroup GridLayout;
        public Scrollbar Scrollbar;
        public AdaptScrollRect AdaptScrollRect;
        public List<TechnologyBar> TechnologyBar;
    }

    public UI ui;

    /// <summary>
    /// Creates the 26 pooled bars spread over frames, waiting a fixed update and a frame after
    /// each. LoadInfo indexes this pool, so it needs the pool filled and at most 26 known
    /// technologies.
    /// </summary>
    public System.Collections.IEnumerator CreateTechnologyBar()
    {
        for (var i = 0; i < 26; i++)
        {
            var technologyBar = Instantiate(RenderingReference.Instance.RenderingData.PrefabTechnologyBar.Reference).GetComponent<TechnologyBar>();
            technologyBar.transform.SetParent(ui.Panel, false);
            technologyBar.gameObject.SetActive(false);
            ui.TechnologyBar.Add(technologyBar);
            
            yield return new WaitForFixedUpdate();
            yield return null;
        }

        yield return null;
    }

    public override void Show()
    {
        base.Show();
        SoundReference.Instance.PlayTechWin();
    }

    public void ShowPopupNoBuildOptions()
    {
        Show();
        StartCoroutine(LoadInfo(false, null));
    }

    public void ShowPopupBuildOptions(EmptySlot parentSlot)
    {
        Show();
        StartCoroutine(LoadInfo(true, parentSlot));
    }

    public override void EndHide()
    {
        base.EndHide();
        Deactivate();
    }

    public override void Deactivate()
    {
        foreach (TechnologyBar technologyBar in ui.TechnologyBar)
        {
            technologyBar.gameObject.SetActive(false);
        }
    }

    public System.Collections.IEnumerator LoadInfo(bool showBuildButtons, EmptySlot parentSlot)
    {
        // A slot marked as prefab gets no content, and the coroutine ends after one frame.
        if (parentSlot != null && parentSlot.IsPrefab)
        {
            yield return null;
            yield break;
        }

        yield return null;
        
        var index = 0;
        
        //Size with build options or not
        if (showBuildButtons)
        {
            // Build mode widens both the popup and each grid cell by 200 to make room for the
            // build buttons.
            GetComponent<RectTransform>().sizeDelta = new Vector2(1005, 710);
            ui.GridLayout.cellSize = new Vector2(985, 100);
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(805, 710);
            ui.GridLayout.cellSize = new Vector2(785, 100);
        }

        //Technlogies
        foreach (var technologyType in GameplayManager.Instance.Player.ListKnownTechnologies)
        {
            var technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
            // Bars are taken from the pool in order, so the nth known technology uses bar n; bars
            // after the last known one stay hidden as Deactivate left them.
            var technologyBar = ui.TechnologyBar[index];

            technologyBar.gameObject.SetActive(true);
            technologyBar.Init(technology, showBuildButtons);

            ui.PanelRectTransform.anchoredPosition = Vector2.zero;
            ui.Scrollbar.value = 1;

            index++;
        }

        ui.PanelRectTransform.anchoredPosition = Vector2.zero;
        ui.Scrollbar.value = 1;
        // The scroll is reset to the top (value 1), and AdaptScrollRect measures the filled panel
        // on its next Update.
        ui.AdaptScrollRect.PopupEnabled();

        if (GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            TutorialView.Instance.ReadStep();
        }
        
        yield return null;
    }
}
