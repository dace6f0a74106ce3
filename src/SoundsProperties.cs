/*
 * Exposes the scene's bottle, button and two music clips through a static Instance that Awake
 * sets.
 */
using UnityEngine;

public class SoundsProperties : MonoBehaviour
{
    public AudioClip bottlesSound;
    public AudioClip buttonsSound;
    public AudioClip sceneMusicNormal;
    public AudioClip sceneMusicSurvival;

    public static SoundsProperties Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        Instance = this;
    }
}
