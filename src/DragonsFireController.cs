/*
 * Sets the object's local height to the road height given, keeping its local x and z.
 */
using UnityEngine;

public class DragonsFireController : MonoBehaviour
{
    public void SetRoadHeight(float height)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, height, transform.localPosition.z);
    }
}
