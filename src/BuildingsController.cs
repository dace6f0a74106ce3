/*
 * Places roadside buildings beside the generated road, one row per call, and cycles the scene
 * through town, rise-field and mountain environments. Restart resets the counters and selects
 * Town. The terrain then calls GenerateRoadsideBuildings once per terrain part. Each call is
 * skipped until the call count reaches the integer part of nextGenerationPart; after that, one
 * building is placed on each side and the next row is pushed one period further on. When an
 * environment is set, ObstaclesController plans obstacles for the parts it will cover, and those
 * parts are stored in occupiedParts so that IsOccupied keeps buildings off them. Instance is
 * assigned in Awake, and every static member reads through it.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System;
using System.Linq;

public class BuildingsController : MonoBehaviour
{
    #region Classes

    /// <summary>
    /// Serialized settings for one environment. lenght is measured in building rows (compared with
    /// partsGenerated), period is the spacing between rows in terrain parts, and xDistance is the
    /// sideways offset used when a building has none of its own.
    /// </summary>
    [Serializable]
    public class Environment
    {
        public enum EnvironmentType { Town, RiseField, Mountains }
        public EnvironmentType Type;

        public List<Building> buildings;
        public int lenght;
        public float period;
        public float xDistance;
        public bool straightRoad;
    }

    #endregion

    #region Public

    public List<Environment> environments;

    public static bool IsTown
    {
        get { return Instance.currentEnvironment.Type == Environment.EnvironmentType.Town; }
    }

    public static bool IsMountains
    {
        get { return Instance.currentEnvironment.Type == Environment.EnvironmentType.Mountains; }
    }

    public static BuildingsController Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// global current building position index
    /// </summary>
    public static int LastBuildingIndex
    {
        get;
        private set;
    }

    /// <summary>
    /// Next terrain part number when buildings appear
    /// </summary>
    public static int NextBuildingIndex
    {
        // Rounds down the fractional road position of the next row, so a value of 3.6 gives part
        // 3.
        get { return Mathf.FloorToInt(Instance.nextGenerationPart); }
    }

    public static float LastBuildingsLenght
    {
        get; private set;
    }

    #endregion

    #region Private

    public static Environment CurrentEnvironment { get { return Instance.currentEnvironment; } }

    private List<Building> buildings;

    /// <summary>
    /// Current environment
    /// </summary>
    private Environment currentEnvironment;

    /// <summary>
    /// Terrain part indices reserved by obstacle plans; AddRange can store the same index more than
    /// once.
    /// </summary>
    private List<int> occupiedParts;
    
    /// <summary>
    /// Global calls of function to generate buildings
    /// </summary>
    private int generatingCalls;

    /// <summary>
    /// Local parts generated
    /// </summary>
    private int partsGenerated;

    /// <summary>
    /// Part of the road for the next generation
    /// </summary>
    private float nextGenerationPart;

    /// <summary>
    /// When this building appear next environment
    /// </summary>
    private int nextEnvironment;

    /// <summary>
    /// Last buildings indexes
    /// </summary>
    private int lastRightBuilding;
    private int lastLeftBuilding;

    /// <summary>
    /// Indices into the filtered buildings list, consumed one per row while in Mountains.
    /// </summary>
    private List<int> mountainsSequence;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        environments = EnvironmentProperties.Instance.environments;

        foreach (Environment environment in environments)
        {
            foreach (Building building in environment.buildings)
            {
                // Pool size per building is ceil(200 / period), doubled when it can also appear on
                // the left; a period of 2.5 gives 80 per side, or 160.
                var count = Mathf.CeilToInt(200 / environment.period) * (building.noLeft ? 1 : 2);

                ObjectsPool.Instance.AddPoolElement(new ObjectsPool.PoolElement
                {
                    obj = building.transform,
                    count = count
                });
            }
        }
    }

    public static void RemoveOccupiedParts(int startAt, int count)
    {
        // Removes one occurrence each of the indices startAt through startAt + count - 1;
        // List.Remove drops only the first match, so a duplicated index stays reserved once more.
        // A count of zero removes nothing.
        for (int i = 0; i != count; i++)
        {
            Instance.occupiedParts.Remove(i + startAt);
        }
    }

    public void Restart()
    {
        LastBuildingIndex = 0;
        occupiedParts = new List<int>();
        // first: true makes obstacle planning start from part 0 instead of reading
        // TerrainController's last part. It must run before nextEnvironment is set, because that
        // line reads the environment chosen here.
        SetEnvironment(Environment.EnvironmentType.Town, first: true);
        generatingCalls = 0;
        nextGenerationPart = 0;
        partsGenerated = 0;
        nextEnvironment = currentEnvironment.lenght;        
    }

    private Environment GetEnvironment(Environment.EnvironmentType type)
    {
        // Returns null when no environment of that type is configured, and SetEnvironment
        // dereferences the result straight away, so each type that can be selected has to exist in
        // the list.
        return environments.FirstOrDefault(environment => environment.Type == type);
    }

    private bool IsOccupied(Building building, int partForPlacement)
    {
        // Checks every part within floor(length / 4) of the target on both sides; a length of 9
        // checks parts p-2 to p+2.
        var size = Mathf.FloorToInt(building.length / 4);

        for (int i = -size; i != size + 1; i++)
        {
            if (occupiedParts.Exists(i1 => i1 == partForPlacement + i)) return true;
        }

        return false;
    }

    private int SetEnvironment(Environment.EnvironmentType type, bool first = false)
    {
        var environment = GetEnvironment(type);

        // Only Active, Mountain and Risefield buildings are kept, so the indices used later
        // (including the mountain sequence) refer to this filtered list.
        buildings = new List<Building>();

        for (int i = 0; i != environment.buildings.Count; i++)
        {
            if (environment.buildings[i].buildingType == Building.BuildingType.Active ||
                environment.buildings[i].buildingType == Building.BuildingType.Mountain ||
                environment.buildings[i].buildingType == Building.BuildingType.Risefield)
                buildings.Add(environment.buildings[i]);
        }

        currentEnvironment = environment;

        // -1 means no previous pick: random selection then has nothing to avoid, and the mountain
        // walk increments it to start at sequence entry 0.
        lastRightBuilding = -1;
        lastLeftBuilding = -1;

        int length = environment.lenght;

        if (type == Environment.EnvironmentType.Mountains)
        {
            // For mountains, the row count is the generated sequence length, which can exceed
            // lenght.
            length = GenerateMountainsSequence();
        }

        // Converts rows to terrain parts: 40 rows with a period of 2.5 gives 100 parts, minus the
        // obstacle start offset. Planning starts that same offset past the current last terrain
        // part.
        int count = Mathf.CeilToInt(length * CurrentEnvironment.period) - ObstaclesController.Instance.startAtPart;
        int startAt = (first ? 0 : TerrainController.Instance.LastPart.IndexNumber) + ObstaclesController.Instance.startAtPart;

        if (GameController.IsTutorial && !GameController.IsSurvival)
        {
            occupiedParts.AddRange(ObstaclesController.Instance.PlanObstacles(count, startAt, type));
        }
        else
        {
            occupiedParts.AddRange(ObstaclesController.Instance.PlanObstacles(count, startAt, type));
        }

        // Returned in rows, so the caller can add it to nextEnvironment.
        return length;
    }

    private int SwitchEnvironment()
    {
        // Town switches to RiseField or Mountains at random; any other environment always returns
        // to Town.
        var length = currentEnvironment.Type == Environment.EnvironmentType.Town ? 
            SetEnvironment(Tools.RandomBool ? Environment.EnvironmentType.RiseField : Environment.EnvironmentType.Mountains) : 
            SetEnvironment(Environment.EnvironmentType.Town);

        TerrainController.Instance.straight = currentEnvironment.straightRoad;

        return length;
    }

    private void Update()
    {
    }

    public static void AddPlaceForNextGeneration(float amount)
    {
        // Pushes the next row further along the road by the given number of parts.
        Instance.nextGenerationPart += amount;
    }

    private static Vector3 GetBuildingSize(Building building)
    {
        return Tools.GetScaledMeshSize(building.gameObject);
    }

    public static void GenerateRoadsideBuildings(Transform parent)
    {
        Instance.generatingCalls++;

        // With nextGenerationPart at 5.5, calls 1 to 4 return here and call 5 generates. The 0.5
        // fraction becomes delta, which shifts the buildings inside that part.
        if (Instance.generatingCalls < Mathf.FloorToInt(Instance.nextGenerationPart))
            return;

        float delta = Instance.nextGenerationPart - Mathf.FloorToInt(Instance.nextGenerationPart);

        GenerateBuilding(parent, true, delta);
        GenerateBuilding(parent, false, delta);

        Instance.partsGenerated++;

        // Captured before any switch, so the step across an environment boundary is the mean of
        // the old and new periods: 2 and 4 give a step of 3.
        var previousPeriod = Instance.currentEnvironment.period;

        if (Instance.partsGenerated >= Instance.nextEnvironment)
        {
            Instance.nextEnvironment += Instance.SwitchEnvironment();
        }

        Instance.nextGenerationPart += (Instance.currentEnvironment.period + previousPeriod) / 2;

        // The parent must carry a TerrainPart; its index records where the latest row was placed.
        LastBuildingIndex = parent.GetComponent<TerrainPart>().IndexNumber;
    }

    private int GenerateMountainsSequence()
    {
        // Builds repeating blocks of entry 0, 5 to 14 entries of 1, and then further stages (2,
        // alternating 3/4, 5, alternating 6/7, 8 and 1 to 4 more entries of 1). Each stage is
        // added only when the mountains environment has enough buildings; with a single building
        // the sequence is all zeros.
        mountainsSequence = new List<int> { 0 }; // first is standart mountain

        var count = EnvironmentProperties.Instance.environments.First(environment => environment.Type == Environment.EnvironmentType.Mountains).buildings.Count;

        #region Generating sequence

        // Starts at 1 for the initial entry. A loop pass can add many entries at once, so the
        // final length can overshoot lenght.
        int length = 1;

        while (length < currentEnvironment.lenght)
        {
            mountainsSequence.Add(0);
            length++;

            if (count < 2)
                continue;

            // turn left

            var interval = Random.Range(5, 15);

            for (int i = 0; i != interval; i++)
            {
                mountainsSequence.Add(1);
                length++;
            }

            if (count <= 2)
                continue;

            mountainsSequence.Add(2);
            length++;

            if (count < 4) continue;

            // flip

            interval = Random.Range(5, 15);

            // Odd intervals are rounded up to even, so the 3/4 alternation always ends on a 4;
            // with fewer than five buildings every entry is 3.
            for (int i = 0; i != ((interval % 2 == 0) ? interval : interval + 1); i++)
            {
                mountainsSequence.Add((i % 2 == 0 || count < 5) ? 3 : 4);
                length++;
            }

            if (count < 6) continue;

            mountainsSequence.Add(5);
            length++;

            if (count < 7) continue;

            // turn right

            interval = Random.Range(5, 15);

            // Same even rounding as the flip stage: 6/7 pairs, or all 6 when there are fewer than
            // eight buildings.
            for (int i = 0; i != ((interval % 2 == 0) ? interval : interval + 1); i++)
            {
                mountainsSequence.Add((i % 2 == 0 || count < 8) ? 6 : 7);
                length++;
            }

            if (count < 9) continue;

            mountainsSequence.Add(8);
            length++;

            interval = Random.Range(1, 5);

            for (int i = 0; i != interval; i++)
            {
                mountainsSequence.Add(1);
                length++;
            }
        }

        #endregion

        return length;
    }

    private static Building GenerateBuilding(Transform parent, bool right, float delta)
    {
        int index = 0;

        if (Instance.currentEnvironment.Type == Environment.EnvironmentType.Town || Instance.currentEnvironment.Type == Environment.EnvironmentType.RiseField)
        {
            do
            {
                // Rerolls until the pick differs from the previous one on the same side, unless
                // only one building exists. The upper bound of the integer Random.Range is
                // exclusive.
                index = Random.Range(0, Instance.buildings.Count);
            }
            while (index == (right ? Instance.lastRightBuilding : Instance.lastLeftBuilding) && Instance.buildings.Count > 1);
        }
        else if (Instance.currentEnvironment.Type == Environment.EnvironmentType.Mountains)
        {
            // Each side advances one sequence step per row, independently of the other; both start
            // at -1 and so read the same entries.
            index = right ? Instance.lastRightBuilding : Instance.lastLeftBuilding;
            index++;
        }

        if (right)
        {
            // Stored before the occupancy and noLeft checks, so a pick that is then rejected still
            // counts as the previous one.
            Instance.lastRightBuilding = index;
        }
        else
        {
            Instance.lastLeftBuilding = index;
        }

        int sequenceNumber = Instance.currentEnvironment.Type == Environment.EnvironmentType.Mountains ? Instance.mountainsSequence [index] : index;

        var building = Instance.buildings[sequenceNumber];

        if (Instance.IsOccupied(building, parent.GetComponent<TerrainPart>().IndexNumber))
            return null;

        // Buildings flagged noLeft appear only on the right; the rejection happens after the
        // occupancy check.
        if (!right && building.noLeft) return null;

        // Maps delta from 0..1 to a local z of -4..4: 0.5 gives 0 and 0.25 gives -2.
        var localZ = (delta * 2 - 1) * 4;

        // A building's own distance is used when it is at least 0.1, otherwise the environment's
        // xDistance, mirrored to negative x on the left. Left-side buildings with rotateLeft are
        // turned 180 degrees around y.
        return GenerateBuilding(parent, 
            building, 
            new Vector3((right ? 1 : -1) * (building.distance >= 0.1f ? building.distance : Instance.currentEnvironment.xDistance), 0, localZ),
            (right || !building.rotateLeft) ? Vector3.zero : new Vector3(0, 180, 0)); 
    }

    private static Building GenerateBuilding(Transform parent, Building building, Vector3 localPos, Vector3 rotate)
    {
        // Takes an instance from the pool filled in Start and parents it to the terrain part.
        // Rotation is reset before Rotate so a reused object does not keep an earlier turn.
        var newBuild = ObjectsPool.Push(building.transform);

        newBuild.parent = parent;
        newBuild.localRotation = Quaternion.identity;
        newBuild.localPosition = localPos;
        newBuild.Rotate(rotate);

        return newBuild.GetComponent<Building>();
    }

    #endregion
}
