/*
 * Keeps the global buffs for the session by requesting them through Zenlatec and storing whatever
 * the callback delivers. reevaluate asks again when the weekday differs from the one at the last
 * synch, and buffs stays null until a callback arrives.
 */
using System;
using Random = UnityEngine.Random;

public abstract class SessionData
{
    private static DayOfWeek lastSynch;

    private static Zenlatec.SessionBuffResult result = delegate(GlobalBuffs buffs)
    {
        SessionData.buffs = buffs;
    };

    protected SessionData()
    {
    }
    

    public static GlobalBuffs buffs { get; private set; }

    public static void synch()
    {
        lastSynch = DateTime.Today.DayOfWeek;
        Zenlatec.GetSessionBuffs(result);
    }

    public static void reevaluate()
    {
        if (DateTime.Today.DayOfWeek != lastSynch)
            synch();
    }
}
