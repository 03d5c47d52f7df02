/*
 * Applies a timed upgrade: a coroutine on the player adds one level, waits the duration, then
 * removes that level.
 */
using UnityEngine;
using System.Collections;

public class Playerbuffs : object
{
    /// <summary>
    /// This file updates the player buffs when needed.
    /// </summary>

    public static void Apply(Dead.Player player, UpgradeAsset upgrade, float duration)
    {
        player.StartCoroutine(UpdateBuff(player, upgrade, duration));
    }

    private static IEnumerator UpdateBuff(Dead.Player player, UpgradeAsset upgrade, float durationSeconds)
    {
        PlayerUpgrades.AddUpgrade(upgrade, 1);

        // WaitForSeconds follows scaled time, so a slowed time scale lengthens the buff.
        yield return new WaitForSeconds(durationSeconds);

        PlayerUpgrades.RemoveUpgrade(upgrade, 1);
    }
}
