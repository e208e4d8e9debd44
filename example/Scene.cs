/*
 * Builds the game's objects in code. Go makes a GameObject under an optional parent, Add attaches
 * a component and passes it with (field name, value) pairs to Engine.Set, New does both, and
 * NewButton adds a Button with an optional click action. Build runs the part builders in order,
 * keeps the handles the console commands need in public fields, and calls Engine.Start once every
 * object exists. OpenGarage, DailyCheck and DailyCollect drive the garage screen and the calendar;
 * DailyCollect works only after a DailyCheck that found a reward, which dailyReady records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene as the Unity scene would hold it, built in code with every script on it and
/// its serialized fields and inspector events wired; Build starts it.
/// </summary>
public class Scene
{
    public PlayerCar Car;
    public GameObject Jet;
    public GarageScreenUI GarageScreen;
    public ScrollRect CarsScroll;
    public CarsControllerUI Cars;
    public Camera GameCamera, GarageCamera;
    public MapLocationButtonUI1[] WorldButtons;
    public DaysController Days;
    public GameObject NoAdsButton;
    public Rotator Rotator;
    /// <summary>
    /// Set by DailyCheck and cleared as soon as a collect starts.
    /// </summary>
    bool dailyReady;

    static GameObject Go(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        return go;
    }

    static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component, new() =>
        Engine.Set(go.AddComponent<T>(), fields);

    static T New<T>(string name, GameObject parent, params (string, object)[] fields) where T : Component, new() =>
        Add<T>(Go(name, parent), fields);

    static Button NewButton(string name, GameObject parent, Action onClick)
    {
        var button = New<Button>(name, parent);
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }

    public static Scene Build()
    {
        var s = new Scene();
        s.Car = New<PlayerCar>("PlayerCar", null);
        s.Jet = Go("Jet");
        New<AirplaneManager>("AirplaneManager", null, ("airPlaneObject", s.Jet));
        s.BuildGarage();
        s.BuildMap();
        s.BuildCalendar();
        s.BuildOfflineReward();
        s.NoAdsButton = NewButton("NoAds", null, null).gameObject;
        New<NoAdsProductAvailability>("NoAdsProductAvailability", null, ("btn", s.NoAdsButton));
        s.Rotator = New<Rotator>("Rotator", null);
        // Engine.Start comes after every builder, so all references set above are in place by
        // then.
        Engine.Start();
        return s;
    }

    void BuildGarage()
    {
        var garage = Go("Garage");
        GameCamera = New<Camera>("GameCamera", null);
        GarageCamera = New<Camera>("GarageCamera", null);
        GarageCamera.enabled = false;
        // These lambdas read the GarageScreen field when tapped, not now, which matters because
        // GarageScreen is only assigned at the end of this method.
        var buy = NewButton("Buy", garage, () => GarageScreen.Buy());
        var use = NewButton("Use", garage, () => GarageScreen.Use());
        buy.gameObject.SetActive(false);
        use.gameObject.SetActive(false);
        CarsScroll = New<ScrollRect>("CarsScroll", garage);
        CarsScroll.content = Go("Content", CarsScroll.gameObject).transform;

        var slot = Go("CarSlot");
        var price = Go("Price", slot);
        // CarSlot is built without a parent, passed to Engine.Asset and used as Cars'
        // carItemPrefab. Its Price child holds both the PriceUI and the Text that PriceUI writes.
        var item = Add<CarItemUI>(slot, ("carRoot", Go("CarRoot", slot).transform),
            ("selectionIndicator", New<Image>("Selection", slot)), ("currentCarIndicator", New<Image>("Current", slot)),
            ("priceBlock", Add<PriceUI>(price, ("priceText", Add<Text>(price)))));
        Engine.Asset(slot);

        Cars = New<CarsControllerUI>("Cars", garage, ("carItemPrefab", item), ("carsScroll", CarsScroll), ("speedThreshold", 100f));
        GarageScreen = Add<GarageScreenUI>(garage, ("background", New<RawImage>("Background", garage)),
            ("gameCamera", GameCamera), ("garageCamera", GarageCamera), ("currentCarRoot", Go("CurrentCar", garage).transform),
            ("buyButton", Add<SelectableUI>(buy.gameObject, ("button", buy))),
            ("useButton", Add<SelectableUI>(use.gameObject, ("button", use))), ("carsController", Cars));
    }

    void BuildMap()
    {
        // One MapLocationType per EMapLocationType value, its colour picked by the value's number:
        // Locked grey, Unlocked blue, Current green. A fourth enum value would index past this
        // three-colour array.
        var settings = Engine.Set(ScriptableObject.CreateInstance<MapSettings>(), ("locations", Enum.GetValues<EMapLocationType>()
            .Select(type => new MapLocationType { eMapLocationType = type, locationBackgroundColor = new[] { new Color(0.5f, 0.5f, 0.5f), new Color(0, 0, 1), new Color(0, 1, 0) }[(int)type] }).ToList()));
        // The buttons are made before the map screen, so that their Start (locked colour) runs
        // before the screen's Start styles them.
        WorldButtons = ConfigData.Current.WorldsConfig.WorldConfigList.Select(world =>
        {
            var go = Go("World");
            var distance = Go("Distance", go);
            var worldButton = Add<MapLocationButtonUI1>(go, ("bg", Add<Image>(go)), ("distanceLabel", Add<Text>(distance)),
                ("distanceBlock", distance), ("highLightPt", Go("Highlight", go)), ("mapSettings", settings), ("WorldId", world.WorldId));
            var button = Add<Button>(go);
            button.onClick.AddListener(worldButton.ButtonClicked);
            Engine.Set(worldButton, ("button", button));
            return worldButton;
        }).ToArray();
        var map = Go("Map");
        var mapScreen = Add<MapScreenUI1>(map, ("worldButtons", WorldButtons));
        foreach (var worldButton in WorldButtons)
        {
            // The buttons start as roots and are moved under Map only here. Each gets mapScreen
            // now because the screen itself needed the finished array.
            worldButton.transform.SetParent(map.transform, false);
            Engine.Set(worldButton, ("mapScreen", mapScreen));
        }
    }

    void BuildCalendar()
    {
        var colours = new[] { new Color(0, 1, 0), new Color(1, 1, 0), new Color(0.5f, 0.5f, 0.5f) };
        // One DayType per EDayType, its colours picked by its number: Collected green, Current
        // yellow, ToCollect grey. Each also gets a coin sprite named after its type, e.g. "Current
        // coin", so printed image names tell the day types apart.
        var settings = Engine.Set(ScriptableObject.CreateInstance<DayTypeSettings>(), ("days", Enum.GetValues<EDayType>()
            .Select(type => new DayType { eDayType = type, dayBackgroundColor = colours[(int)type], dayNumberBackgroundColor = colours[(int)type],
                dayMultiplierColor = Color.white, dayCoinSprite = new Sprite { name = type + " coin" } }).ToList()));
        var calendar = Go("Calendar");
        // The seven Day objects share one name, so Screen lists them as Calendar/Day#0 to
        // Calendar/Day#6.
        var days = Enumerable.Range(0, 7).Select(_ =>
        {
            var day = Go("Day", calendar);
            var background = Add<Image>(day);
            var numberBackground = New<Image>("NumberBackground", day);
            var checkmark = Go("Checkmark", day);
            var checkmarkTween = Add<DOTweenAnimation>(checkmark, ("animationType", DOTweenAnimation.AnimationType.Scale),
                ("target", checkmark.transform), ("endValueV3", Vector3.one), ("duration", 0.5f));
            // Both colour tweens end at colours[0], the Collected colour, over 0.5 s.
            var item = Add<DayItemUI>(day, ("dayBackground", background), ("dayNumberBackground", numberBackground),
                ("dayCoin", New<Image>("Coin", day)), ("checkmark", checkmark),
                ("dayMultiplierText", New<Text>("Multiplier", day)), ("dayNumberText", New<Text>("Number", numberBackground.gameObject)),
                ("colorizeDayBackgroundTween", Tween(day, background, colours[0])),
                ("colorizeDayNumberBackgroundTween", Tween(numberBackground.gameObject, numberBackground, colours[0])),
                ("checkmarkAppearTween", checkmarkTween));
            // Added only after the item exists, because the item and its checkmark tween refer to
            // each other.
            checkmarkTween.onComplete.AddListener(item.OnCheckmarkAppeared);
            return item;
        }).ToArray();
        Days = Add<DaysController>(calendar, ("days", days), ("daySettings", settings));
    }

    static DOTweenAnimation Tween(GameObject go, Graphic target, Color endValue) =>
        Add<DOTweenAnimation>(go, ("animationType", DOTweenAnimation.AnimationType.Color), ("target", target),
            ("endValueColor", endValue), ("duration", 0.5f));

    void BuildOfflineReward()
    {
        var offline = Go("OfflineReward");
        var target = Go("CoinsTarget", offline);
        target.transform.position = new Vector3(0, 10, 0);
        var popup = Go("DailyReward");
        // These strings are the name and category that UIManager.ShowUiElement looks the popup up
        // by, so both must match its calls.
        Add<UIElement>(popup, ("elementName", "DailyReward"), ("elementCategory", "MainScreen"));
        var doubleButton = New<UIButton>("Double", popup);
        var offlineReward = Add<OfflineReward>(offline, ("coinsParticles", New<ParticleSystem>("Coins", offline)), ("Target", target.transform),
            ("particleSpeed", 5f), ("rewardText", New<Text>("Reward", popup)), ("rewardTextDouble", New<Text>("RewardDouble", popup)),
            ("doubleRewardButton", doubleButton));
        NewButton("Collect", popup, offlineReward.Collect);
        doubleButton.OnClick.AddListener(offlineReward.CollectDouble);
        // The popup starts inactive, so it and its children are absent from Screen until shown.
        popup.SetActive(false);
    }

    /// <summary>
    /// The garage screen's show events, in the order its UI sends them.
    /// </summary>
    public void OpenGarage()
    {
        GarageScreen.TakeRenderFromCamera();
        GarageScreen.OnBeforeShowScreen();
        GarageScreen.OnShowScreen();
    }

    /// <summary>
    /// What a daily-reward screen would do on showing: checks the saved streak and lays out the
    /// calendar on its day.
    /// </summary>
    public string DailyCheck()
    {
        var data = GameData.Instance;
        dailyReady = data.DailyReward.CheckDailyReward();
        // The calendar is laid out on the saved day even when no reward is due.
        Days.SetCurrentDayToCollect(data.DailyReward.dayNumber);
        // dayNumber counts from 0, so 0 prints as day 1; the wait is rounded to whole seconds.
        return dailyReady ? $"daily reward {data.DailyReward.dailyRewardVal} for day {data.DailyReward.dayNumber + 1}"
            : $"no daily reward, check again in {data.DailyReward.timeToShiftCheck:0} s";
    }

    /// <summary>
    /// Collect on the calendar; when its animation ends, the streak advances and the coins are
    /// added and saved.
    /// </summary>
    public string DailyCollect()
    {
        if (!dailyReady)
        {
            return "no daily reward to collect";
        }
        // Cleared before Days.Collect, so repeating collect while the animation plays is refused
        // until the next check.
        dailyReady = false;
        var data = GameData.Instance;
        Days.Collect(data.DailyReward.dayNumber, () =>
        {
            // Coins are added before DailyReward.Collect, so the amount paid is the collected
            // day's dailyRewardVal. Nothing changes or is saved until the calendar's callback
            // runs, and the log reads dayNumber after Collect, so it names the following day.
            data.AddCoins(data.DailyReward.dailyRewardVal);
            data.DailyReward.Collect();
            data.Save();
            Debug.Log($"daily reward collected; next is day {data.DailyReward.dayNumber + 1}");
        });
        return "collecting";
    }
}
