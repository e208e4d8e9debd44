/*
 * Runs the garage screen. It swaps the game and garage cameras on show and hide, feeds the car
 * list, and reacts to each selection by toggling the Buy and Use buttons. The player's active car
 * is shown in a separate slot. Awake wires the list before OnBeforeShowScreen fills it, because
 * filling clicks the current car and needs the callback. Clones shown in that slot are cached per
 * skin id and reused.
 */
using System;
using ConfigData;
using UnityEngine;
using UnityEngine.UI;

using GarageCarsDict = System.Collections.Generic.Dictionary<int, UnityEngine.GameObject>;

public class GarageScreenUI : MonoBehaviour
{
    [SerializeField] private RawImage background;
    [SerializeField] private Camera gameCamera;
    [SerializeField] private Camera garageCamera;
    [SerializeField] private Transform currentCarRoot;
    [SerializeField] private SelectableUI buyButton;
    [SerializeField] private SelectableUI useButton;
    [SerializeField] private CarsControllerUI carsController;

    private CarItemUI selectedCar;
    private GameObject currentCarGO;
    private GarageCarsDict cachedSelectedCars = new GarageCarsDict();

    void Awake()
    {
        carsController.Init();
        carsController.SetOnCarSelectedCallback(OnCarSelectedCallback);
    }

    public void TakeRenderFromCamera()
    {
        background.texture = Utils.GetRenderedTexture(gameCamera);
    }

    public void OnHideScreen()
    {
        garageCamera.enabled = false;
        gameCamera.enabled = true;
        carsController.hasAppeared = false;
    }

    public void OnBeforeShowScreen()
    {
        carsController.SetCarsList(ConfigData.Current.CarSkinsConfig.CarSkinsList);
    }

    public void OnShowScreen()
    {
        garageCamera.enabled = true;
        gameCamera.enabled = false;
        carsController.hasAppeared = true;
        carsController.MoveTo(GameData.Instance.CarSkinId);
    }

    private void OnCarSelectedCallback(CarItemUI selected)
    {
        // Picking the car that is already selected changes nothing.
        if(selectedCar != null && selected.carSkin.SkinId.Equals(selectedCar.carSkin.SkinId))
        {
            return;
        }

        if(selectedCar != null)
        {
            selectedCar.SetSelection(false);
        }

        selectedCar = selected;
        selectedCar.SetSelection(true);

        // The player's current skin needs no button; it is only shown in the main slot.
        if(GameData.Instance.CarSkinId == selectedCar.carSkin.SkinId)
        {
            useButton.Active = false;
            buyButton.Active = false;
            SetCurrentCar();
            return;
        }

        selectedCar.SetCurrent(false);

        var unlocked = GameData.Instance.AvailableCarSkins.Contains(selectedCar.carSkin.SkinId);

        useButton.Active = unlocked;
        buyButton.Active = !unlocked;

        if(!unlocked)
        {
            // Buy appears for every locked car but is clickable only when the player can afford
            // the price.
            buyButton.Interactable = GameData.Instance.HasEnoughCoins(selectedCar.carSkin.SkinPrice);
        }

        carsController.MoveTo(selectedCar.carSkin.SkinId);
    }

    private void SetCurrentCar()
    {
        GameObject car;

        // The first time a skin is shown, its preview model is cloned into currentCarRoot and
        // cached; later calls reuse and reactivate that clone.
        if (!cachedSelectedCars.ContainsKey(selectedCar.carSkin.SkinId))
        {
            car = Instantiate(selectedCar.carGO, currentCarRoot, false);
            cachedSelectedCars.Add(selectedCar.carSkin.SkinId, car);
        }
        else
        {
            car = cachedSelectedCars[selectedCar.carSkin.SkinId];
        }

        // The previously shown car is hidden so only one car sits in the slot.
        if(currentCarGO != null)
        {
            currentCarGO.SetActive(false);
        }

        if (!car.activeSelf)
        {
            car.SetActive(true);
        }

        currentCarGO = car;
    }

    public void Buy()
    {
        // After this guard, the steps clear the old current marker, charge the price, unlock and
        // equip the skin and hide its price. Saving then happens through ApplySelectedCar.
        if(selectedCar == null)
        {
            return;
        }
        // Looks up the list item at the position equal to the stored skin id.
        var oldSelected = carsController.GetCar(GameData.Instance.CarSkinId);

        if(oldSelected != null)
        {
            oldSelected.SetCurrent(false);
        }

        GameData.Instance.DeductCoins(selectedCar.carSkin.SkinPrice);
        GameData.Instance.UnlockSkinId(selectedCar.carSkin.SkinId);
        GameData.Instance.SetSkinId(selectedCar.carSkin.SkinId);
        selectedCar.SetPrice(0);
        buyButton.Active = false;
        ApplySelectedCar();
    }

    public void Use()
    {
        var oldSelected = carsController.GetCar(GameData.Instance.CarSkinId);

        if(oldSelected != null)
        {
            oldSelected.SetCurrent(false);
        }

        GameData.Instance.SetSkinId(selectedCar.carSkin.SkinId);
        ApplySelectedCar();
    }

    private void ApplySelectedCar()
    {
        selectedCar.SetCurrent(true);
        SetCurrentCar();
        useButton.Active = false;
        GameData.Instance.Save();
    }
}
