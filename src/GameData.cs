/*
 * Holds the player's saved progress as one object that is serialized whole to JSON. Instance loads
 * it on first access and keeps it for the rest of the process. The setters change fields in memory
 * only; Save, UpdateLastActivityTime and IsDailyUpdateNeeded write the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's saved state. It is loaded once from GameData.json in
/// Application.persistentDataPath; a new player starts with skin 0 in world 0.
/// </summary>
public class GameData
{
    private static GameData instance;

    public static GameData Instance => instance ?? (instance = Load());

    public int Coins;
    public List<int> AvailableCarSkins = new List<int> { 0 };
    public int CarSkinId;
    public int CurrentWorld;
    public float BestDistance;
    public DateTime LastDailyActivity = DateTime.Now;
    public bool DailyUpdateNeeded;
    public DailyReward DailyReward = new DailyReward(DateTime.UtcNow);

    /// <summary>
    /// Not saved. No code of the game sets it: there is no purchase flow.
    /// </summary>
    [JsonIgnore]
    public bool PremiumMode { get; set; }

    private static string FilePath => Path.Combine(Application.persistentDataPath, "GameData.json");

    private static GameData Load()
    {
        if (!File.Exists(FilePath))
        {
            return new GameData();
        }

        // Replace makes lists from the file replace the field defaults. With Newtonsoft's default
        // reuse, a saved [0, 2] would be appended to the default [0], giving [0, 0, 2].
        return JsonConvert.DeserializeObject<GameData>(File.ReadAllText(FilePath),
            new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }

    public void Save()
    {
        // Creates the folder on the first save and does nothing when it already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public bool HasEnoughCoins(int price) => Coins >= price;

    public void AddCoins(int amount) => Coins += amount;

    /// <summary>
    /// Nothing stops Coins from going below zero, so a purchase needs HasEnoughCoins first.
    /// </summary>
    public void DeductCoins(int amount) => Coins -= amount;

    public void UnlockSkinId(int skinId)
    {
        // A skin already owned is not added twice.
        if (!AvailableCarSkins.Contains(skinId))
        {
            AvailableCarSkins.Add(skinId);
        }
    }

    public void SetSkinId(int skinId) => CarSkinId = skinId;

    public float GetCurrentOfflineKoeff() => ConfigData.Current.WorldsConfig.GetById(CurrentWorld).OfflineKoeff;

    public void UpdateLastActivityTime()
    {
        LastDailyActivity = DateTime.Now;
        Save();
    }

    public void IsDailyUpdateNeeded(bool isNeeded)
    {
        DailyUpdateNeeded = isNeeded;
        Save();
    }
}
