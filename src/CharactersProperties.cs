/*
 * Holds inspector-assigned character animation objects and hidden fall-shift bounds, and publishes
 * this component through a static Instance assigned in Awake so other scripts can reach it.
 */
using UnityEngine;

public class CharactersProperties : MonoBehaviour
{
    #region Public

    public GameObject TheFatDragonAnimation;
    public GameObject HoverBoardAnimation;
    public GameObject StolenCapeAnimation;
    public GameObject UFOFromPlutoAnimation;
    public GameObject RoosterAnimation;

    [HideInInspector]
    public float MinFallShifted = 3;

    [HideInInspector]
    public float MaxFallShifted = 6;

    /// <summary>
    /// Each Awake overwrites Instance, so with several components the last one awakened wins, and
    /// reading Instance before any Awake yields null.
    /// </summary>
    public static CharactersProperties Instance
    {
        get;
        private set;
    }

    #endregion

    #region Private

    private void Awake ()
	{
		Instance = this;
	}

    private void Start()
    {

    }

	private void Update ()
	{
	
	}

    #endregion
}
