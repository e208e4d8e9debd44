using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ConfigData
{
    /// <summary>
    /// A skin's id is its position in CarSkinsList.
    /// </summary>
    public class CarSkin
    {
        public int SkinId;
        public int SkinPrice;
    }

    public class CarSkinsConfig
    {
        public List<CarSkin> CarSkinsList;
    }

    /// <summary>
    /// UnlockDistance is the best distance that opens the next world.
    /// </summary>
    public class WorldConfig
    {
        public int WorldId;
        public float UnlockDistance;
        public float OfflineKoeff;
    }

    public class WorldsConfig
    {
        public List<WorldConfig> WorldConfigList;

        public WorldConfig GetById(int id)
        {
            return WorldConfigList.Find(x => x.WorldId == id);
        }
    }

    /// <summary>
    /// The game's config, read once from Resources/Config.json.
    /// </summary>
    public static class Current
    {
        private class Config
        {
            public CarSkinsConfig CarSkinsConfig;
            public WorldsConfig WorldsConfig;
        }

        private static readonly Config config = JsonConvert.DeserializeObject<Config>(Resources.Load<TextAsset>("Config").text);

        public static CarSkinsConfig CarSkinsConfig => config.CarSkinsConfig;

        public static WorldsConfig WorldsConfig => config.WorldsConfig;
    }
}
