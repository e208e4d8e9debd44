using UnityEngine;

/// <summary>
/// World map. It styles each world button as current, unlocked or locked, and a tap on an
/// unlocked world makes it the current one.
/// </summary>
public class MapScreenUI1 : MonoBehaviour
{
    [SerializeField] private MapLocationButtonUI1[] worldButtons;

    void Start()
    {
        RefreshButtons();
    }

    public void ClickedToWorld(int worldId)
    {
        if (!IsUnlocked(worldId))
        {
            return;
        }

        GameData.Instance.CurrentWorld = worldId;
        GameData.Instance.Save();
        RefreshButtons();
    }

    /// <summary>
    /// World 0 is always open. Another world opens when the best distance reaches the unlock
    /// distance of the entry before it, the figure its button shows.
    /// </summary>
    private bool IsUnlocked(int worldId)
    {
        if (worldId == 0)
        {
            return true;
        }

        var worldConf = ConfigData.Current.WorldsConfig.GetById(worldId - 1);
        return worldConf != null && GameData.Instance.BestDistance >= worldConf.UnlockDistance;
    }

    private void RefreshButtons()
    {
        foreach (var worldButton in worldButtons)
        {
            if (worldButton.WorldId == GameData.Instance.CurrentWorld)
            {
                worldButton.SetForCurrentWorld();
            }
            else if (IsUnlocked(worldButton.WorldId))
            {
                worldButton.SetForUnlockedWorld();
            }
            else
            {
                worldButton.SetForLockedWorld();
            }
        }
    }
}
