/*
 * Decides which obstacle, if any, goes on each road part, and puts it there later. Start registers
 * every obstacle prefab from HidrancesProperties with ObjectsPool. PlanObstacles picks obstacles
 * for a run of part indices and stores one plan per part. PlaceObstacles, given a part, takes that
 * part's plan out, fetches a pooled copy and hands it the plan. Restart drops any plans not yet
 * placed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObstaclesController : MonoBehaviour
{
    private class PlannedObstacle
    {
        public Obstacle prefab;
        public int stripe;
        public float height;
        public List<int> freeStripes;
    }

    public static ObstaclesController Instance;

    // The first parts of the road stay free
    public int startAtPart = 3;
    /// <summary>
    /// Number of copies of each obstacle made ahead in the pool. Push makes more when all of them
    /// are in use.
    /// </summary>
    public int poolCount = 3;

    private List<Obstacle> obstacles;
    private readonly Dictionary<int, PlannedObstacle> planned = new Dictionary<int, PlannedObstacle>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Runs in Start, after every Awake, so HidrancesProperties.Instance and
        // ObjectsPool.Instance are both set by then.
        obstacles = HidrancesProperties.Instance.obstacles;

        foreach (Obstacle obstacle in obstacles)
        {
            ObjectsPool.Instance.AddPoolElement(new ObjectsPool.PoolElement
            {
                obj = obstacle.transform,
                count = poolCount
            });
        }
    }

    public void Restart()
    {
        planned.Clear();
    }

    private static bool IsAllowed(Obstacle obstacle, BuildingsController.Environment.EnvironmentType environmentType)
    {
        if (!obstacle.environmentTypes.Contains(environmentType))
        {
            return false;
        }

        // Survival: No Gems. No Fly
        return !GameController.IsSurvival || (obstacle.Type != Obstacle.ObstacleType.Alcohol && obstacle.Type != Obstacle.ObstacleType.Portal);
    }

    // Each Frequency is the chance that a part gets that obstacle
    public List<int> PlanObstacles(int count, int startAt, BuildingsController.Environment.EnvironmentType environmentType)
    {
        var allowed = obstacles.Where(obstacle => IsAllowed(obstacle, environmentType)).ToList();
        // The weights are divided by at least 1. If the frequencies sum to under 1, the leftover
        // share of the roll leaves the part free. If they sum to more, every part gets an
        // obstacle.
        float total = Mathf.Max(1f, allowed.Sum(obstacle => obstacle.Frequency));
        var parts = new List<int>();

        for (int part = startAt; part < startAt + count; part++)
        {
            float roll = Random.value * total;
            // Each step subtracts one frequency from the roll. With weights 0.1 and 0.2, a roll of
            // 0.25 gives 0.15 and then -0.05, picking the second obstacle; a roll of 0.5 picks
            // none.
            Obstacle chosen = allowed.FirstOrDefault(obstacle => (roll -= obstacle.Frequency) < 0);

            if (chosen == null)
            {
                continue;
            }

            var plan = new PlannedObstacle
            {
                prefab = chosen,
                // An obstacle across all stripes spans the road
                stripe = chosen.Width == Obstacle.ObstacleWidth.AllStripes ? 0 : Random.Range(-1, 2),
                height = chosen.AvoidWay == Obstacle.ObstacleAvoidWay.Down ? 1f : 0f,
                freeStripes = new List<int>()
            };

            if (chosen.Type == Obstacle.ObstacleType.Arc && chosen.AvoidWay == Obstacle.ObstacleAvoidWay.Aside)
            {
                plan.freeStripes.Add(Random.Range(-1, 2));
            }

            // A later plan for the same index replaces the earlier one.
            planned[part] = plan;
            parts.Add(part);
        }

        return parts;
    }

    public void PlaceObstacles(TerrainPart part)
    {
        PlannedObstacle plan;

        if (!planned.TryGetValue(part.IndexNumber, out plan))
        {
            return;
        }

        // The plan is removed so each plan is placed at most once.
        planned.Remove(part.IndexNumber);

        Transform placed = ObjectsPool.Push(plan.prefab.transform);
        placed.parent = part.transform;

        var obstacle = placed.GetComponent<Obstacle>();
        // The plan's values are written onto the pooled copy before InitObstacle runs.
        obstacle.Stripe = plan.stripe;
        obstacle.Height = plan.height;
        obstacle.FreeStripes = plan.freeStripes;
        obstacle.InitObstacle(null);
    }
}
