/*
 * Runs an interactive control-remapping session: a queue of Data requests is consumed one per
 * captured input. Each frame, Update polls the keyboard, buttons and axes for the current request.
 * Captured keys go into per-action lists, and captured axes become ControlMap.Analog entries. When
 * the queue empties, Update builds a ControlMapAsset into the caller's ControlMapPair. Keys
 * already assigned are rejected for later requests. Axes that were deflected are blocked for half
 * a second, so one stick motion is not captured by two consecutive requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputMappingUtility
{
    /// <summary>
    /// The ten actions before None index keyCodes directly, so adding an action means growing that
    /// array and GetMappings.
    /// </summary>
    public enum Code { Fire, Scope, Use, Reload, NextWeapon, PrevWeapon, NextItem, PrevItem, Select, Pause, None }

    [Serializable]
    public class Data
    {
        /// <summary>
        /// A Data asks for a digital action, an analog axis or both; with neither it is skipped at
        /// once.
        /// </summary>
        public string name;
        public float deadZone = 0.25f;
        public float triggerDeadzone = 0.2f;
        public Code digitalTarget = Code.None;
        public AnalogInputs.Axis analogTarget;
        public bool isTrigger = false;
        public bool isNegativeAxis = false;
        public bool obligatory = false;

        public Data(string name = "", Code digitalTarget = Code.None, AnalogInputs.Axis analogTarget = AnalogInputs.Axis.None, float deadZone = 0.25f, float triggerDeadzone = 0.2f, bool isTrigger = false, bool isNegativeAxis = false, bool obligatory = false)
        {
            this.name = name;
            this.deadZone = deadZone;
            this.triggerDeadzone = triggerDeadzone;
            this.digitalTarget = digitalTarget;
            this.analogTarget = analogTarget;
            this.isTrigger = isTrigger;
            this.isNegativeAxis = isNegativeAxis;
            this.obligatory = obligatory;
        }
    }

    private Queue<Data> keyMappingQueue;
    /// <summary>
    /// One list per Code value, indexed by (int)Code; a single action can collect several keys
    /// across requests.
    /// </summary>
    private List<KeyCode>[] keyCodes;
    private List<ControlMap.Analog> analogs;
    /// <summary>
    /// Every key captured so far, used to stop the same key from being bound to two requests.
    /// </summary>
    private List<KeyCode> mappedButtons;
    /// <summary>
    /// Holds recently deflected axis names for 0.5 seconds of Time.timeSinceLevelLoad.
    /// </summary>
    private TimeoutQueue<string> axisTimeouts;

    private Data currentMapping;
    private readonly int initialCount;
    private readonly List<KeyCode> ignoredKeys = new List<KeyCode> { KeyCode.Mouse3, KeyCode.Mouse4, KeyCode.Mouse5, KeyCode.Mouse6, KeyCode.Mouse7, KeyCode.Mouse8, KeyCode.Mouse9 };
    private readonly List<string> ignoredAxes;

    public InputMappingUtility()
    {
        keyMappingQueue = new Queue<Data>();
        analogs = new List<ControlMap.Analog>();
        mappedButtons = new List<KeyCode>(10);
        axisTimeouts = new TimeoutQueue<string>(.5f);

        // With no current request, Update does nothing; the keyCodes slots are left unallocated
        // here.
        currentMapping = null;
        keyCodes = new List<KeyCode>[10];
        initialCount = 0;
        ignoredAxes = new List<string>();
    }
    public InputMappingUtility(IList<Data> keys, IList<string> axesToIgnore = null)
    {
        keyMappingQueue = new Queue<Data>(keys);
        analogs = new List<ControlMap.Analog>(0);
        mappedButtons = new List<KeyCode>(10);
        axisTimeouts = new TimeoutQueue<string>(.5f);

        // The first request becomes current immediately, so keys must not be empty, or
        // Queue.Dequeue throws InvalidOperationException.
        currentMapping = keyMappingQueue.Dequeue();
        keyCodes = new List<KeyCode>[10];
        for (int i = 0, length = keyCodes.Length; i < length; ++i)
            keyCodes[i] = new List<KeyCode>(2);
        // Counts the request already taken off the queue, which GetCurrentIndex relies on.
        initialCount = keys.Count;
        ignoredAxes = new List<string>(axesToIgnore ?? new string[0]);
    }

    public void Update(ref ControlMapPair destination)
    {
        if (currentMapping != null)
        {
            var current = currentMapping;
            bool bMappingDigital = current.digitalTarget != Code.None;
            bool bMappingAnalog = current.analogTarget != AnalogInputs.Axis.None;
            bool finished = !bMappingDigital && !bMappingAnalog;

            // The analog poll runs only if no key was captured this frame, so a request with both
            // targets finishes on whichever input comes first.
            if (!finished && bMappingDigital)
                finished = FindDigitalInputs(keyCodes[(int)current.digitalTarget]);
            if (!finished && bMappingAnalog)
                finished = FindAnalogInputs(current);

            if (finished)
                Skip();

            // Checked in the same frame as the final Skip, so the finished asset is delivered on
            // the frame of the last capture.
            if (IsFinished())
            {
                destination = new ControlMapPair();
                GetMappings(out destination.mapAsset, out destination.contains);
            }

            // Expiry advances only while a request is active.
            axisTimeouts.Update(Time.timeSinceLevelLoad);
        }
    }
    public void Skip()
    {
        currentMapping = keyMappingQueue.Count > 0 ? keyMappingQueue.Dequeue() : null;
    }
    public Data GetCurrent()
    {
        return currentMapping;
    }
    /// <summary>
    /// Derives the position from what is left: with 5 requests, after construction 4 remain and the
    /// result is 4 - 4 = 0; after each Skip it rises by one, reaching 4 once the queue is empty.
    /// </summary>
    public int GetCurrentIndex()
    {
        int remaining = keyMappingQueue.Count;
        int top = initialCount - 1;
        return Mathf.Min(top, -(remaining - top));
    }
    public bool InProgress()
    {
        return currentMapping != null;
    }
    public bool IsFinished()
    {
        return currentMapping == null;
    }

    public void GetMappings(out ControlMapAsset controls, out string[] joystickNames)
    {
        controls = ScriptableObject.CreateInstance<ControlMapAsset>();
        // Sorting by target gives the stored analog inputs a fixed order, whatever order they were
        // captured in.
        analogs.Sort((ControlMap.Analog lhs, ControlMap.Analog rhs) => { return lhs.target.CompareTo(rhs.target); });
        controls.data.analogInputs = analogs.ToArray();
        controls.keys.fire = keyCodes[(int)Code.Fire].ToArray();
        controls.keys.scope = keyCodes[(int)Code.Scope].ToArray();
        controls.keys.useItem = keyCodes[(int)Code.Use].ToArray();
        controls.keys.reload = keyCodes[(int)Code.Reload].ToArray();
        controls.keys.nextWeapon = keyCodes[(int)Code.NextWeapon].ToArray();
        controls.keys.prevWeapon = keyCodes[(int)Code.PrevWeapon].ToArray();
        controls.keys.nextItem = keyCodes[(int)Code.NextItem].ToArray();
        controls.keys.prevItem = keyCodes[(int)Code.PrevItem].ToArray();
        controls.keys.select = keyCodes[(int)Code.Select].ToArray();
        controls.keys.pause = keyCodes[(int)Code.Pause].ToArray();
        // Joystick names are lowercased, apart from the mapping data.
        joystickNames = Array.ConvertAll(Input.GetJoystickNames(), str => { return str.ToLower(); });
    }

    private bool FindDigitalInputs(IList<KeyCode> target)
    {
        KeyCode pressedKey = (KeyCode)0;

        // MapButton values are scanned first, cast to KeyCode, so they take priority when several
        // keys go down on the same frame.
        var keys = System.Enum.GetValues(typeof(MapButton)) as MapButton[];
        for (int i = 0; i < keys.Length; ++i)
        {
            var current = (KeyCode)keys[i];
            bool isAcceptable = Input.GetKeyDown(current);
            isAcceptable &= current != KeyCode.None;
            isAcceptable &= !mappedButtons.Contains(current);
            isAcceptable &= !ignoredKeys.Contains(current);

            if (isAcceptable)
            {
                pressedKey = current;
                break;
            }
        }

        // The full KeyCode scan runs only when no MapButton key qualified.
        if (pressedKey == 0)
            foreach (KeyCode code in System.Enum.GetValues(typeof(KeyCode)) as KeyCode[])
            {
                bool isAcceptable = Input.GetKeyDown(code);
                isAcceptable &= code != KeyCode.None;
                isAcceptable &= !mappedButtons.Contains(code);
                isAcceptable &= !ignoredKeys.Contains(code);
                if (isAcceptable)
                {
                    pressedKey = code;
                    break;
                }
            }

        bool pressed = pressedKey != KeyCode.None;
        if (pressed)
        {
            target.Add(pressedKey);
            mappedButtons.Add(pressedKey);
        }
        return pressed;
    }
    private bool FindAnalogInputs(Data target)
    {
        // An axis counts as active beyond 0.75 of full deflection in either direction.
        var activeAxes = Array.FindAll(ControlMapping.axes, axis => { return Mathf.Abs(Input.GetAxisRaw(axis)) > .75f; });
        bool axisFound = false;
        for (int i = 0, length = activeAxes.Length; i < length; ++i)
        {
            var axisName = activeAxes[i];

            const float threshold = .75f;

            float value = Input.GetAxisRaw(axisName);

            bool thresholdSatisfied = Mathf.Abs(value) > threshold;
            thresholdSatisfied &= !axisTimeouts.Contains(axisName);
            thresholdSatisfied &= !ignoredAxes.Contains(axisName);

            if (thresholdSatisfied)
            {
                axisFound = true;
                ProcessAnalogResult(axisName, target, value);
                break;
            }
        }

        // Every active axis is timed out, not only the captured one, so other axes moved by the
        // same gesture are not taken by the next request.
        if (axisFound)
            axisTimeouts.Enqueue(activeAxes, Time.timeSinceLevelLoad);


        return axisFound;
    }
    private void ProcessAnalogResult(string axisName, Data info, float currentInput)
    {
        var data = new ControlMap.Analog();
        data.id = axisName;
        data.target = info.analogTarget;
        data.threshold = info.deadZone;

        // Mathf.Sign returns 1 for zero, but only values beyond 0.75 reach here.
        float inputSign = Mathf.Sign(currentInput);

        if (info.isTrigger)
        {
            data.threshold = info.triggerDeadzone;
            // A positive push yields the range (0, 1) and a negative one (-1, 0), so the trigger
            // maps only the half that was pressed.
            data.map = new Range(-Mathf.Clamp01(-inputSign), Mathf.Clamp01(inputSign));
            // Scale is -1 when the pushed direction differs from the one requested: a request with
            // isNegativeAxis false answered by a negative push gets -1.
            bool isFlipped = info.isNegativeAxis != inputSign < 0;
            data.scale = isFlipped ? -1f : 1f;
        }
        else
        {
            bool isFlipped = info.isNegativeAxis != inputSign < 0;
            data.map = Range.full;
            data.scale = isFlipped ? -1f : 1f;
        }

        analogs.Add(data);
        axisTimeouts.Enqueue(axisName, Time.timeSinceLevelLoad);
    }
}
