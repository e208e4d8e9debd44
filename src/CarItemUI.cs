/*
 * Shows one car in the car-selection scroll list. It loads a car prefab by skin id and places a
 * frozen preview copy under its root. It also toggles the selection, current-car and price
 * indicators, and reports clicks through one callback. Clicks from the pointer and clicks
 * triggered from code both end in that callback.
 */
using System;
using ConfigData;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CarItemUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Transform carRoot;
    [SerializeField] private Image selectionIndicator;
    [SerializeField] private Image currentCarIndicator;
    [SerializeField] private PriceUI priceBlock;

    private Action<CarItemUI> onClick;

    public GameObject carGO { get; private set; }
    public CarSkin carSkin { get; private set; }

    /// <summary>
    /// Mirrors the object's hierarchy activity; the setter calls SetActive only when the requested
    /// state differs from activeInHierarchy.
    /// </summary>
    public bool Active
    {
        get => gameObject.activeInHierarchy;
        set
        {
            if (gameObject.activeInHierarchy != value)
                gameObject.SetActive(value);
        }
    }

    public void SetOnClickCallback(Action<CarItemUI> onClickCallback)
    {
        onClick = onClickCallback;
    }

    public void SetCar(CarSkin carSkin)
    {
        // The prefab must sit in a Resources folder at this path; if it is missing, a warning is
        // logged and the item keeps its previous skin and model.
        var prefab = Resources.Load<GameObject>("Players/MoarSkins/PlayerCar_"+carSkin.SkinId);
        
        if (prefab == null)
        {
            Debug.LogWarning($"Car prefab with id: {carSkin.SkinId} has't been found");
            return;
        }
        
        this.carSkin = carSkin;
        
        if (carGO != null)
        {
            return;
        }

        carGO = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        carGO.transform.SetParent(carRoot, false);
        // Every object in the clone moves to layer 13, and its scripts, animators and trails are
        // switched off so the preview stays a still model.
        ChangeLayer(13, carGO.transform);
        DisableAllMonos(carGO);
        DisableAllAnimators(carGO);
        DisableAllTrails(carGO);
    }

    public void SetSelection(bool isSelected)
    {
        selectionIndicator.enabled = isSelected;
    }

    public void SetCurrent(bool isCurrent)
    {
        currentCarIndicator.enabled = isCurrent;
    }

    /// <summary>
    /// A price of zero means no purchase is needed, so the price block is hidden rather than
    /// showing 0.
    /// </summary>
    public void SetPrice(int price)
    {
        if (price == 0)
        {
            priceBlock.Hide();
            return;
        }
        
        priceBlock.Show();
        priceBlock.SetPrice(price);
    }

    private void DisableAllMonos(GameObject target)
    {
        var monos = target.GetComponentsInChildren<MonoBehaviour>();

        if (monos == null)
        {
            return;
        }

        foreach (var mono in monos)
        {
            mono.enabled = false;
        }
    }

    private void DisableAllAnimators(GameObject target)
    {
        var animators = target.GetComponentsInChildren<Animator>();

        if (animators == null)
        {
            return;
        }

        foreach (var animator in animators)
        {
            animator.enabled = false;
            animator.gameObject.SetActive(false);
        }

        // If an animator sat on the root, the loop above deactivated the whole clone; this turns
        // the root back on so the preview stays visible.
        if (!target.activeInHierarchy)
        {
            target.SetActive(true);
        }
    }

    /// <summary>
    /// Walks the hierarchy depth-first, setting the layer on this transform and then on each
    /// descendant.
    /// </summary>
    private void ChangeLayer(int targetLayer, Transform target)
    {
        target.gameObject.layer = targetLayer;
        
        if(target.childCount == 0)
            return; 
        
        foreach (Transform child in target.transform)
        {
            ChangeLayer(targetLayer, child);
        }
    }

    private void DisableAllTrails(GameObject target)
    {
        var trails = target.GetComponentsInChildren<TrailRenderer>();
        
        if (trails == null)
        {
            return;
        }
        foreach (var trail in trails)
        {
            trail.enabled = false;
        }
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        Click();
    }

    /// <summary>
    /// Called both from pointer clicks and directly by the list controller; does nothing until a
    /// callback has been set.
    /// </summary>
    public void Click()
    {
        if(onClick != null)
        {
            onClick(this);
        }
    }
}
