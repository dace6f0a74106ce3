/*
 * Draws the stats screen with immediate-mode GUI. It shows two headed lists of label and value
 * pairs read from StatsController, one for the best single run and one for all-time totals. A Back
 * button asks SelectModeSceneController to return to the main menu. The inspector rects and
 * paddings place each piece.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsMenuController : MonoBehaviour
{
    public GUISkin menuSkin;
    public GUISkin inGameSkin;
    // single ui params
    public Rect singleHeaderRect;
    public Rect singleTextRect;
    public Vector2 singleTextPadding;
    // total ui params:
    public Rect totalHeaderRect;
    public Rect totalTextRect;
    public Vector2 totalTextPadding;
    public Rect buttonBackRect;

    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// Runs for each GUI event, so the header style and both dictionaries are rebuilt every time
    /// and show the current StatsController values.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin = menuSkin;

        var header = new GUIStyle
        {
            font = menuSkin.font,
            alignment = TextAnchor.MiddleCenter,
            normal = { textColor = new Color(0, 1, 1) }

        };

        GUI.Label(Tools.ScaleRect(singleHeaderRect, true, false), "Single Fly", header);

        var singleLists = new Dictionary<string, string>
        {
            {"Highest Score:", string.Format("{0:N0}", StatsController.Instance.HighestScore)},
            {"Longest Fly:"    , string.Format("{0} m", StatsController.Instance.LongestFly)   },
            {"Max Gems:"        , string.Format("{0}", StatsController.Instance.MaxBottles)    }
        };

        MenuScreen.DisplayListPair(singleLists, menuSkin, inGameSkin.font, menuSkin.font, singleTextRect, singleTextPadding);

        GUI.Label(Tools.ScaleRect(totalHeaderRect, true, false), "All Time", header);

        var totalLists = new Dictionary<string, string>
        {
            {"Total Games:", string.Format("{0}" , StatsController.Instance.TotalGames)   },
            {"Total Distance:", string.Format("{0:N0}", StatsController.Instance.TotalDistance)      },
            {"Total Gems:", string.Format("{0:N0}", StatsController.Instance.TotalBottles)}
        };

        MenuScreen.DisplayListPair(totalLists, menuSkin, inGameSkin.font, menuSkin.font, totalTextRect, totalTextPadding);

        // Relies on the scene controller's Awake having set Instance before this draws.
        if (AudioController.ButtonSound(Tools.ScaleRect(buttonBackRect, true, false), "Back"))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
        }
    }
}
