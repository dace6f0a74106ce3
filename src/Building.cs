/*
 * Inspector data for one road building template: its environment kind, length and placement flags,
 * with no behaviour.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public enum BuildingType { Active, Mountain, Risefield }

    public BuildingType buildingType;
    public float length;
    public bool noLeft;
    public float distance;
    public bool rotateLeft;
}
