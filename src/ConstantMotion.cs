using UnityEngine;

public class ConstantMotion : MonoBehaviour
{
    // Moved per second while enabled
    public Vector3 position;

    private void Update()
    {
        transform.localPosition += position * Time.deltaTime;
    }
}
