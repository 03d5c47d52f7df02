/*
 * Serializable settings for bending a transform chain between firstTransform and lastTransform.
 * Internal fields hold runtime angles, reference directions and original rotations.
 * NonAffectedJoints pairs a joint with an effect weight.
 */
using UnityEngine;

[System.Serializable]
public class BendingSegment
{
    public Transform firstTransform;
    public Transform lastTransform;
    public float	 bendingMultiplier = 0.6f;
    public float	 maxAngleDifference = 30;
    public float	 maxBendingAngle = 80;
    public float	 responsiveness = 5;
    public float	 thresholdAngleDifference;

    internal float angleH;
    internal float angleV;
    internal Vector3 dirUp;
    internal Vector3 referenceLookDir;
    internal Vector3 referenceUpDir;
    internal int chainLength;
    internal Quaternion[] origRotations;
}

[System.Serializable]
public class NonAffectedJoints
{
    public Transform joint;
    public float	 effect;
}
