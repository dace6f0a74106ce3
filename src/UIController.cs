/*
 * Draws the in-game GUI laid out for a 480 x 800 screen, showing what the UIType set through
 * SetUiType calls for: a pause button in play, resume, new game and main menu buttons while
 * paused, and the run's score, distance and gems with restart and menu buttons after death. The
 * two static flags mark an open confirmation dialog and hide the pause buttons until CloseDialog
 * clears them.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    public enum UIType { InGame, Pause, DeathScreen }

    public static UIController Instance;

    /// <summary>
    /// Static, so an open dialog stays marked across OnGUI calls until a dialog callback runs
    /// CloseDialog.
    /// </summary>
    public static bool isNewGameClicked;
    public static bool isMainMenuPauseScreeClicked;

    public GUISkin inGameSkin;
    public Texture2D pauseTexture;
    public Texture2D resumeTexture;
    public Texture2D newGameTexture;
    public Texture2D mainMenuTexture;
    public Texture2D restartTexture;
    public Texture2D menuTexture;

    private UIType currentType;

    private void Awake()
    {
        Instance = this;
    }

    public void SetUiType(UIType type)
    {
        currentType = type;
    }

    private static void CloseDialog()
    {
        isNewGameClicked = false;
        isMainMenuPauseScreeClicked = false;
    }

    private void OnGUI()
    {
        // The rects below are in the 480 x 800 units passed here.
        MainMenuController.AutoResize(480, 800);
        GUI.skin = inGameSkin;

        switch (currentType)
        {
            case UIType.InGame:
                // ButtonSound returns true on the frame the button is pressed.
                if (AudioController.ButtonSound(new Rect(400, 10, 70, 70), pauseTexture))
                {
                    GameController.Pause();
                }
                break;

            case UIType.Pause:
                // The dialog asks over an empty screen
                if (isNewGameClicked || isMainMenuPauseScreeClicked)
                {
                    break;
                }

                if (AudioController.ButtonSound(new Rect(140, 200, 200, 80), resumeTexture))
                {
                    GameController.Resume();
                }

                if (AudioController.ButtonSound(new Rect(140, 300, 200, 80), newGameTexture))
                {
                    isNewGameClicked = true;
                    // Yes resets the game the same way as the death screen's restart button and
                    // clears the flags; No only clears them.
                    GetComponent<MenuScreen>().ShowDialog("New Game", "Start a new game?", MenuScreen.DialogInfo.DialogButtonsType.YesNo,
                        delegate { GameController.Instance.Reset(2); CloseDialog(); }, CloseDialog, null);
                }

                if (AudioController.ButtonSound(new Rect(140, 400, 200, 80), mainMenuTexture))
                {
                    isMainMenuPauseScreeClicked = true;
                    GetComponent<MenuScreen>().ShowDialog("Main Menu", "Go to the main menu?", MenuScreen.DialogInfo.DialogButtonsType.YesNo,
                        CloseDialog, CloseDialog, null);
                }
                break;

            case UIType.DeathScreen:
                // N0 groups thousands and shows no decimals, so a Distance of 1234.6 shows as
                // 1,235 under an English culture.
                GUI.Label(new Rect(90, 200, 300, 60), string.Format("Score: {0:N0}", StatsController.Instance.Score));
                GUI.Label(new Rect(90, 260, 300, 60), string.Format("Distance: {0:N0} m", StatsController.Instance.Distance));
                GUI.Label(new Rect(90, 320, 300, 60), string.Format("Gems: {0}", StatsController.Instance.BottlesCount));

                if (AudioController.ButtonSound(new Rect(40, 450, 180, 80), restartTexture))
                {
                    GameController.Instance.Reset(2);
                }

                if (AudioController.ButtonSound(new Rect(260, 450, 180, 80), menuTexture))
                {
                    GameController.Instance.Reset(1);
                }
                break;
        }
    }
}
