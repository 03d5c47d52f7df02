/*
 * Holds one Value per Axis entry, indexed by the enum or its int. Each Value keeps this frame's
 * and last frame's reading. A caller pushes every slot once per frame, writes new readings, and
 * then asks for held, pressed or released states by comparing magnitudes with a threshold.
 */
using UnityEngine;

public class AnalogInputs {
    public Value[] m_analogs;

    public AnalogInputs() {
        m_analogs = new Value[(int)Axis.NumInputs];

        for (int i = 0, cnt = m_analogs.Length; i < cnt; ++i) {
            m_analogs[i] = new Value();
        }
    }

    public int length { get { return m_analogs.Length; } }

    public long longLength { get { return m_analogs.LongLength; } }

    public Value this[Axis axis] { get { return this[(int)axis]; } set { this[(int)axis] = value; } }

    /// <summary>
    /// Setting through either indexer keeps the stored Value and copies only the given one's
    /// current reading into it, through the implicit float conversion.
    /// </summary>
    public Value this[int i] { get { return m_analogs[i]; } set { m_analogs[i].current = value; } }

    public enum Axis {
        None,
        LookX,
        LookY,
        MoveX,
        MoveZ,
        Scope,
        Fire,
        WeaponPrev,
        WeaponNext,
        ItemPrev,
        ItemNext,
        NumInputs
    }

    public class Value {
        public float current;

        public float previous;

        public void Push(float value = 0) {
            previous = current;
            current = value;
        }

        public bool Get(float value = float.Epsilon) {
            return Mathf.Abs(current) > value;
        }

        public bool GetDown(float value = float.Epsilon) {
            return Mathf.Abs(current) > value && Mathf.Abs(previous) <= value;
        }

        public bool GetUp(float value = float.Epsilon) {
            return Mathf.Abs(current) <= value && Mathf.Abs(previous) > value;
        }

        public static implicit operator float(Value v) {
            return v.current;
        }
    }
}
