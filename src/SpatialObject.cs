/*
 * Stands for one object on the solar system map and shows its selection animation and popup when
 * tapped. Select confirms the object as the orbit target when it matches the player's orbit index.
 * Otherwise it marks the object as selected, hides any other selection and places the popup at the
 * object's x position. Show turns on the 2D render, the 3D render or both, depending on the
 * object's type.
 */
using System;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using UnityEngine.UI;

public class SpatialObject : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public Animator Selection;
        public Transform Render2D;
        public Transform Render3D;
        public RectTransform Rect;
    }

    public UI ui;
    public SpatialObjectInfo Info;

    public void Select()
    {
        // A tap on the object the player already orbits goes straight to ChooseOrbitSpatialObject
        // and shows no selection.
        if (GameplayManager.Instance.Player.IndexOrbitSpatialObject == Info.Index)
        {
            GameplayManager.Instance.Player.SelectedSpatialObjectInfo = Info;
            View.Instance.SolarSystemView.ChooseOrbitSpatialObject();
        }
        else
        {
            ShowSelection();    
        }
    }

    public void ShowSelection()
    {
        // A different object selected earlier is cleared through the view first.
        if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo != null && GameplayManager.Instance.Player.SelectedSpatialObjectInfo != Info)
        {
            View.Instance.SolarSystemView.HideSelection();
        }
            
        // The animator bool is set only when the object is active in the hierarchy, but the
        // selection is stored either way.
        if (gameObject.activeInHierarchy)
        {
            ui.Selection.SetBool("Selected", true);
        }
        
        GameplayManager.Instance.Player.SelectedSpatialObjectInfo = Info;
        SolarSystemView.Instance.ui.PopupSpatialObject.PositionX = ui.Rect.transform.position.x;
        SolarSystemView.Instance.ShowPopup();
        SoundReference.Instance.PlayTouchPlanet();
    }

    public void HideSelection(bool deselectObject = true)
    {
        // Clears the animation only while the solar system view is the current view.
        if (gameObject.activeInHierarchy && View.Instance.CurrentView == View.Instance.SolarSystemView.transform)
        {
            ui.Selection.SetBool("Selected", false);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Ships and stations turn on Render2D and leave Render3D as it was; stars show both; every
        // other type shows only Render3D.
        if (Info.Type == SpatialObjectType.AbandonedSpaceShip
            || Info.Type == SpatialObjectType.SpaceStation
            || Info.Type == SpatialObjectType.SpaceStationLegacy)
        {
            ui.Render2D.gameObject.SetActive(true);
        }
        else if (Info.Type == SpatialObjectType.Star)
        {
            ui.Render2D.gameObject.SetActive(true);
            ui.Render3D.gameObject.SetActive(true);
        }
        else
        {
            ui.Render2D.gameObject.SetActive(false);
            ui.Render3D.gameObject.SetActive(true);   
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
