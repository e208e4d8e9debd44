/*
 * Styles one world button on the map as current, unlocked or locked, using colours from
 * MapSettings. It shows the distance needed to unlock the world and reports clicks to the map
 * screen with its WorldId. Start applies the locked look first.
 */
using UnityEngine.UI;
using UnityEngine;

public class MapLocationButtonUI1 : MonoBehaviour
{
    [SerializeField] private Image bg;
    [SerializeField] private Text distanceLabel;
    [SerializeField] private GameObject distanceBlock;
    [SerializeField] private MapScreenUI1 mapScreen;
    [SerializeField] private GameObject highLightPt;

    [SerializeField] private Button button;
    [SerializeField] private MapSettings mapSettings;

    public  int WorldId = 0;

    void Start ()
    {
        // Any exception raised during setup is logged, both as an exception and as an error
        // message, and is not rethrown.
        try
        {
            InitButton();
        }
        catch(System.Exception ex)
        {
            Debug.LogException(ex);
            Debug.LogError($"Error init button: {ex.ToString()}");
        }
    }

    void InitButton()
    {
        var list = ConfigData.Current.WorldsConfig.WorldConfigList;

        bg.color = mapSettings.GetMapSettings(EMapLocationType.Locked).locationBackgroundColor;

        // World 0 shows no distance; any other world shows the UnlockDistance of the config entry
        // at WorldId - 1, so world 3 reads entry 2.
        if ( WorldId > 0)
        {
            var worldConf = ConfigData.Current.WorldsConfig.GetById(WorldId-1);

            if (worldConf != null)
            {
                distanceLabel.text = worldConf.UnlockDistance.ToString();
            }
        }

        highLightPt.SetActive(false);
    }

    public void SetEnabledHighlight(bool flag)
    {
        highLightPt.SetActive(flag);
    }

    public void SetForCurrentWorld()
    {
        bg.color = mapSettings.GetMapSettings(EMapLocationType.Current).locationBackgroundColor;
        button.interactable = true;

        // The current world hides its distance block, except world 0, whose block is left as it
        // is.
        if (WorldId>0)
        {
            distanceBlock.SetActive(false);
        }
        
        SetEnabledHighlight(false);
    }

    public void SetForUnlockedWorld()
    {
        bg.color = mapSettings.GetMapSettings(EMapLocationType.Unlocked).locationBackgroundColor;
        button.interactable = true;

        if (WorldId>0)
        {
            distanceBlock.SetActive(true);
        }

        SetEnabledHighlight(false);
    }

    public void SetForLockedWorld()
    {
        bg.color = mapSettings.GetMapSettings(EMapLocationType.Locked).locationBackgroundColor;
        button.interactable = false;
        distanceBlock.SetActive(true);

        if (WorldId>0)
        {
            distanceBlock.SetActive(true);
        }
     
        SetEnabledHighlight(false);
    }

    public void ButtonClicked()
    {
        mapScreen.ClickedToWorld(WorldId);
    }
}
