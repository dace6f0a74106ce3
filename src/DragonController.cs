/*
 * Switches on a disabled ConstantMotion once the person comes within startDistance of this object
 * along z.
 */
using UnityEngine;

public class DragonController : MonoBehaviour
{
    public int stripe;
    public float acrossStartX;
    public float startDistance = 40f;

    private void Update()
    {
        ConstantMotion motion = GetComponent<ConstantMotion>();

        // Objects without a ConstantMotion, or whose motion is already running, need nothing more.
        // For example, with the dragon at z 100 and the person at z 65, the gap of 35 is at most
        // 40, so the motion starts.
        if (motion == null || motion.enabled)
        {
            return;
        }

        if (transform.position.z - PersonController.Instance.transform.position.z <= startDistance)
        {
            motion.enabled = true;
        }
    }
}
