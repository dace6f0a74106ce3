/*
 * Exposes the scene's normal and survival skybox materials through a static Instance set in Awake.
 */
using UnityEngine;

public class SkyboxesProperties : MonoBehaviour
{
    public Material normalSkybox;
    public Material survivalSkybox;

    public static SkyboxesProperties Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        Instance = this;
    }
}
