using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JetMapTests : SceneTest
{
    static void Drive(PlayerCar car, PlayerCar.State state, float height, float seconds)
    {
        car.CurrentState = state;
        car.transform.position = new Vector3(0, height, 0);
        Engine.Run(seconds);
    }

    [Fact]
    public void ArmedJetAppearsAboveMinimalHeightFollowsTheCarThenFliesAway()
    {
        GameSettings.Instance.JetOnSky = 100;
        var scene = Start();
        Drive(scene.Car, PlayerCar.State.WaitForStop, 0, 0.5f);
        Assert.False(scene.Jet.activeSelf);
        Drive(scene.Car, PlayerCar.State.WaitForStop, 150, 1);
        Assert.Equal("(-30, 140, 20)", scene.Jet.transform.position.ToString());
        Drive(scene.Car, PlayerCar.State.Drive, 50, 1f / 60);
        var z = scene.Jet.transform.position.z;
        Engine.Run(2.9f);
        Assert.True(scene.Jet.activeSelf);
        Engine.Run(0.2f);
        Assert.False(scene.Jet.activeSelf);
        Assert.Equal(z + 100, scene.Jet.transform.position.z, 2);
    }

    [Fact]
    public void JetOnSkyZeroLeavesTheJetUnarmed()
    {
        GameSettings.Instance.JetOnSky = 0;
        var scene = Start();
        Drive(scene.Car, PlayerCar.State.WaitForStop, 150, 1);
        Assert.False(scene.Jet.activeSelf);
    }

    [Fact]
    public void JetFollowsANewCarAndNoLongerADestroyedOne()
    {
        GameSettings.Instance.JetOnSky = 100;
        var scene = Start();
        var newCar = new GameObject("NewCar").AddComponent<PlayerCar>();
        Object.Destroy(scene.Car.gameObject);
        scene.Car.CurrentState = PlayerCar.State.WaitForStop;
        Drive(newCar, PlayerCar.State.Drive, 150, 1);
        Assert.False(scene.Jet.activeSelf);
        Drive(newCar, PlayerCar.State.WaitForStop, 150, 1);
        Assert.True(scene.Jet.activeSelf);
        var log = new System.IO.StringWriter();
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        PlayerProxy.Instance.CurrentPlayer.Value = null;
        Engine.Run(1);
        System.Console.SetOut(stdout);
        Assert.DoesNotContain("exception", log.ToString());
    }

    [Fact]
    public void WorldButtonsAreStyledFromTheSaveAndATapOnAnUnlockedWorldMakesItCurrent()
    {
        var scene = Start("{\"BestDistance\": 600}");
        string[] Colours() => scene.WorldButtons.Select(b => b.gameObject.GetComponent<Image>().color.ToString()).ToArray();
        Assert.Equal(new[] { "RGBA(0, 1, 0, 1)", "RGBA(0, 0, 1, 1)", "RGBA(0.5, 0.5, 0.5, 1)" }, Colours());
        Assert.Equal("1500", Get<Text>(scene.WorldButtons[2], "Distance").text);
        Tap(scene.WorldButtons[1].gameObject);
        Assert.Equal(new[] { "RGBA(0, 0, 1, 1)", "RGBA(0, 1, 0, 1)", "RGBA(0.5, 0.5, 0.5, 1)" }, Colours());
        Assert.Equal(1, (int)Saved["CurrentWorld"]);
        Assert.Equal(1.5f, GameData.Instance.GetCurrentOfflineKoeff());
    }

    [Fact]
    public void NoAdsButtonHidesWhenPremiumModeTurnsOn()
    {
        var scene = Start();
        Assert.True(scene.NoAdsButton.activeSelf);
        GameData.Instance.PremiumMode = true;
        Engine.Frame(1f / 60);
        Assert.False(scene.NoAdsButton.activeSelf);
    }

    [Fact]
    public void RotatorTurnsRotateSpeedDegreesASecond()
    {
        var scene = Start();
        var start = scene.Rotator.transform.eulerAngles.y;
        Engine.Run(1);
        Assert.Equal((start + 5) % 360, scene.Rotator.transform.eulerAngles.y, 0.01f);
    }
}
