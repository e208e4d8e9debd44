using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : SceneTest
{
    Scene scene;

    void Open(string save)
    {
        scene = Start(save);
        scene.OpenGarage();
        Engine.Run(1.1f);
    }

    bool Marker(int slot, string name) => Get<Image>(scene.Cars.GetCar(slot), name).enabled;

    bool PriceShown(int slot) => Get<PriceUI>(scene.Cars.GetCar(slot), "Price").gameObject.activeSelf;

    static string LargePreview() => Find("CurrentCar").transform.Cast<Transform>().Single(car => car.gameObject.activeSelf).gameObject.name;

    [Fact]
    public void OpeningShowsEverySkinWithItsPreviewAndTheOneInUseAndClosingSwapsCamerasBack()
    {
        Open("{\"AvailableCarSkins\": [0, 2], \"CarSkinId\": 2}");
        Assert.Equal("render of GameCamera", Find("Background").GetComponent<RawImage>().texture.name);
        Assert.True(scene.GarageCamera.enabled && !scene.GameCamera.enabled);
        Assert.Null(scene.Cars.GetCar(5));
        var preview = scene.Cars.GetCar(1).carGO;
        Assert.All(preview.GetComponentsInChildren<Transform>(), part => Assert.Equal(13, part.gameObject.layer));
        Assert.False(preview.GetComponentsInChildren<Rotator>().Single().enabled || preview.GetComponentsInChildren<TrailRenderer>().Single().enabled);
        Assert.Empty(preview.GetComponentsInChildren<Animator>());
        Assert.Equal(new[] { false, true, false, true, true }, Enumerable.Range(0, 5).Select(PriceShown));
        Assert.Equal("100", Get<Text>(scene.Cars.GetCar(1), "Price").text);
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 5).Where(i => Marker(i, "Current") && Marker(i, "Selection")));
        Assert.Equal("PlayerCar_2(Clone)(Clone)", LargePreview());
        Assert.Equal(0.5f, scene.CarsScroll.horizontalNormalizedPosition);
        var slot = scene.Cars.GetCar(0);
        scene.OpenGarage();
        Assert.True(slot == scene.Cars.GetCar(0) && Engine.Objects.Count(go => go.name == "CarSlot(Clone)") == 5);
        scene.GarageScreen.OnHideScreen();
        Assert.True(scene.GameCamera.enabled && !scene.GarageCamera.enabled);
    }

    [Fact]
    public void SelectingMovesTheMarkerAndOffersUseOrBuyWhenCoinsAreEnough()
    {
        Open("{\"Coins\": 120, \"AvailableCarSkins\": [0, 3]}");
        Tap(scene.Cars.GetCar(1).gameObject);
        Assert.True(Marker(1, "Selection") && !Marker(0, "Selection"));
        Assert.True(Find("Buy").GetComponent<Button>().interactable && Find("Buy").activeSelf && !Find("Use").activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(0.25f, scene.CarsScroll.horizontalNormalizedPosition, 4);
        Tap(scene.Cars.GetCar(2).gameObject);
        Tap(Find("Buy"));
        Assert.Equal(120, GameData.Instance.Coins);
        Tap(scene.Cars.GetCar(3).gameObject);
        Assert.True(Find("Use").activeSelf && !Find("Buy").activeSelf);
    }

    [Fact]
    public void BuyingDeductsCoinsAndMakesTheSkinTheOneInUseSaved()
    {
        Open("{\"Coins\": 300}");
        Tap(scene.Cars.GetCar(2).gameObject);
        Tap(Find("Buy"));
        Assert.True(!PriceShown(2) && Marker(2, "Current") && !Marker(0, "Current"));
        Assert.Equal("PlayerCar_2(Clone)(Clone)", LargePreview());
        Assert.Equal("{\"Coins\":50,\"AvailableCarSkins\":[0,2],\"CarSkinId\":2}",
            new Newtonsoft.Json.Linq.JObject(Saved.Properties().Take(3)).ToString(Newtonsoft.Json.Formatting.None));
    }

    [Fact]
    public void UsingAnOwnedSkinMakesItTheOneInUseSaved()
    {
        Open("{\"AvailableCarSkins\": [0, 3]}");
        Tap(scene.Cars.GetCar(3).gameObject);
        Tap(Find("Use"));
        Assert.True(Marker(3, "Current"));
        Assert.Equal(3, (int)Saved["CarSkinId"]);
    }

    [Fact]
    public void AFlingSlowingBelowTheThresholdSnapsToTheClosestCar()
    {
        Open("{}");
        scene.CarsScroll.velocity = new Vector2(-200, 0);
        scene.CarsScroll.horizontalNormalizedPosition = 0.2f;
        scene.CarsScroll.velocity = new Vector2(-50, 0);
        scene.CarsScroll.horizontalNormalizedPosition = 0.3f;
        Engine.Run(1.1f);
        Assert.Equal(0.25f, scene.CarsScroll.horizontalNormalizedPosition, 4);
    }
}
