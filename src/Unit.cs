/*
 * A session event record holding a kind, a text value and an icon, plus the enum of its kinds.
 */
using UnityEngine;

public struct SessionEvent
{
    public SessionEventType     Type;
    public string               Value;
    public UITexture            icon;
}

public enum SessionEventType : int
{
    ChallengeCompleted,
    ChallengeUnlocked,
    AchievementEarned,
    LevelUp,
    DailyMissionCompleted,
}
