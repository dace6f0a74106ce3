/*
 * Holds a road part's running index, set by TerrainController and read by PersonController.
 */
using UnityEngine;

public class TerrainPart : MonoBehaviour
{
    public int IndexNumber
    {
        get;
        set;
    }
}
