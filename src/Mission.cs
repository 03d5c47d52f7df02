/*
 * Describes one randomly generated kill mission, tracks progress toward it, and serializes it for
 * the network. Generate picks a weapon, character and level from the player's catalog and fixes
 * property to Kill and who to Zombie. In hard mode it prefers unowned items that are for sale;
 * otherwise it prefers owned ones. Progress follows one of two paths, chosen by hash. With a
 * specific item hash, Reset sets the goal, Add accumulates matching events and Check compares the
 * two. With hash -1, Check snapshots a counter sum as a baseline and completes once the sum climbs
 * by count.
 */
using System.IO;
using System.Collections.Generic;

public class Mission : NetworkBlobb
{
    /// <summary>
    /// Number of matching events needed; Reset copies it into targetCount, and the counter path
    /// adds it to a baseline.
    /// </summary>
    public int count;
    /// <summary>
    /// Events accumulated by Add since Reset; Check sets it to -1 when the level, character or wave
    /// doesn't match.
    /// </summary>
    int currentCount;
    /// <summary>
    /// Goal compared against either currentCount or a counter sum; the value -1 makes Check take a
    /// fresh baseline from the counters on its next call.
    /// </summary>
    public int targetCount;

    /// <summary>
    /// Level the mission must be played on, compared with GameStatistics.Level().
    /// </summary>
    public LevelID level;
    /// <summary>
    /// One-based wave number; Check and Add compare it with WaveManager.Wave + 1.
    /// </summary>
    public int wave;
    public GameStatistics.Property property;
    public GameStatistics.Who who;
    /// <summary>
    /// Weapon hash required for progress; -1 switches Check to counter-sum tracking and makes Add
    /// ignore every event.
    /// </summary>
    public int hash;
    /// <summary>
    /// Required character hash, or -1 to accept any character.
    /// </summary>
    public int characterHash;
    public GameStatistics.With with;
    /// <summary>
    /// Set by SetTimestamp; neither this nor IsCompleted is written by Encode.
    /// </summary>
    public int CreatedDate;
    public bool IsCompleted;

    License.SubLicense[] rewards;

    public Mission()
    {
    }

    /// <summary>
    /// Starts hash-based tracking: progress goes back to zero and the goal becomes count, so with
    /// count 10 Check returns true once Add has summed 10.
    /// </summary>
    public void Reset()
    {
        currentCount = 0;
        targetCount = count;
    }

    public void SetTimestamp(int time)
    {
        CreatedDate = time;
    }

    /// <summary>
    /// Picks a character, a weapon and a level independently, each from a filtered candidate list,
    /// and falls back to the whole catalog list when the filter leaves nothing.
    /// </summary>
    public static Mission Generate(bool hard, params License.SubLicense[] rewards)
    {
        EquipOptionAsset chosenCharacter = null;
        EquipOptionAsset chosenWeapon = null;
        LevelOptionAsset chosenLevel = null;
        List<EquipOptionAsset> purchasableCharacters = new List<EquipOptionAsset>();
        List<EquipOptionAsset> purchasableWeapons = new List<EquipOptionAsset>();
        List<EquipOptionAsset> purchasableLevels = new List<EquipOptionAsset>();

        // Hard mode draws only from items the player hasn't acquired and that are for sale, so the
        // mission points at something still to buy.
        if (hard)
        {
            foreach (EquipOptionAsset _character in PlayerProfile.Characters)
            {
                if (PlayerProgress.IsAcquired(_character.Hash, false) || !_character.Option.forSale)
                {
                    continue;
                }

                purchasableCharacters.Add(_character);
            }

            // If every character is owned or not for sale, any character in the catalog can be
            // chosen; weapons and levels below follow the same rule.
            if (purchasableCharacters.Count == 0)
            {
                chosenCharacter = PlayerProfile.Characters[UnityEngine.Random.Range(0, PlayerProfile.Characters.Length)];
            }
            else
            {
                chosenCharacter = purchasableCharacters[UnityEngine.Random.Range(0, purchasableCharacters.Count)];
            }

            foreach (EquipOptionAsset _weapon in PlayerProfile.Weapons)
            {
                if (PlayerProgress.IsAcquired(_weapon.Hash, false) || !_weapon.Option.forSale)
                {
                    continue;
                }

                purchasableWeapons.Add(_weapon);
            }

            if (purchasableWeapons.Count == 0)
            {
                chosenWeapon = PlayerProfile.Weapons[UnityEngine.Random.Range(0, PlayerProfile.Weapons.Length)];
            }
            else
            {
                chosenWeapon = purchasableWeapons[UnityEngine.Random.Range(0, purchasableWeapons.Count)];
            }

            foreach (EquipOptionAsset _level in PlayerProfile.Levels)
            {
                if (PlayerProgress.IsAcquired(_level.Hash, false) || !_level.Option.forSale)
                {
                    continue;
                }

                purchasableLevels.Add(_level);
            }

            if (purchasableLevels.Count == 0)
            {
                // Level entries are EquipOptionAsset values cast to LevelOptionAsset so their
                // Stats.levelID can be read when the mission is built.
                chosenLevel = PlayerProfile.Levels[UnityEngine.Random.Range(0, PlayerProfile.Levels.Length)] as LevelOptionAsset;
            }
            else
            {
                chosenLevel = purchasableLevels[UnityEngine.Random.Range(0, purchasableLevels.Count)] as LevelOptionAsset;
            }
        }
        else
        {
            // Normal mode keeps only acquired items, so the player already has what the mission
            // asks for.
            foreach (EquipOptionAsset _character in PlayerProfile.Characters)
            {
                if (PlayerProgress.IsAcquired(_character.Hash, false))
                {
                    purchasableCharacters.Add(_character);
                }
                else
                {
                    continue;
                }
            }

            if (purchasableCharacters.Count == 0)
            {
                chosenCharacter = PlayerProfile.Characters[UnityEngine.Random.Range(0, PlayerProfile.Characters.Length)];
            }
            else
            {
                chosenCharacter = purchasableCharacters[UnityEngine.Random.Range(0, purchasableCharacters.Count)];
            }

            foreach (EquipOptionAsset _weapon in PlayerProfile.Weapons)
            {
                if (PlayerProgress.IsAcquired(_weapon.Hash, false))
                {
                    purchasableWeapons.Add(_weapon);
                }
                else
                {
                    continue;
                }
            }

            if (purchasableWeapons.Count == 0)
            {
                chosenWeapon = PlayerProfile.Weapons[UnityEngine.Random.Range(0, PlayerProfile.Weapons.Length)];
            }
            else
            {
                chosenWeapon = purchasableWeapons[UnityEngine.Random.Range(0, purchasableWeapons.Count)];
            }

            foreach (EquipOptionAsset _level in PlayerProfile.Levels)
            {
                if (PlayerProgress.IsAcquired(_level.Hash, false))
                {
                    purchasableLevels.Add(_level);
                }
                else
                {
                    continue;
                }
            }

            if (purchasableLevels.Count == 0)
            {
                chosenLevel = PlayerProfile.Levels[UnityEngine.Random.Range(0, PlayerProfile.Levels.Length)] as LevelOptionAsset;
            }
            else
            {
                chosenLevel = purchasableLevels[UnityEngine.Random.Range(0, purchasableLevels.Count)] as LevelOptionAsset;
            }
        }

        // Random.Range with int bounds excludes the upper bound, so wave falls in 1–8 and count in
        // 1–19; hash takes the chosen weapon's hash.
        return new Mission()
        {
            property = GameStatistics.Property.Kill,
            wave = UnityEngine.Random.Range(1, 9),
            count = UnityEngine.Random.Range(1, 20),
            who = GameStatistics.Who.Zombie,
            hash = chosenWeapon.Hash,
            level = chosenLevel.Stats.levelID,
            characterHash = chosenCharacter.Hash
        };
    }

    /// <summary>
    /// Returns whether the goal is reached; the counters argument is read only on the hash -1 path.
    /// </summary>
    public bool Check(GameStatistics.Counters counters, bool hard)
    {
        // Item-specific missions only compare Add's running total with the goal set by Reset; the
        // level, character and wave checks below don't apply to them.
        if (hash != -1)
        {
            if (currentCount < targetCount)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        // A wrong level, character or wave marks progress as -1 and fails; these checks run on
        // every call.
        if (GameStatistics.Level() != level)
        {
            currentCount = -1;
            return false;
        }

        if (characterHash != -1 && characterHash != PlayerProgress.Loadout.Character.Value)
        {
            currentCount = -1;
            return false;
        }

        // A mission wave of 3 matches while WaveManager.Wave reads 2.
        if (WaveManager.Wave + 1 != wave)
        {
            currentCount = -1;
            return false;
        }

        // The counter sum filtered by property, who and with is the running total this path
        // tracks.
        int val = counters.Sum(property, who, with);

        // The first call after the goal is cleared to -1 records a baseline: with val 12 and count
        // 5 the goal becomes 17, and the check passes once the sum reaches 17.
        if (targetCount == -1)
        {
            targetCount = val + count;
            return false;
        }

        if (val < targetCount)
        {
            return false;
        }

        // On success an analytics event records what, who, with, wave, level and character before
        // returning true; every call that finds the goal met logs it again.
        Dictionary<string, string> flurryEvent = new Dictionary<string, string>();
        flurryEvent.Add("What", property.ToString() + " " + count.ToString());
        flurryEvent.Add("Who", who.ToString());
        flurryEvent.Add("With", with.ToString() + " " + EquipOptionAsset.Get(hash).name);
        flurryEvent.Add("On Wave", wave.ToString());
        flurryEvent.Add("In Level", level.ToString());
        flurryEvent.Add("As ", EquipOptionAsset.Get(characterHash).name);

        FlurryApi.LogEventWithParams("Completed Daily Mission", flurryEvent);

        return true;
    }

    /// <summary>
    /// Accumulates progress for item-specific missions only. Each filter must match or the event is
    /// dropped, and the character is taken from the argument rather than from the loadout.
    /// </summary>
    public void Add(GameStatistics.Property property, GameStatistics.Who who, int hash, int characterHash, int amount)
    {
        if (this.hash == -1)
        {
            return;
        }

        if (GameStatistics.Level() != level)
        {
            return;
        }

        if (this.characterHash != -1 && this.characterHash != characterHash)
        {
            return;
        }

        if (wave != WaveManager.Wave + 1)
        {
            return;
        }

        if (this.who != who)
        {
            return;
        }

        if (this.property != property)
        {
            return;
        }

        if (this.hash != hash)
        {
            return;
        }

        // There is no cap: currentCount can pass targetCount, and Check treats anything at or
        // above the goal as done.
        currentCount += amount;
    }

    /// <summary>
    /// Builds the uppercase localized text for a mission, showing a -1 weapon hash as the localized
    /// weapon-of-choice phrase.
    /// </summary>
    public static string GetDescription(Mission mission)
    {
        string weaponName;
        string characterName;
        switch (mission.property)
        {
            case GameStatistics.Property.Kill:
                if (mission.hash == -1)
                {
                    weaponName = MenuLocalized.Instance.Get(MenuLocalizedID.WeaponOfChoice).ToUpper();
                }
                else
                {
                    weaponName = EquipOptionAsset.Get(mission.hash).name.ToUpper();
                }

                // A -1 character hash is also shown with the WeaponOfChoice text.
                if (mission.characterHash == -1)
                {
                    characterName = MenuLocalized.Instance.Get(MenuLocalizedID.WeaponOfChoice).ToUpper();
                }
                else
                {
                    characterName = EquipOptionAsset.Get(mission.characterHash).Option.translatedName().ToUpper();
                }
                // Format arguments go in the order verb, count, wave, level, weapon, character;
                // the Headshot case below passes them in the same order.
                return MenuLocalized.Instance.Format(MenuLocalizedID.DailyMission, "Kill", mission.count.ToString(), mission.wave.ToString(), mission.level.ToString(), weaponName, characterName).ToUpper(); 
            case GameStatistics.Property.Headshot:
                if (mission.hash == -1)
                {
                    weaponName = MenuLocalized.Instance.Get(MenuLocalizedID.WeaponOfChoice).ToUpper();
                }
                else
                {
                    weaponName = EquipOptionAsset.Get(mission.hash).name.ToUpper();
                }

                if (mission.characterHash == -1)
                {
                    characterName = MenuLocalized.Instance.Get(MenuLocalizedID.WeaponOfChoice).ToUpper();
                }
                else
                {
                    characterName = EquipOptionAsset.Get(mission.characterHash).Option.translatedName().ToUpper();
                }

                return MenuLocalized.Instance.Format(MenuLocalizedID.DailyMission, "Headshot", mission.count.ToString(), mission.wave.ToString(), mission.level.ToString(), weaponName, characterName).ToUpper();
            // Damage missions use their own format with count, who, wave and level; properties
            // with no case fall through to EMPTY.
            case GameStatistics.Property.Damage:
                return MenuLocalized.Instance.Format(MenuLocalizedID.DailyMissionTakeDamage, mission.count.ToString(), mission.who.ToString(), mission.wave.ToString(), mission.level.ToString());
        }

        return "EMPTY";
    }

    /// <summary>
    /// Reads seven network-order ints in exactly the order Encode writes them, turning enums back
    /// from their integer values; with, progress, timestamp and completion are not restored.
    /// </summary>
    public override void Decode(BinaryReader reader)
    {
        this.count = FromNetworkOrder(reader.ReadInt32());
        this.hash = FromNetworkOrder(reader.ReadInt32());
        this.wave = FromNetworkOrder(reader.ReadInt32());
        this.level = (LevelID)FromNetworkOrder(reader.ReadInt32());
        this.property = (GameStatistics.Property)FromNetworkOrder(reader.ReadInt32());
        this.who = (GameStatistics.Who)FromNetworkOrder(reader.ReadInt32());
        this.characterHash = FromNetworkOrder(reader.ReadInt32());
    }

    /// <summary>
    /// The stream carries no field tags, so any change to the field order here must be mirrored in
    /// Decode.
    /// </summary>
    public override void Encode(BinaryWriter writer)
    {
        writer.Write(ToNetworkOrder(this.count));
        writer.Write(ToNetworkOrder(this.hash));
        writer.Write(ToNetworkOrder(this.wave));
        writer.Write(ToNetworkOrder((int)this.level));
        writer.Write(ToNetworkOrder((int)this.property));
        writer.Write(ToNetworkOrder((int)this.who));
        writer.Write(ToNetworkOrder(characterHash));
    }
}
