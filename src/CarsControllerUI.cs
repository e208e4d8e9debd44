/*
 * Builds and drives the horizontal car list. It keeps a pool of CarItemUI items in step with a
 * list of skins and computes one normalized scroll position per car. When a drag slows down, it
 * snaps the scroll view to the nearest car. Init must run before SetCarsList, because it creates
 * the item and position lists and hooks the scroll listener. Snapping only happens once
 * hasAppeared is set, and smooth moves run in a coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using ConfigData;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CarsControllerUI : MonoBehaviour
{
    [SerializeField] private CarItemUI carItemPrefab;
    [SerializeField] private ScrollRect carsScroll;

    [SerializeField] private float speedThreshold = 1;
    [SerializeField] private float moveDuration = 1;

    private List<CarItemUI> carItems;
    private Action<CarItemUI> onCarSelectedCallback;
    private List<CarSkin> cars;
    private List<float> carsPositions;
    private float carOffset;
    private float prevHSpeed;
    private bool isMoving;
    private Coroutine moveRoutine;
    
    public bool hasAppeared { get; set; }
    
    public void Init()
    {
        carItems = new List<CarItemUI>();
        carsPositions = new List<float>();
        carOffset = 0;
        prevHSpeed = 0;
        isMoving = false;
        hasAppeared = false;
        carsScroll.onValueChanged.AddListener(OnScrollValueChanged);
    }

    public CarItemUI GetCar(int index)
    {
        if(index < 0 || index >= carItems.Count)
        {
            return null;
        }

        return carItems[index];
    }

    public void SetOnCarSelectedCallback(Action<CarItemUI> onCarSelectedCallback = null)
    {
        this.onCarSelectedCallback = onCarSelectedCallback;
    }

    public void SetCarsList(List<CarSkin> carSkins)
    {
        cars = carSkins;
        // Positions are rebuilt before the items so that snapping uses the new car count.
        RefreshCarsPositions();
        RefreshList();
    }

    private void RefreshList()
    {
        // Items are pooled: missing ones are instantiated into the scroll content, surplus ones
        // are hidden rather than destroyed, and every used item is reconfigured below.
        if(cars.Count > carItems.Count)
        {
            AddNewItems(cars.Count - carItems.Count);
        }
        else if(carItems.Count > cars.Count)
        {
            HideUnusedItems(cars.Count);
        }

        for(var idx = 0; idx < cars.Count; idx++)
        {
            carItems[idx].SetOnClickCallback(onCarSelectedCallback);
            carItems[idx].SetCar(cars[idx]);
            // Skins already in the unlocked set get price 0, which hides their price block.
            var carPrice = GameData.Instance.AvailableCarSkins.Contains(cars[idx].SkinId) ? 0 : cars[idx].SkinPrice;
            carItems[idx].SetPrice(carPrice);
            carItems[idx].Active = true;
            var isSelected = idx == GameData.Instance.CarSkinId;
            carItems[idx].SetCurrent(isSelected);

            // The item matching the stored skin id is clicked so the selection callback runs as if
            // the player had picked it; every other item loses its highlight.
            if (isSelected)
            {
                carItems[idx].Click();
            }
            else
            {
                carItems[idx].SetSelection(false);
            }
        }
    }

    private void AddNewItems(int countToAdd)
    {
        for(var i = 0; i < countToAdd; i++)
        {
            var item = AddNewItem();
            carItems.Add(item);
        }
    }

    private CarItemUI AddNewItem()
    {
        return Instantiate(carItemPrefab, carsScroll.content,false);
    }

    private void HideUnusedItems(int usedItemsCount)
    {
        for(int idx = usedItemsCount; idx < carItems.Count; idx++)
        {
            carItems[idx].Active = false;
        }
    }

    public void MoveTo(int carIndex)
    {
        if(carIndex < 0 || carIndex >= carsPositions.Count)
        {
            return;
        }
        var targetPos = carsPositions[carIndex];
        MoveTo(targetPos);
    }

    private void MoveTo(float dest)
    {
        // Requests that arrive while a move is running are dropped, not queued.
        if(isMoving)
        {
            return;
        }
        
        moveRoutine = StartCoroutine(Movement(carsScroll.horizontalNormalizedPosition, dest));
    }

    private void OnScrollValueChanged(Vector2 value)
    {
        if(cars == null || !hasAppeared)
            return;

        
        var crntHSpeed = Mathf.Abs(carsScroll.velocity.x);
        // Snaps only while the scroll is slowing and its horizontal speed is under speedThreshold;
        // the inertia is cleared first so the scroll view does not fight the snap move.
        if(crntHSpeed < speedThreshold && prevHSpeed > crntHSpeed)
        {
            carsScroll.velocity = Vector2.zero;
            prevHSpeed = 0;
            MoveToClosest();
            return;
        }

        prevHSpeed = crntHSpeed;
    }

    private void MoveToClosest()
    {
        var closest = FindClosest(carsScroll.horizontalNormalizedPosition);
        MoveTo(closest);
    }

    private float FindClosest(float currPos)
    {
        // Floor picks the position at or before currPos, and the comparison below chooses between
        // it and the next one. For example, 0.3 with an offset of 0.25 gives index 1.
        var idx = Mathf.FloorToInt(currPos / carOffset);

        if(idx < 0)
        {
            idx = 0;
        }

        if(idx >= carsPositions.Count)
        {
            idx = carsPositions.Count - 1;
        }

        // The last position has no next neighbour to compare against.
        if(idx == cars.Count - 1)
        {
            return carsPositions[idx];
        }

        var startPos = carsPositions[idx];
        var nextPos = carsPositions[idx + 1];

        var prevDelta = currPos - startPos;
        var nextDelta = nextPos - currPos;

        // Ties go to the lower position. For example, 0.4 with an offset of 0.25 gives index 1 and
        // deltas 0.15 and 0.1, so 0.5 is returned.
        if(prevDelta <= nextDelta)
        {
            return carsPositions[idx];
        }

        return carsPositions[idx + 1];
    }

    private void RefreshCarsPositions()
    {
        carsPositions.Clear();

        // Spreads the cars evenly from 0 to 1; five cars give an offset of 0.25 and positions 0,
        // 0.25, 0.5, 0.75 and 1.
        carOffset = 1f / (cars.Count - 1);

        var position = 0f;

        for(var i = 0; i < cars.Count; i++)
        {
            carsPositions.Add(position);
            position += carOffset;
        }
    }

    private void StopMovement()
    {
        if(moveRoutine != null)
        {
            StopCoroutine(moveRoutine);
        }
    }

    private IEnumerator Movement(float src, float dest)
    {
        var innerTime = 0f;
        isMoving = true;

        while(innerTime < moveDuration)
        {
            innerTime += Time.deltaTime;
            // innerTime can pass moveDuration, but Mathf.Lerp clamps its factor to 1, so the last
            // frame lands exactly on dest.
            carsScroll.horizontalNormalizedPosition = Mathf.Lerp(src, dest, innerTime / moveDuration);
            yield return null;
        }

        isMoving = false;
    }
}
