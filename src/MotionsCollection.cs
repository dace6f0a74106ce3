/*
 * Groups motions and raises OnMotionsEnd once every added motion has raised its OnEnd.
 */
using System.Collections.Generic;

public class MotionsCollection
{
    public delegate void MotionsEventHandler();
    public event MotionsEventHandler OnMotionsEnd;

    private readonly List<Motion> motions = new List<Motion>();
    private int endedCount;

    public Motion this[int index]
    {
        get { return motions[index]; }
    }

    public void AddMotion(Motion motion)
    {
        motions.Add(motion);
        motion.OnEnd += delegate
        {
            endedCount++;

            // The count is compared with the number added so far. With three motions, the event
            // fires when the third one ends, whatever their order.
            if (endedCount == motions.Count && OnMotionsEnd != null)
            {
                OnMotionsEnd();
            }
        };
    }
}
