/*
 * Describes a challenge as serialized stats plus links to the challenges before and after it, and
 * builds the runtime Challenge from them. The target count is the asset's own count plus the
 * counts of the unbroken run of preceding assets that share its property, who and with.
 */
using System;
using static Challenges;
using UnityEngine;

[Serializable]
public class ChallengeStats
{
    public GameStatistics.Property property;
    public GameStatistics.Who who;
    public GameStatistics.With with;
    public int count;
    public License reward;
}

public class ChallengeAsset : ScriptableObject
{
    public ChallengeAsset preChallenge, unlocksChallenge;
    public ChallengeStats shared;
    public int Hash;

    public Challenge GetChallenge()
    {
        return new Challenge(shared.property, shared.who, shared.with, GetFinalcount(), this);
    }

    public int GetFinalcount()
    {
        return shared.count + AddCount(preChallenge, this);
    }

    /// <summary>
    /// Example: own count 10, a preChallenge of the same type with 5, and that one's pre of a
    /// different type with 3, gives 15.
    /// </summary>
    private int AddCount(ChallengeAsset asset, ChallengeAsset prev)
    {
        if (asset == null)
            return 0;

        if (!IsSameType(asset.shared, prev.shared))
            return 0;

        return asset.shared.count + AddCount(asset.preChallenge, asset);
    }

    private bool IsSameType(ChallengeStats a, ChallengeStats b)
    {
        if (a.property != b.property) return false;
        if (a.who != b.who) return false;
        if (a.with != b.with) return false;
        return true;
    }
}
