/*
 * Drives the runner for one run. Restart clears the run state, sets lives from the vehicle stored
 * in PlayerPrefs and starts a coroutine that lets running begin after startUpDelay. Each Update
 * reads swipes to change lane, jump or duck, speeds up toward the maximum and moves forward. It
 * then reports the distance to StatsController and tests the span covered in that frame against
 * the obstacles on TerrainController's parts. A met object costs a life unless avoided, is
 * collected as a bottle, or attaches a power-up; the portal power-up sets fly mode until its end
 * callback clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PersonController : MonoBehaviour
{
    public enum ViewType { FirstPerson, ThirdPerson }

    public enum PlayerVehicle { None, TheFatDragon, HoverBoard, StolenCape, UFOFromPluto }

    public static PersonController Instance;

    public static ViewType PersonView
    {
        get;
        set;
    }

    /// <summary>
    /// The stored int is cast straight to this enum, so reordering PlayerVehicle changes what saved
    /// choices mean; with nothing stored it is TheFatDragon.
    /// </summary>
    public static PlayerVehicle Vehicle
    {
        get { return (PlayerVehicle)PlayerPrefs.GetInt(StoreMenuController.PlayerVehicleKey, (int)PlayerVehicle.TheFatDragon); }
    }

    public Camera personCamera;
    public Camera followingCamera;
    public Transform Character;
    public Transform Person;

    /// <summary>
    /// A lane's x is stripe times this width, so with stripe in -1..1 and width 3 the lanes sit at
    /// -3, 0 and 3.
    /// </summary>
    public float stripeWidth = 3f;
    public float movingUpAltitude = 2f;
    public float movingDownAltitude = -1f;
    public float forwardMinMovingSpeed = 20f;
    public float forwardMaxMovingSpeed = 40f;
    // Speed gained per second
    public float forwardAcceleration = 0.5f;
    public float jumpTime = 0.6f;
    public float duckTime = 0.6f;
    public float startUpDelay = 1f;

    [HideInInspector]
    public bool AlcoConsumptionZero;
    [HideInInspector]
    public bool moveNow;

    private bool isRunning;
    /// <summary>
    /// Current lane, clamped to -1, 0 or 1 by the swipe handling.
    /// </summary>
    private int stripe;
    /// <summary>
    /// Crashes the run can still take; the run ends when it reaches zero.
    /// </summary>
    private int lives;
    /// <summary>
    /// Time.time until which a jump counts; zero after Restart means no jump is active.
    /// </summary>
    private float jumpEndTime;
    private float duckEndTime;
    /// <summary>
    /// Time of the last collected bottle, or -1 when none has been taken this run, which makes the
    /// first bottle start a new sound sequence.
    /// </summary>
    private float lastBottleTime;
    // Obstacles already met, with the part they were met on
    private readonly Dictionary<Obstacle, int> metObstacles = new Dictionary<Obstacle, int>();

    public float ForwardMovingSpeed
    {
        get;
        private set;
    }

    public Vector3 StationaryPosition
    {
        get { return transform.position; }
    }

    public bool IsFlyMode
    {
        get;
        private set;
    }

    public bool IsWormHole
    {
        get;
        private set;
    }

    private bool IsJumping
    {
        get { return Time.time < jumpEndTime; }
    }

    private bool IsDucking
    {
        get { return Time.time < duckEndTime; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void Restart()
    {
        // Stopping coroutines first keeps a start-up wait from an earlier run from setting
        // isRunning at its own time.
        StopAllCoroutines();

        isRunning = false;
        stripe = 0;
        IsFlyMode = false;
        IsWormHole = false;
        jumpEndTime = 0;
        duckEndTime = 0;
        lastBottleTime = -1;
        metObstacles.Clear();
        ForwardMovingSpeed = forwardMinMovingSpeed;
        transform.localPosition = Vector3.zero;

        // Lives per vehicle: HoverBoard 2, StolenCape 3, UFOFromPluto 5; TheFatDragon, None and
        // any other value 1.
        switch (Vehicle)
        {
            case PlayerVehicle.HoverBoard:
                lives = 2;
                break;
            case PlayerVehicle.StolenCape:
                lives = 3;
                break;
            case PlayerVehicle.UFOFromPluto:
                lives = 5;
                break;
            default:
                lives = 1;
                break;
        }

        StartCoroutine(WaitForStartUp(startUpDelay));
    }

    public IEnumerator WaitForStartUp(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Running starts only if lives remain; Update does nothing until then.
        isRunning = lives > 0;
    }

    private void Update()
    {
        // No input, movement or collisions before start-up, after game over or while the game is
        // paused.
        if (!isRunning || GameController.IsPaused)
        {
            return;
        }

        if (InputController.Instance.IsInput(InputController.InputType.SwipeLeft))
        {
            // Clamping makes a swipe toward an edge lane do nothing; a left and a right swipe in
            // the same frame from lane 0 go to -1 and back to 0.
            stripe = Mathf.Max(-1, stripe - 1);
        }

        if (InputController.Instance.IsInput(InputController.InputType.SwipeRight))
        {
            stripe = Mathf.Min(1, stripe + 1);
        }

        if (InputController.Instance.IsInput(InputController.InputType.SwipeUp))
        {
            // A new swipe moves the end time, so swiping during a jump extends it; jump and duck
            // windows may overlap.
            jumpEndTime = Time.time + jumpTime;
        }

        if (InputController.Instance.IsInput(InputController.InputType.SwipeDown))
        {
            duckEndTime = Time.time + duckTime;
        }

        // Speed grows linearly up to the cap; from 20 at 0.5 per second it reaches 40 after 40
        // seconds.
        ForwardMovingSpeed = Mathf.Min(forwardMaxMovingSpeed, ForwardMovingSpeed + forwardAcceleration * Time.deltaTime);

        // Z before this frame's move, so the whole span crossed in the frame is tested and a fast
        // frame cannot skip past a short obstacle.
        float previousZ = transform.position.z;
        float distance = ForwardMovingSpeed * Time.deltaTime;
        // X snaps to the lane at once, with no sideways travel.
        transform.localPosition = new Vector3(stripe * stripeWidth, 0, transform.localPosition.z + distance);
        // Fly or jump wins over duck, so an overlapping duck does not change the height while a
        // jump lasts.
        Person.localPosition = new Vector3(0, IsFlyMode || IsJumping ? movingUpAltitude : (IsDucking ? movingDownAltitude : 0), 0);

        StatsController.Instance.AddDistance(distance);

        MeetObstacles(previousZ, transform.position.z);
    }

    /// <summary>
    /// Checks every active child with an Obstacle on every part each frame. An obstacle covers its
    /// z plus or minus lenght / 2 and is met when that overlaps the frame's span: one at z 100 with
    /// lenght 2 covers 99 to 101, so a move from 98.5 to 99.2 meets it.
    /// </summary>
    private void MeetObstacles(float fromZ, float toZ)
    {
        foreach (TerrainPart part in TerrainController.Instance.Parts)
        {
            foreach (Transform child in part.transform)
            {
                var obstacle = child.GetComponent<Obstacle>();

                // Testing isRunning here stops further meetings in the same loop once a crash has
                // ended the run.
                if (obstacle == null || !child.gameObject.activeInHierarchy || !isRunning)
                {
                    continue;
                }

                float z = child.position.z;

                if (fromZ > z + obstacle.lenght / 2 || toZ < z - obstacle.lenght / 2 || !IsInStripe(obstacle))
                {
                    continue;
                }

                int metOnPart;

                // An obstacle is met once per part. The part index is stored, not just the
                // obstacle, so the same object placed again on a recycled part with a new index
                // can be met again.
                if (metObstacles.TryGetValue(obstacle, out metOnPart) && metOnPart == part.IndexNumber)
                {
                    continue;
                }

                metObstacles[obstacle] = part.IndexNumber;
                Meet(obstacle);
            }
        }
    }

    private bool IsInStripe(Obstacle obstacle)
    {
        // With GoldenStaff attached every alcohol object counts as in the lane, so bottles in
        // other lanes are collected too.
        if (Obstacle.IsAlcohol(obstacle.gameObject) && PowerUp.IsPowerUpAttached(gameObject, PowerUp.PowerUpType.GoldenStaff))
        {
            return true;
        }

        if (obstacle.Width == Obstacle.ObstacleWidth.AllStripes)
        {
            // An obstacle across all lanes hits unless the current lane is listed as free.
            return obstacle.FreeStripes == null || !obstacle.FreeStripes.Contains(stripe);
        }

        // The obstacle's lane is its local x over the lane width, rounded: x 3.2 with width 3
        // gives 1.07 and so lane 1.
        return Mathf.RoundToInt(obstacle.transform.localPosition.x / stripeWidth) == stripe;
    }

    /// <summary>
    /// Fly mode and TigerClaw avoid any obstacle; otherwise AvoidWay says whether a jump, a duck or
    /// either gets past it, and any other value cannot be avoided.
    /// </summary>
    private bool IsAvoided(Obstacle obstacle)
    {
        if (IsFlyMode || PowerUp.IsPowerUpAttached(gameObject, PowerUp.PowerUpType.TigerClaw))
        {
            return true;
        }

        switch (obstacle.AvoidWay)
        {
            case Obstacle.ObstacleAvoidWay.Up:
                return IsJumping;
            case Obstacle.ObstacleAvoidWay.Down:
                return IsDucking;
            case Obstacle.ObstacleAvoidWay.UpDown:
                return IsJumping || IsDucking;
            default:
                return false;
        }
    }

    private void Meet(Obstacle obstacle)
    {
        GameObject gObj = obstacle.gameObject;

        if (Obstacle.IsObstacle(gObj))
        {
            if (IsAvoided(obstacle))
            {
                return;
            }

            lives--;
            Debug.Log("crash: " + lives + " lives left");

            if (lives <= 0)
            {
                // Clearing isRunning stops Update and the remaining checks of this frame's loop
                // before GameOver is called.
                isRunning = false;
                GameController.Instance.GameOver();
            }
        }
        else if (Obstacle.IsAlcohol(gObj))
        {
            StatsController.Instance.AddBottle();
            gObj.SetActive(false);

            // A bottle within one second of the last continues the sound sequence, others start it
            // anew: bottles at 10.0 and 10.8 s give PlayNext, a third at 12.0 s PlayNew. The
            // lastBottleTime test keeps the first bottle of a run on PlayNew.
            if (Time.time - lastBottleTime <= 1f && lastBottleTime >= 0)
            {
                BottlesSoundsController.PlayNext();
            }
            else
            {
                BottlesSoundsController.PlayNew();
            }

            lastBottleTime = Time.time;
        }
        else if (Obstacle.IsPowerUp(gObj))
        {
            gObj.SetActive(false);
            AttachPowerUp(obstacle.Type);
        }
    }

    /// <summary>
    /// Claw, Portal and WineBooster map to their own power-ups and any other type gives
    /// GoldenStaff; only Portal passes an end callback.
    /// </summary>
    private void AttachPowerUp(Obstacle.ObstacleType obstacleType)
    {
        PowerUp.PowerUpType type;
        PowerUp.PowerUpEventsHandler onEnd = null;

        switch (obstacleType)
        {
            case Obstacle.ObstacleType.Claw:
                type = PowerUp.PowerUpType.TigerClaw;
                break;
            case Obstacle.ObstacleType.Portal:
                type = PowerUp.PowerUpType.WormHole;
                // Portal effects start at once, and the callback handed to PowerUp undoes them
                // when the power-up ends.
                IsWormHole = true;
                IsFlyMode = true;
                GameController.Instance.ChangeCharacterOnScene(GameController.Instance.saveCharacter, false, GameController.Instance.RoosterAnimation);
                onEnd = delegate
                {
                    IsWormHole = false;
                    IsFlyMode = false;
                    GameController.Instance.ChangeCharacterOnScene(GameController.Instance.saveCharacter, true);
                };
                break;
            case Obstacle.ObstacleType.WineBooster:
                type = PowerUp.PowerUpType.WineBooster;
                break;
            default:
                type = PowerUp.PowerUpType.GoldenStaff;
                break;
        }

        PowerUp.AttachPowerUp(gameObject, type, onEnd);
        StatsController.Instance.PowerUpCollected(type);
    }
}
