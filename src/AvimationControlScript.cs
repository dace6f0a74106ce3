/*
 * Holds one static counter that any code can read or set, with no behaviour of its own.
 */
using UnityEngine;

public class AvimationControlScript : MonoBehaviour
{
    public static int newGameTemp;
}
