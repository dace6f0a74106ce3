/*
 * Shows the options screen. Start reads the tutorial and camera flags from PlayerPrefs and the
 * volumes from AudioController into fields. OnGUI lets sliders and a toggle edit those copies.
 * Only the back button writes them back, saves the volumes, and switches the scene controller to
 * the main menu.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour
{
    public GUISkin menuSkin;
    public GUISkin optionsMenuSkin;
    public float sliderThumbSize;

    private float audioVolume;
    private float musicVolume;

    private bool tutorial;
    private bool firstPersonCamera;
    public Texture2D back;
    public GUIStyle onStyle;
    public GUIStyle offStyle;
    private void Start()
    {
        // Tutorial defaults to on and the first-person camera to off when no preference is stored.
        tutorial = PlayerPrefs.GetInt("Tutorial", 1) == 1;
        firstPersonCamera = PlayerPrefs.GetInt("Camera", 0) == 1;

        AudioController.LoadVolumes();

        audioVolume = AudioController.SoundVolume;
        musicVolume = AudioController.MusicVolume;
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
        // Called with the 480x800 size that the fixed rects below are laid out in.
        MainMenuController.AutoResize(480, 800);
        GUI.skin = menuSkin;
        GUIStyle backStyle = new GUIStyle();
        backStyle.normal.background = back;
        // The back button is the only place edits are saved; until then changes live only in the
        // fields.
        if (GUI.Button(new Rect(165, 660, 150, 60), "", backStyle))
        {
            PlayerPrefs.SetInt("Tutorial", tutorial ? 1 : 0);
            PlayerPrefs.SetInt("Camera", firstPersonCamera ? 1 : 0);
            AudioController.SoundVolume = audioVolume;
            AudioController.MusicVolume = musicVolume;
            AudioController.SaveVolumes();
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
        }
        DisplayContent();
    }

    void DisplayContent()
    {
        GUI.skin = menuSkin;

        var sliderStyle = new GUIStyle();
        sliderStyle.font = menuSkin.font;
        sliderStyle.alignment = TextAnchor.UpperRight;
        sliderStyle.normal.textColor = Color.white;

        // adjust thumb size
        GUI.skin.horizontalSliderThumb.fixedWidth = 40f;
        // This changes menuSkin's thumb style in place, so other GUI drawn with this skin also
        // gets 40x40 thumbs.
        GUI.skin.horizontalSliderThumb.fixedHeight = 40f;

        GUI.Label(new Rect(10, 250, 200, 70), string.Empty, sliderStyle);
        // Both sliders range from 0 to 1 and write straight into the unsaved volume fields.
        musicVolume = GUI.HorizontalSlider(new Rect(230, 325, 185, 30), musicVolume, 0, 1);

        GUI.Label(new Rect(10, 360, 200, 70), string.Empty, sliderStyle);
        audioVolume = GUI.HorizontalSlider(new Rect(230, 420, 185, 30), audioVolume, 0, 1);

        GUI.Label(new Rect(10, 470, 200, 70), string.Empty, sliderStyle);

        GUI.skin = optionsMenuSkin;

        // The button's style shows the current state, and each click flips the unsaved tutorial
        // flag.
        if (GUI.Button(new Rect(295, 504, 80, 50), string.Empty, tutorial ? onStyle : offStyle))
        {
            tutorial = !tutorial;
        }
    }
}
