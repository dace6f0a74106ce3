/*
 * Describes an item placed on the track (an obstacle, power-up, alcohol or dragon) along with its
 * lane, height and the way to avoid it. Static checks sort a GameObject by the Type of its
 * Obstacle component. InitObstacle reads Stripe, Height and FreeStripes, so these must be set
 * before it runs. It places the item in its parent's local space using the person controller's
 * stripe width and altitudes, then does setup for each type, such as hiding the free lane of an
 * arc or aiming a dragon that crosses. IndexNumber gives the index of the parent terrain part, or
 * -1 if the parent has none.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour {

	public enum ObstacleType { Obstacle, Arc, Dragon, DragonRight, DragonLeft, Portal, Alcohol, Claw, Bonus, Bridge, WineBooster, GoldenStaff, ArcLanterns, DragonsFire, PortalEnd, ArcLeft, ArcMiddle, ArcRight, InvisiblePower }

	public enum ObstaclePosition { OnGround, CharacterLevel }

	public enum ObstacleWidth { OneStripe, AllStripes }

	public enum ObstacleAvoidWay { Aside, Up, Down, UpDown, None }

	public ObstacleType Type;
	public ObstaclePosition Position;
	public ObstacleWidth Width;
	public ObstacleAvoidWay AvoidWay;
	public float lenght;
	public float Frequency;
	public List<BuildingsController.Environment.EnvironmentType> environmentTypes;

	public float Stripe {
		get;
		set;
	}

	public float Height {
		get;
		set;
	}

	public List<int> FreeStripes {
		get;
		set;
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public int IndexNumber {
		get {
			// Needs a parent transform.
			TerrainPart terrainPart = transform.parent.GetComponent<TerrainPart>();
			if (terrainPart != null) {
				return terrainPart.IndexNumber;
			}

			return -1;
		}
	}

	public static bool IsObstacleRecursively(GameObject gObj) {
		return ObstacleRecursively(gObj) != null;
	}

	/// <summary>
	/// Walks up the hierarchy and returns the first object, starting with gObj itself, whose
	/// Obstacle has an obstacle-class Type. An object with no parent is not checked and ends the
	/// search with null.
	/// </summary>
	public static Obstacle ObstacleRecursively(GameObject gObj) {
		if (gObj.transform.parent == null) {
			return null;
		}

		if (IsObstacle(gObj)) {
			return gObj.GetComponent<Obstacle>();
		}

		return ObstacleRecursively(gObj.transform.parent.gameObject);
	}

	public static bool IsObstacleType(ObstacleType type) {
		// Obstacle-class types are those to be avoided; Portal, PortalEnd, Alcohol, Claw, Bonus,
		// WineBooster, GoldenStaff and InvisiblePower are not among them.
		return type == ObstacleType.Obstacle || type == ObstacleType.Arc || type == ObstacleType.ArcLeft || type == ObstacleType.ArcRight || type == ObstacleType.ArcMiddle || type == ObstacleType.Dragon || type == ObstacleType.DragonRight || type == ObstacleType.DragonLeft || type == ObstacleType.Bridge || type == ObstacleType.ArcLanterns || type == ObstacleType.DragonsFire;
	}

	public static bool IsObstacle(GameObject gObj) {
		Obstacle obstacle = gObj.GetComponent<Obstacle>();
		if (obstacle == null) {
			return false;
		}

		return IsObstacleType(obstacle.Type);
	}

	public static bool IsPowerUpType(ObstacleType type) {
		return type == ObstacleType.Claw || type == ObstacleType.Portal || type == ObstacleType.WineBooster || type == ObstacleType.GoldenStaff;
	}

	public static bool IsPowerUp(GameObject gObj) {
		// Expects gObj to carry an Obstacle component; unlike IsObstacle, it has no null check.
		ObstacleType type = gObj.GetComponent<Obstacle>().Type;
		return IsPowerUpType(type);
	}

	private static bool IsObstacleType(GameObject gObj, ObstacleType type) {
		Obstacle obstacle = gObj.GetComponent<Obstacle>();
		if (obstacle == null) {
			return false;
		}

		return obstacle.Type == type;
	}

	public static bool IsAlcohol(GameObject gObj) {
		return IsObstacleType(gObj, ObstacleType.Alcohol);
	}

	public static bool IsPortal(GameObject gObj) {
		return IsObstacleType(gObj, ObstacleType.Portal);
	}

	public static bool IsWineBooster(GameObject gObj) {
		return IsObstacleType(gObj, ObstacleType.WineBooster);
	}

	public static bool IsGoldenStaff(GameObject gObj) {
		return IsObstacleType(gObj, ObstacleType.GoldenStaff);
	}

	public static bool IsClaw(GameObject gObj) {
		return IsObstacleType(gObj, ObstacleType.Claw);
	}

	public static bool IsInvisible(GameObject gObj) {
		return IsObstacleType(gObj, ObstacleType.InvisiblePower);
	}

	private float DragonAsideDefaultMovingSpeed {
		get {
			// Scales a base of 20 by forwardMinMovingSpeed relative to 40; a minimum speed of 60
			// gives 30.
			return 20.0f * (PersonController.Instance.forwardMinMovingSpeed / 40.0f);
		}
	}

	public void InitObstacle(object initObject) {
		// Stripe is a lane offset (the dragon code uses -1, 0 and 1) multiplied by stripeWidth.
		float x = Stripe * PersonController.Instance.stripeWidth;
		// The sign of Height chooses the up or down altitude, and Abs leaves the sign to Height
		// alone: Height -1 with movingDownAltitude of either -3 or 3 gives y = -3. During a
		// wormhole, alcohol is dropped to height 0.
		float y = (PersonController.Instance.IsWormHole && Type == ObstacleType.Alcohol ? 0.0f : Height) * Mathf.Abs(Height > 0.0f ? PersonController.Instance.movingUpAltitude : PersonController.Instance.movingDownAltitude);

		float baseHeight;
		if (Position == ObstaclePosition.OnGround) {
			baseHeight = 0.0f;
		} else {
			// Items at character level sit at the person's stationary height, converted into the
			// parent's local frame.
			Vector3 stationaryLocal = transform.parent.InverseTransformPoint(PersonController.Instance.StationaryPosition);
			baseHeight = stationaryLocal.y;
		}

		transform.localPosition = new Vector3(x, y + baseHeight, 0.0f);
		transform.localRotation = Quaternion.identity;

		switch (Type) {
		case ObstacleType.Arc:
			if (AvoidWay != ObstacleAvoidWay.Aside) {
				break;
			}
			// Hides the box and plane pieces for the first free lane. Their names add 2 to the
			// stripe, so stripe -1 maps to box1 and plane01, and stripe 1 to box3 and plane03.
			int freeStripe = FreeStripes[0];
			transform.FindChild("ModelHolder").FindChild(string.Format("box{0}", freeStripe + 2)).gameObject.active = false;
			transform.FindChild("ModelHolder").FindChild(string.Format("plane0{0}", freeStripe + 2)).gameObject.active = false;
			break;
		case ObstacleType.Dragon:
			GetComponent<DragonController>().stripe = Mathf.RoundToInt(Stripe);
			// Frees every lane except the dragon's own; Stripe 0 leaves {-1, 1}.
			FreeStripes = new List<int>() { -1, 0, 1 };
			FreeStripes.Remove(Mathf.RoundToInt(Stripe));
			break;
		case ObstacleType.DragonsFire:
			DragonsFireController fireController = GetComponent<DragonsFireController>();
			if (fireController == null) {
				break;
			}
			// The road height depends on whether the mountain environment is active.
			fireController.SetRoadHeight(BuildingsController.IsMountains ? 2.35f : 0.5f);
			break;
		case ObstacleType.DragonRight:
			// A crossing dragon starts at acrossStartX with ConstantMotion turned off. Its
			// sideways motion is scaled by current forward speed over minimum forward speed.
			// DragonRight moves toward negative x and DragonLeft toward positive x.
			transform.localPosition = new Vector3(GetComponent<DragonController>().acrossStartX, transform.localPosition.y, transform.localPosition.z);
			GetComponent<ConstantMotion>().enabled = false;
			GetComponent<ConstantMotion>().position = new Vector3(-DragonAsideDefaultMovingSpeed, 0.0f, 0.0f) * PersonController.Instance.ForwardMovingSpeed / PersonController.Instance.forwardMinMovingSpeed;
			break;
		case ObstacleType.DragonLeft:
			transform.localPosition = new Vector3(GetComponent<DragonController>().acrossStartX, transform.localPosition.y, transform.localPosition.z);
			GetComponent<ConstantMotion>().enabled = false;
			GetComponent<ConstantMotion>().position = new Vector3(DragonAsideDefaultMovingSpeed, 0.0f, 0.0f) * PersonController.Instance.ForwardMovingSpeed / PersonController.Instance.forwardMinMovingSpeed;
			break;
		}
	}

	/// <summary>
	/// Puts the object on a lane 9.5 units wide. A null index picks -1, 0 or 1 at random, because
	/// the integer Random.Range excludes its upper bound.
	/// </summary>
	private int InitPositionByStripe(object indexObj) {
		int index;
		if (indexObj == null) {
			index = Random.Range(-1, 2);
		} else {
			index = (int) indexObj;
		}

		transform.localPosition = new Vector3(index * 9.5f, transform.localPosition.y, transform.localPosition.z);

		return index;
	}
}
