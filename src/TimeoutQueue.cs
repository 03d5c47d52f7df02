using System.Collections.Generic;

/// <summary>
/// Keeps values with the time they were added, and drops them from the front once older than the
/// timeout. Expiry assumes times are enqueued in non-decreasing order, because Update stops at the
/// first entry still in time. Duplicates are allowed, and Contains is a linear search.
/// </summary>
public class TimeoutQueue<T>
{
    /// <summary>
    /// Parallel queues: the value and time at the same position belong together, and both are
    /// always added and removed as a pair.
    /// </summary>
    private Queue<T> values;
    private Queue<float> times;
    private float timeout;

    public TimeoutQueue(float timeout)
    {
        values = new Queue<T>(4);
        times = new Queue<float>(4);
        this.timeout = timeout;
    }

    public void Enqueue(T value, float currentTime)
    {
        values.Enqueue(value);
        times.Enqueue(currentTime);
    }
    public void Enqueue(IList<T> items, float currentTime)
    {
        for (int i = 0, length = items.Count; i < length; ++i)
            Enqueue(items[i], currentTime);
    }
    public bool Contains(T value)
    {
        return values.Contains(value);
    }
    public void Update(float currentTime)
    {
        // An entry lasts while the elapsed time is at most the timeout; with a 0.5 timeout, an
        // entry from 10.0 is removed by Update(10.6) but kept at 10.5.
        while (times.Count > 0 && currentTime - times.Peek() > timeout)
        {
            values.Dequeue();
            times.Dequeue();
        }
    }
}
