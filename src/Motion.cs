/*
 * Moves a vector from one value to another over a given time, after a delay, measured on the real
 * clock. It eases with a square root, so it starts fast and slows down. AddMotion attaches and
 * sets up one motion. Each Update recomputes AbstractVector, and on reaching the end the component
 * disables itself, raises OnEnd and may remove itself. The value is only exposed, never applied to
 * the object.
 */
using UnityEngine;

public class Motion : MonoBehaviour
{
    public enum MotionType { Abstract }

    public enum BehaviourType { FromTo }

    public enum FunctionType { SquareRoot }

    public delegate void MotionEventHandler(Motion motion);
    public event MotionEventHandler OnEnd;

    public float time;
    public float delay;
    public Vector3 from;
    public Vector3 to;
    public bool destroyOnEnd;

    private float startTime;

    public Vector3 AbstractVector
    {
        get;
        private set;
    }

    public static Motion AddMotion(GameObject gObj, MotionType motionType, BehaviourType behaviourType, FunctionType functionType, float time, float delay, Vector3 from, Vector3 to, bool loop, bool destroyOnEnd)
    {
        Motion motion = gObj.AddComponent<Motion>();
        motion.time = time;
        motion.delay = delay;
        motion.from = from;
        motion.to = to;
        motion.destroyOnEnd = destroyOnEnd;
        // The clock starts when the motion is added, so the delay counts from this call.
        motion.startTime = Time.realtimeSinceStartup;
        // Readers see the start value until the delay has passed.
        motion.AbstractVector = from;

        return motion;
    }

    // Real time: menus move while the game's time scale is 0
    private void Update()
    {
        float elapsed = Time.realtimeSinceStartup - startTime - delay;

        if (elapsed < 0)
        {
            return;
        }

        // A time of zero or less jumps straight to the end value on the first update after the
        // delay.
        float fraction = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        // With time 2 and 0.5 seconds elapsed, the fraction is 0.25 and its square root 0.5, so
        // the value is halfway.
        AbstractVector = from + (to - from) * Mathf.Sqrt(fraction);

        if (fraction < 1f)
        {
            return;
        }

        // Disabling before raising OnEnd stops further updates, so OnEnd fires once per motion.
        enabled = false;

        if (OnEnd != null)
        {
            OnEnd(this);
        }

        if (destroyOnEnd)
        {
            Destroy(this);
        }
    }
}
