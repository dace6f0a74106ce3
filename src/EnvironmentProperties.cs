/*
 * Exposes an inspector-filled list of environments through a static Instance assigned in Awake, so
 * other scripts can read it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentProperties : MonoBehaviour
{

    public List<BuildingsController.Environment> environments;

    public static EnvironmentProperties Instance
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
