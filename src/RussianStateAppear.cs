/*
 * Places the boss near the player and reveals it. After a 0.5 s wait, each frame tests a point 8
 * units from the player on the navmesh: one frame moves the boss there, and the next confirms a
 * clear straight navmesh line to the player before revealing it with smoke, sound and the appear
 * animation. Every failed test picks a new random direction and shrinks the range by the frame
 * time; if the range runs out, the fail-safe spawn point is used. After the effect and animation
 * end, the boss goes to Prepare or Attack.
 */
using UnityEngine;

public class RussianStateAppear : GenericState<Russian>
{
    /// <summary>
    /// This is static, so it is shared by every boss instance; the first Enter clears it, and that
    /// first appearance is in front of the player.
    /// </summary>
    public static bool InitialAppearence = true;
    const int ChargeFrequenzy = 3;
    const float SpawnEffectDuration = 1.0f;
    const float WaitDuration = 0.5f;

    bool forcePrepare;
    bool hasSpawned;

    bool gotPositive = false;
    Vector3 checkDirection;
    float checkRange;

    float currentEffectDuration;
    float waitDuration;

    /// <summary>
    /// Range restarts at 8 and the wait timer restarts at 0 on every entry.
    /// </summary>
    public void Enter(Russian russian)
    {
        hasSpawned = false;

        russian.headshotDamage = 0;

        if (InitialAppearence)
        {
            //spawn front
            checkDirection = russian.player.transform.forward;

            InitialAppearence = false;
            forcePrepare = true;
        }
        else
        {
            //spawn in random direction
            checkDirection = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f, UnityEngine.Random.Range(-1.0f, 1.0f));
            forcePrepare = false;
        }

        checkDirection.y = 0;
        checkDirection.Normalize();
        checkRange = 8.0f;

        gotPositive = false;

        russian.DoSmokeEffect(false, russian.transform.position);

        waitDuration = 0.0f;
    }

    public void Update(Russian russian)
    {
        if (waitDuration > WaitDuration)
        {
            UpdateAI(russian);
        }
        else
        {
            waitDuration += Time.deltaTime;
        }
    }

    public void Exit(Russian russian)
    {
        russian.DoSmokeEffect(false, russian.transform.position);
    }

    /// <summary>
    /// After appearing, the state waits the full 1 s effect time and then for the appear animation
    /// to finish. Random.Range(0, 3) on ints yields 0, 1 or 2, so later appearances go to Prepare
    /// one time in three; the first appearance always does.
    /// </summary>
    void UpdateAI(Russian russian)
    {
        if (hasSpawned)
        {
            if (currentEffectDuration < SpawnEffectDuration)
            {
                currentEffectDuration += Time.deltaTime;
            }
            else if (!russian.AnimList.IsPlaying(russian.AppearAnim.name))
            {
                if (forcePrepare || UnityEngine.Random.Range(0, ChargeFrequenzy) == 0)
                {
                    russian.SetAIState(Russian.RussianAIState.Prepare);
                }
                else
                {
                    russian.SetAIState(Russian.RussianAIState.Attack);
                }
            }
        }
        else
        {
            tryAppear(russian);
        }
    }

    void tryAppear(Russian russian)
    {
        NavMeshHit hit;
        Vector3 testPoint = russian.player.transform.position + checkDirection * checkRange;

        bool contTesting = false;
        // Both the search radius and the area mask passed here are 1.
        if (!NavMesh.SamplePosition(testPoint, out hit, 1f, 1))
        {
            //no spot found
            contTesting = true;
        }
        else if (!gotPositive && !NavMesh.Raycast(testPoint, russian.player.transform.position, out hit, 1))
        {
            //make it
            gotPositive = true;
            russian.transform.position = testPoint;
            russian.NavAgent.enabled = true;
        }
        else if (gotPositive && !NavMesh.Raycast(russian.transform.position, russian.player.transform.position, out hit, 1))
        {
            Appear(russian, russian.transform.position);

            russian.transform.LookAt(russian.player.transform);
        }
        else
        {
            contTesting = true;
        }

        if (contTesting)
        {
            gotPositive = false;
            russian.NavAgent.enabled = false;

            checkDirection = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f, UnityEngine.Random.Range(-1.0f, 1.0f));
            checkDirection.Normalize();
            // Range drops by the frame time on each failed frame, so about 8 seconds of failed
            // tests lead to the fail-safe spawn.
            checkRange -= Time.deltaTime;

            //no entry, then last try defaultSpawnPoint.
            if (checkRange <= 0.0f)
            {
                Appear(russian, russian.FailSafeSpawnPoint);
            }
        }
    }

    void Appear(Russian russian, Vector3 position)
    {
        russian.transform.position = position;
        hasSpawned = true;

        russian.SetModelVisiblity(true);

        //Play Appear Anim
        russian.AnimList.Rewind();
        russian.PlayAnimation(russian.AppearAnim.name);
        currentEffectDuration = 0.0f;

        russian.DoSmokeEffect(true, position);
        russian.PlaySoundEffect(russian.SndSmokeScreen, SoundTypes.SmokeScreen, false);
    }
}
