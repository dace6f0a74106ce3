/*
 * Keeps partsCount road parts laid end to end every partLength along z, each filled with buildings
 * and obstacles when built. Restart creates missing parts and rebuilds all from index 0; Update
 * moves the front part to the back once the player has passed it. PersonController reads Parts and
 * IndexNumber when testing obstacles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TerrainController : MonoBehaviour
{
    public static TerrainController Instance;

    // Road parts kept ahead of the person
    public int partsCount = 12;
    public float partLength = 8f;

    [HideInInspector]
    public bool straight = true;

    private readonly List<TerrainPart> parts = new List<TerrainPart>();

    public TerrainPart LastPart
    {
        get;
        private set;
    }

    public List<TerrainPart> Parts
    {
        get { return parts; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void Restart()
    {
        // Only adds parts, so parts from an earlier run are reused.
        while (parts.Count < partsCount)
        {
            var part = new GameObject("TerrainPart").AddComponent<TerrainPart>();
            part.transform.parent = transform;
            parts.Add(part);
        }

        for (int i = 0; i != parts.Count; i++)
        {
            CreatePart(parts[i], i);
        }
    }

    private void CreatePart(TerrainPart part, int index)
    {
        part.IndexNumber = index;
        // Part i starts at z = i * partLength: 12 parts of 8 cover 0 to 96.
        part.transform.localPosition = new Vector3(0, 0, index * partLength);
        LastPart = part;

        BuildingsController.GenerateRoadsideBuildings(part.transform);
        ObstaclesController.Instance.PlaceObstacles(part);
    }

    private void Update()
    {
        TerrainPart first = parts[0];

        // Passed parts are recycled to the end of the road
        if (PersonController.Instance.transform.position.z < first.transform.position.z + partLength)
        {
            return;
        }

        // A copy of the children: re-parenting takes each out of the live list
        foreach (Transform child in first.transform.Cast<Transform>().ToList())
        {
            child.gameObject.SetActive(false);
            child.parent = ObjectsPool.Instance.transform;
        }

        parts.RemoveAt(0);
        parts.Add(first);
        // The new index is read from LastPart before CreatePart replaces it, so indexes keep
        // rising: after 11 the recycled part gets 12 at z 96.
        CreatePart(first, LastPart.IndexNumber + 1);
    }
}
