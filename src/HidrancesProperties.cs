/*
 * Exposes an inspector-filled obstacle list via a static Instance; any access before Awake runs
 * finds Instance null.
 */
using UnityEngine;
using System.Collections.Generic;

public class HidrancesProperties : MonoBehaviour
{
    public List<Obstacle> obstacles;

    public static HidrancesProperties Instance
    {
        get;
        private set;
    }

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
}
