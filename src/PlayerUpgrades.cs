using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player upgrades used to determine the additional stats to be applied to the player.
/// </summary>
public abstract class PlayerUpgrades
{
	protected PlayerUpgrades() { }

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	public static void Initialize()
	{
		// Resets the values used.
		ResetValues();

		// Initializes the upgrades to be used.
		InitializeActiveUpgrades(PlayerProgress.Loadout);

		// Initializes the rewards to be used.
		InitializeActiveRewards(PlayerProgress.Loadout);
	}

	/// <summary>
	/// Resets the values.
	/// </summary>
	private static void ResetValues()
	{
		// Every AddUpgrade call adds onto these fields, so they must be zeroed before a rebuild.
		// Calling Initialize again without this reset would count every upgrade twice. The
		// multipliers start at 0, not 1, so each one holds only the bonus fraction.
		experienceMultiplier = 0.0f;
		healthMultiplier = 0.0f;
		movespeedMultiplier = 0.0f;
		damageReductionMultiplier = 0.0f;
		ammoDropMultiplier = 0.0f;

		// Every AddUpgrade and getter that indexes these arrays by subtype or category throws
		// IndexOutOfRangeException for an index outside 0..10 (or 0..12 for the last two). Before
		// the first Initialize the arrays are null, so those calls throw NullReferenceException.
		boostedMaxAmmo = new float[11];
		boostedWeaponDamage = new float[11];
		boostedWeaponCrit = new float[11];

		carryCapacityAdd = new int[13];
		boostedItemDamage = new float[13];
	}

	/// <summary>
	/// Initializes the active upgrades to be used.
	/// </summary>
	/// <param name="loadout">The loadout to get the upgrades from.</param>
	private static void InitializeActiveUpgrades(PlayerLoadout loadout)
	{
		ResourceLoader resourceLoader = ResourceLoader.Instance;
		IEnumerable<int> upgrades = loadout.Upgrades.ToStandardArray();

		foreach (var upgrade in upgrades)
		{
			UpgradeAsset upgradeAsset = resourceLoader.Load(upgrade) as UpgradeAsset;
			// The acquired count becomes the multiplier for the asset's amount. A count of 0 adds
			// nothing.
			int acquired = PlayerProgress.GetAcquired(upgrade, false);
			
			// Hashes that don't load, or that load as something other than an UpgradeAsset, are
			// skipped.
			if (upgradeAsset != null)
			{
				// Adds upgrades for the active upgrades of the player.
				AddUpgrade(upgradeAsset, acquired);
			}
		}
	}

	/// <summary>
	/// Initializes the active rewards to be used.
	/// </summary>
	/// <param name="loadout">The loadout to get the rewards from.</param>
	private static void InitializeActiveRewards(PlayerLoadout loadout)
	{
		// Setups the challenges for the player.
		Challenges challenges = new Challenges();
		// The challenges must be initialized and dry-run before GetCompleted can report which of
		// them are done.
		challenges.Initialize(ChallengeContainer.Instance.Challenges);

		// Initializes the completed walk throughs..
		challenges.DryRun();

		// Equip the list of rewards.
		Dictionary<int, int> equipList = new Dictionary<int, int>(PlayerProfile.Rewards.Length);

		// Updates all rewards.
		foreach (var reward in challenges.GetCompleted())
		{
			if (reward.asset.shared.reward != null)
			{
				EquipRewards(ref equipList, reward.asset.shared.reward);
			}
		}

		ResourceLoader resourceLoader = ResourceLoader.Instance;
		foreach (var reward in equipList)
		{
			UpgradeAsset upgradeAsset = resourceLoader.Load(reward.Key) as UpgradeAsset;

			if (upgradeAsset != null)
			{
				// Adds upgrades for the active rewards of the player.
				AddUpgrade(upgradeAsset, reward.Value);
			}
		}
	}

	/// <summary>
	/// Equips the rewards.
	/// </summary>
	/// <param name="equipList">The list equipped rewards.</param>
	/// <param name="license">The license to have equipped.</param>
	/// <param name="count">The amount of the license to be equipped.</param>
	private static void EquipRewards(ref Dictionary<int, int> equipList, License license, int count = 1)
	{
		// Only RewardOptionAsset licenses are counted, but the sub-licenses of every license are
		// still walked.
		RewardOptionAsset option = license as RewardOptionAsset;

		if (option != null)
		{
			int total = 0;

			// Seeding the key with 0 lets the += below work for a new hash instead of throwing
			// KeyNotFoundException. A repeated hash keeps accumulating.
			if (!equipList.TryGetValue(license.Hash, out total))
			{
				equipList.Add(license.Hash, total);
			}

			// Increase the equip count.
			equipList[license.Hash] += count;
		}

		for (int i = 0; i < license.SubLicenses.Length; ++i)
		{
			// Each sub-license adds its own Count. The parent's count is not multiplied in: a
			// parent passed count 3 with a sub-license of Count 2 adds 2 for that sub-license.
			EquipRewards(ref equipList, license.SubLicenses[i].License, license.SubLicenses[i].Count);
		}
	}

	/// <summary>
	/// Adds the upgrades to the character.
	/// </summary>
	/// <param name="stats">The stats container for the character.</param>
	public static void AddUppgrades(CharacterStats stats)
	{
		// Adds the maximum ammo upgrades for the character.
		for (int i = 0; i < stats.MaxAmmo.Length; ++i)
		{
			// Each stats entry is treated as one upgrade whose percentage amount is the value and
			// whose array index is the subtype.
			AddUpgrade(UpgradeType.MaxAmmunition, stats.MaxAmmo[i], i, 1);
		}

		// Adds the weapon damage upgrades for the character.
		for (int i = 0; i < stats.DamageIncrease.Length; ++i)
		{
			AddUpgrade(UpgradeType.WeaponDamage, stats.DamageIncrease[i], i, 1);
		}

		// Adds the carry capacity upgrades for the character.
		for (int i = 0; i < stats.MaxCapacity.Length; ++i)
		{
			AddUpgrade(UpgradeType.MaxCapacity, stats.MaxCapacity[i], i, 1);
		}

		// Adds the item damage upgrades for the character.
		for (int i = 0; i < stats.ItemDamageIncrease.Length; ++i)
		{
			AddUpgrade(UpgradeType.ItemDamage, stats.ItemDamageIncrease[i], i, 1);
		}

		// Adds the movement speed upgrades for the character.
		AddUpgrade(UpgradeType.MoveSpeed, stats.BaseSpeed, 0, 1);

		// Adds the ammo drop boost for the character.
		AddUpgrade(UpgradeType.AmmoDropBoost, stats.AmmoDropBoost, 0, 1);
	}

	/// <summary>
	/// Adds the upgrade.
	/// </summary>
	/// <param name="upgrade">The upgrade.</param>
	/// <param name="count">The count.</param>
	public static void AddUpgrade(UpgradeAsset upgrade, int count)
	{
		AddUpgrade(upgrade.type, upgrade.amount, upgrade.subtype, count);
	}

	/// <summary>
	/// Adds an upgrade to the container.
	/// </summary>
	/// <param name="type">The type.</param>
	/// <param name="amount">The amount.</param>
	/// <param name="subtype">The subtype.</param>
	/// <param name="count">The total count.</param>
	public static void AddUpgrade(UpgradeType type, int amount, int subtype, int count)
	{
		switch (type)
		{
			// A type with no case here is ignored. amount * count is an int product computed
			// before the conversion to float.
			case UpgradeType.ExperienceGain:

				float experienceAmount = amount * count;
				// Percentages become fractions. For example, amount 5 with count 3 adds 0.15.
				experienceMultiplier += experienceAmount * 0.01f;

				break;
			case UpgradeType.MaxHealth:

				float healthAmount = amount * count;
				healthMultiplier += healthAmount * 0.01f;

				break;
			case UpgradeType.MoveSpeed:

				float movespeedAmount = amount * count;
				movespeedMultiplier += movespeedAmount * 0.01f;

				break;
			case UpgradeType.MaxAmmunition:

				float maxAmmoAmount = amount * count;
				boostedMaxAmmo[subtype] += maxAmmoAmount * 0.01f;

				break;
			case UpgradeType.WeaponCritChance:

				float weaponCritAmount = amount * count;
				boostedWeaponCrit[subtype] += weaponCritAmount * 0.01f;

				break;
			case UpgradeType.CritBoost:

				float critBoostAmount = amount * count;

				// This applies the same bonus to every weapon slot, not to one subtype.
				for (int i = 0; i < boostedWeaponCrit.Length; ++i)
				{
					boostedWeaponCrit[i] += critBoostAmount * 0.01f;
				}

				break;
			case UpgradeType.WeaponDamage:
			{
				float weaponDamageAmount = amount * count;
				boostedWeaponDamage[subtype] += weaponDamageAmount * 0.01f;
				break;
			}
			case UpgradeType.DamageBoost:
				
				float damageBoostAmount = amount * count;

				for (int i = 0; i < boostedWeaponDamage.Length; ++i)
				{
					boostedWeaponDamage[i] += damageBoostAmount * 0.01f;
				}

				break;
			case UpgradeType.DamageReduction:
				
				float guardDamageAmount = amount * count;
				damageReductionMultiplier += guardDamageAmount * 0.01f;

				break;
			case UpgradeType.MaxCapacity:

				// Capacity is a flat count, not a percentage. For example, amount 2 with count 3
				// adds 6 slots.
				int maxCapacityAmount = amount * count;

				carryCapacityAdd[subtype] += maxCapacityAmount;
				break;

			case UpgradeType.AmmoDropBoost:
				
				float ammoDropBoostAmount = amount * count;
				ammoDropMultiplier += ammoDropBoostAmount * 0.01f;
				break;

			case UpgradeType.ItemDamage:
				
				float itemDamageAmount = amount * count;

				boostedItemDamage[subtype] += itemDamageAmount * 0.01f;
				break;
		}
	}

	/// <summary>
	/// Removes an upgrade from the container.
	/// </summary>
	/// <param name="upgrade">The upgrade.</param>
	/// <param name="count">The count.</param>
	public static void RemoveUpgrade(UpgradeAsset upgrade, int count)
	{
		RemoveUpgrade(upgrade.type, upgrade.amount, upgrade.subtype, count);
	}

	/// <summary>
	/// Removes an upgrade from the container.
	/// </summary>
	/// <param name="type">The type.</param>
	/// <param name="amount">The amount.</param>
	/// <param name="subtype">The subtype.</param>
	/// <param name="count">The total count.</param>
	public static void RemoveUpgrade(UpgradeType type, int amount, int subtype, int count)
	{
		// Negating the amount makes a removal with the same type, subtype and count cancel the
		// matching add.
		AddUpgrade(type, -amount, subtype, count);
	}

	/// <summary>
	/// Gets the boosted movement speed.
	/// </summary>
	/// <param name="moveSpeed">The speed.</param>
	public static float GetBoostedMovespeed(float moveSpeed)
	{
		// This returns only the extra speed, not the total. For example, a speed of 6 with a 0.15
		// multiplier gives 0.9.
		return moveSpeed * movespeedMultiplier;
	}

	/// <summary>
	/// Gets the modified experience.
	/// </summary>
	/// <param name="experienceAmount">The experience amount.</param>
	/// <returns>The experience multiplied by the experience bonus.</returns>
	public static int GetModifiedExperience(int experienceAmount)
	{
		// The (int) cast truncates toward zero. For example, 50 experience at 0.15 gives 7.
		return (int)(experienceAmount * experienceMultiplier);
	}

	/// <summary>
	/// Gets the modified health.
	/// </summary>
	/// <param name="healthAmount">The health amount.</param>
	/// <returns>The health multiplied by the health bonus.</returns>
	public static int GetModifiedHealth(int healthAmount)
	{
		return (int)(healthAmount * healthMultiplier);
	}

	/// <summary>
	/// Gets the damage blocked.
	/// </summary>
	/// <param name="damageTaken">The damage taken.</param>
	public static int GetDamageReduction(int damageTaken)
	{
		return (int)(damageTaken * damageReductionMultiplier);
	}

	/// <summary>
	/// Gets the boosted amount.
	/// </summary>
	/// <param name="category">The category.</param>
	/// <param name="amount">The amount.</param>
	public static int GetBoostedMaxAmmo(WeaponCategory category, float amount)
	{
		// FloorToInt rounds toward negative infinity, so a negative bonus rounds away from zero.
		// For example, -0.1 × 15 gives -2.
		return Mathf.FloorToInt(boostedMaxAmmo[(int)category] * amount);
	}

	/// <summary>
	/// Gets the boosted amount.
	/// </summary>
	/// <param name="category">The category.</param>
	/// <param name="amount">The amount.</param>
	public static int GetBoostedDamage(WeaponCategory category, float amount)
	{
		return Mathf.FloorToInt(boostedWeaponDamage[(int)category] * amount);
	}

	/// <summary>
	/// Gets the boosted crit chance
	/// </summary>
	/// <param name="category">The category</param>
	/// <returns>Boosted crit chance</returns>
	public static float GetBoostedCritChance(WeaponCategory category)
	{
		return boostedWeaponCrit[(int)category];
	}

	/// <summary>
	/// Gets the carry capacity increase.
	/// </summary>
	/// <param name="subType">The subtype.</param>
	public static int GetCarryCapacityIncrease(int subType)
	{
		return carryCapacityAdd[subType];
	}

	/// <summary>
	/// Gets the boosted drop rates.
	/// </summary>
	public static float GetAmmoDropMultiplier()
	{
		return ammoDropMultiplier;
	}

	/// <summary>
	/// Gets the boosted item damage.
	/// </summary>
	/// <param name="category">The category.</param>
	/// <param name="amount">The amount.</param>
	public static int GetBoostedItemDamage(MaxCapacity category, float amount)
	{
		return Mathf.FloorToInt(boostedItemDamage[(int)category] * amount);
	}

	#region Private

	/// <summary>
	/// The experience multiplier.
	/// </summary>
	private static float experienceMultiplier;

	/// <summary>
	/// The health multiplier.
	/// </summary>
	private static float healthMultiplier;

	/// <summary>
	/// The movespeed multiplier.
	/// </summary>
	private static float movespeedMultiplier;

	/// <summary>
	/// The block multiplier.
	/// </summary>
	private static float damageReductionMultiplier;

	/// <summary>
	/// The drop boost multiplier
	/// </summary>
	private static float ammoDropMultiplier;

	/// <summary>
	/// The boosted maximum ammo.
	/// </summary>
	private static float[] boostedMaxAmmo;

	/// <summary>
	/// The boosted weapon damage.
	/// </summary>
	private static float[] boostedWeaponDamage;

	/// <summary>
	/// The boosted weapon crit chance.
	/// </summary>
	private static float[] boostedWeaponCrit;

	/// <summary>
	/// The capacity increase per slot.
	/// </summary>
	private static int[] carryCapacityAdd;

	/// <summary>
	/// The boosted item damage.
	/// </summary>
	private static float[] boostedItemDamage;
	
	#endregion
}
