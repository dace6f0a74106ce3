/*
 * Runs a touch-driven menu screen. Start builds a background GUITexture and one GUITexture per
 * cloud, loads the dialog assets, and publishes the instance through the static menuScreen field.
 * Each OnGUI pass raises OnNonScrollViewGUI first. If OnScrollViewGUI has subscribers, it then
 * turns touch drags into a smoothed scroll offset and raises that event inside a scroll view. It
 * ends by drawing any pending dialog and the store arrow. ShowDialog with arguments only records a
 * DialogInfo, and the parameterless ShowDialog draws it on every pass until a button handler
 * clears IsDialogShown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
    /// <summary>
    /// Describes one drifting cloud. The GUITexture position is in viewport units, so speed is
    /// viewport widths per second, and pos is its current position, reset to startingPos in Start.
    /// </summary>
    [Serializable]
    public class MenuCloud
    {
        public Texture2D image;
        public float speed;
        public Vector2 startingPos;

        [HideInInspector]
        public GUITexture guiTexture;

        [HideInInspector]
        public Vector2 pos;
    }

    [Serializable]
    public class MenuText
    {
        public Font font;
        public Vector2 position;
        public string text;
    }

    public GUISkin menuSkin;
    public Texture2D background;
    public Texture2D yes;
    public Texture2D no;

    public Texture2D confirmationMessageBg;
    public Texture2D confirmationMessageNew;
    public Texture2D confirmationMessageMenu;
    public Texture2D confirmationMessageBox;

    public List<MenuCloud> clouds;
    public float cloudsSize;

    public MenuText header;

    /// <summary>
    /// Given in unscaled layout units and passed through Tools.ScaledRect on every pass;
    /// scrollHeight is the content height in the same units.
    /// </summary>
    public Rect scrollViewRect;
    public float scrollHeight;

    public Texture storeArrow;
    /// <summary>
    /// Bobbing state for the store arrow: arrowDelta walks up and down by arrowUpDown, and the
    /// arrow is drawn arrowDelta / 8 below arrowY.
    /// </summary>
    private float arrowX;
    private float arrowY = 65f;
    private float arrowDelta = 1f;
    private float arrowUpDown = 1f;

    /// <summary>
    /// Set in Start, so it refers to whichever instance started last.
    /// </summary>
    public static MenuScreen menuScreen;

    private DateTime lastCloudsDrawn;

    private Vector2 scrollPosition;
    /// <summary>
    /// Sliding window of the last scrollSmoothness touch deltas, averaged by SmoothDelta to ease
    /// scrolling in and out.
    /// </summary>
    private List<Vector2> deltas;
    public int scrollSmoothness;
    private int scrollTouchId;

    /// <summary>
    /// Where the latest touch began; compared with its end point to tell a drag from a tap.
    /// </summary>
    private Vector2 scrollTouchStartPos;
    /// <summary>
    /// Serves as the drag threshold, the message rect height, the arrow size and the arrow's bob
    /// range.
    /// </summary>
    private const float MoveDelta = 100f;

    [HideInInspector]
    public DialogParams dialogParams;
    public static bool isYesClicked = false;

    private DialogInfo dialogInfo;

    /// <summary>
    /// DrawClouds measures elapsed time from this stamp, so resetting it after a pause keeps clouds
    /// from jumping by the whole paused interval.
    /// </summary>
    public void ResetCloudsDeltaTime()
    {
        lastCloudsDrawn = DateTime.Now;
    }

    private void Start()
    {
        // Each asset is looked up by name under Resources, and the `as` casts give null when an
        // asset is absent or of another type.
        dialogParams = new DialogParams
        {
            MenuSkin = Resources.Load("DM_GUI_Menu_Skin") as GUISkin,
            InGameMenu = Resources.Load("DM_GUI_In-Game_Menu_Skin") as GUISkin,
            LabelRect = new Rect(0, 150, 300, 50),
            MessageRect = new Rect(0, 165, 180, MoveDelta),
            ButtonsRect = new Rect(52, 493, 170, 90),
            FrameRect = new Rect(0, 230, 480, 310),
            Background = Resources.Load("dialog-background") as Texture2D,
            Frame = Resources.Load("dialog-frame") as Texture2D,
            NewMessage = Resources.Load("new-text-1") as Texture2D,
            MenuMessage = Resources.Load("new-text") as Texture2D,
            InsufficientRingsMessage = Resources.Load("sorry") as Texture2D,

            okButton = Resources.Load("ok") as Texture2D,
            no = Resources.Load("no") as Texture2D
        };

        menuScreen = this;

        CreateGuiTexture("Background", transform, new Vector3(0.5f, 0.5f, 0), background);

        foreach (MenuCloud cloud in clouds)
        {
            cloud.pos = cloud.startingPos;
            cloud.guiTexture = CreateGuiTexture("Cloud", transform, Vector3.zero, cloud.image);
            // Height is divided by the screen aspect so the image keeps its shape. On a 480x800
            // screen with cloudsSize 0.002, a 100x50 image scales to 0.2 by 0.06, which is 96 by
            // 48 pixels, still 2:1.
            cloud.guiTexture.transform.localScale = new Vector3(cloud.image.width * cloudsSize, cloud.image.height * cloudsSize / ((float)Screen.height / Screen.width), 1);
        }

        ResetCloudsDeltaTime();

        scrollPosition = Vector2.zero;
        // Prefills the window with zeros so SmoothDelta averages a full window from the first
        // frame.
        ResetDeltas();
    }

    private void Update()
    {
    }

    private void DrawClouds()
    {
        // Seconds since the previous call, or since ResetCloudsDeltaTime.
        double timeDelta = (DateTime.Now - lastCloudsDrawn).TotalMilliseconds / 1000;

        foreach (MenuCloud cloud in clouds)
        {
            cloud.pos += new Vector2(cloud.speed * (float)timeDelta, 0);

            // Past 1.2 the cloud is off the right edge, so it restarts just off the left edge at
            // its original height.
            if (cloud.pos.x >= 1.2f)
            {
                cloud.pos = new Vector2(-0.2f, cloud.startingPos.y);
            }

            // A z of 1 layers the cloud in front of the background, which Start creates at z 0.
            cloud.guiTexture.transform.localPosition = new Vector3(cloud.pos.x, cloud.pos.y, 1);
        }

        lastCloudsDrawn = DateTime.Now;
    }

    /// <summary>
    /// The zero default inset makes the texture's on-screen size come only from the transform
    /// scale, which is how Start sizes the clouds.
    /// </summary>
    public static GUITexture CreateGuiTexture(string name, Transform guiParent, Vector3 pos, Texture2D texture, Rect? pixelInset = null)
    {
        var guiTextureObject = new GameObject(name);
        guiTextureObject.transform.parent = guiParent;
        guiTextureObject.transform.localPosition = pos;

        var guiTexture = guiTextureObject.AddComponent<GUITexture>();
        guiTexture.texture = texture;
        guiTexture.pixelInset = pixelInset.HasValue ? pixelInset.Value : new Rect(0, 0, 0, 0);

        return guiTexture;
    }

    /// <summary>
    /// Creates a centered black label with a fixed font size of 35.
    /// </summary>
    private static GUIText CreateGuiText(string name, Transform guiParent, Vector3 pos, Font font, string content)
    {
        var guiTextObject = new GameObject(name);
        guiTextObject.transform.parent = guiParent;
        guiTextObject.transform.localPosition = pos;

        var guiText = guiTextObject.AddComponent<GUIText>();
        guiText.font = font;
        guiText.fontSize = 35;
        guiText.material.color = new Color(0, 0, 0);
        guiText.text = content;
        guiText.anchor = TextAnchor.MiddleCenter;

        return guiText;
    }

    /// <summary>
    /// Draws each entry as a row, with the key right-aligned in white and the value left-aligned in
    /// cyan. With rect.x 100, width 200 and padding (20, 40), the key box starts at 90 and the
    /// value box at 110, each 100 wide, and the next row is 40 lower.
    /// </summary>
    public static void DisplayListPair(Dictionary<string, string> lists, GUISkin skin, Font fontRight, Font fontLeft, Rect rect, Vector2 padding)
    {
        GUI.skin = skin;

        var labelStyle = new GUIStyle
        {
            font = fontLeft,
            alignment = TextAnchor.MiddleRight,
            normal = { textColor = new Color(1, 1, 1) }
        };

        var valueStyle = new GUIStyle
        {
            font = fontRight,
            alignment = TextAnchor.MiddleLeft,
            normal = { textColor = new Color(0, 1, 1) }
        };

        float currentPaddingY = 0;
        foreach (var pair in lists)
        {
            GUI.Label(Tools.ScaledRect(rect.x - padding.x / 2, rect.y + currentPaddingY, rect.width / 2, rect.height, true, false), pair.Key, labelStyle);
            GUI.Label(Tools.ScaledRect(rect.x + padding.x / 2, rect.y + currentPaddingY, rect.width / 2, rect.height, true, false), pair.Value, valueStyle);

            currentPaddingY += padding.y;
        }
    }

    private void ResetDeltas()
    {
        deltas = new List<Vector2>();

        for (int i = 0; i != scrollSmoothness; ++i)
        {
            deltas.Add(Vector2.zero);
        }
    }

    /// <summary>
    /// Appending one delta and dropping the oldest keeps the window at scrollSmoothness entries.
    /// </summary>
    private void UpdateDelta(Vector2 delta)
    {
        deltas.Add(delta);
        deltas.RemoveAt(0);
    }

    private Vector2 SmoothDelta
    {
        get
        {
            // Mean of the window: with four entries (0,8), (0,0), (0,4), (0,0) the result is
            // (0,3).
            return deltas.Aggregate(Vector2.zero, (current, delta) => current + delta) / deltas.Count;
        }
    }

    /// <summary>
    /// handleTap tells subscribers whether this pass may react to taps.
    /// </summary>
    public delegate void MenuScreenEventHandler(bool handleTap);
    public event MenuScreenEventHandler OnScrollViewGUI;
    public event MenuScreenEventHandler OnNonScrollViewGUI;

    /// <summary>
    /// Set by ShowDialog with arguments and cleared by the handlers it chains onto each button.
    /// </summary>
    private bool IsDialogShown
    {
        get;
        set;
    }

    private void OnGUI()
    {
        if (OnNonScrollViewGUI != null)
        {
            // Non-scroll UI ignores taps while a dialog is open.
            OnNonScrollViewGUI(!IsDialogShown);
        }

        if (OnScrollViewGUI != null)
        {
            GUI.skin = menuSkin;

            Rect scrollViewRectScaled = Tools.ScaledRect(scrollViewRect.x, scrollViewRect.y, scrollViewRect.width, scrollViewRect.height, true, false);
            // Widening by the scrollbar width and shifting left by half keeps the content area at
            // its scaled width and centered once the vertical scrollbar takes its space.
            scrollViewRectScaled.width += GUI.skin.verticalScrollbar.fixedWidth + 1;
            scrollViewRectScaled.x -= GUI.skin.verticalScrollbar.fixedWidth / 2;

            if (!IsDialogShown)
            {
                if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
                {
                    scrollTouchStartPos = Input.touches[0].position;
                }

                // Only drags inside the view feed the window. Every other pass pushes a zero, so
                // the average decays to zero over scrollSmoothness passes and scrolling eases to a
                // stop.
                if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved &&
                    Tools.IsInsideRect(Input.touches[0].position, scrollViewRectScaled))
                {
                    UpdateDelta(Input.touches[0].deltaPosition);
                }
                else
                {
                    UpdateDelta(Vector2.zero);
                }

                // The smoothed finger movement is divided by Tools.ScreenHeightCoefficient before
                // it is added to the scroll offset.
                scrollPosition += SmoothDelta / Tools.ScreenHeightCoefficient;
            }

            Rect scrollContentRect = Tools.ScaledRect(0, 0, scrollViewRect.width, scrollHeight, true, false);
            // The scrollbar can also change the offset, so the returned position is stored back.
            scrollPosition = GUI.BeginScrollView(scrollViewRectScaled, scrollPosition, scrollContentRect, false, true);
            // A touch that just ended or was cancelled after travelling more than MoveDelta from
            // its start counts as a scroll, so its release must not press a button inside the
            // view.
            var moveCondition =
                Input.touchCount > 0 &&
                (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled) &&
                Tools.ScaleScalar((Input.touches[0].position - scrollTouchStartPos).magnitude) > MoveDelta;
            var handleTaps = !moveCondition && !IsDialogShown;

            OnScrollViewGUI(handleTaps);
            GUI.EndScrollView();
        }

        // Drawn after the scroll view so immediate-mode GUI paints the dialog on top.
        if (IsDialogShown)
        {
            ShowDialog();
        }

        // The H and S keys set the StoreArrow preference to 1 and 0.
        if (Input.GetKeyDown(KeyCode.H))
        {
            PlayerPrefs.SetInt("StoreArrow", 1);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            PlayerPrefs.SetInt("StoreArrow", 0);
        }

        if (SelectModeSceneController.Instance != null)
        {
            // While the store menu is shown, any smoothed vertical scroll above 0.01 sets
            // StoreArrow to 1.
            if (SelectModeSceneController.Instance.CurrentType == SelectModeSceneController.UIType.StoreMenu)
            {
                if (Mathf.Abs(SmoothDelta.y) > 0.01f)
                {
                    PlayerPrefs.SetInt("StoreArrow", 1);
                }

                int depth = GUI.depth;
                GUI.depth = 1;
                // Reverses direction at MoveDelta and below 0. Since this runs on each OnGUI call,
                // the bob speed depends on how many GUI events arrive, and the offset stays within
                // roughly 0 to 12.5 units.
                if (arrowDelta >= MoveDelta || arrowDelta < 0)
                {
                    arrowUpDown *= -1;
                }

                arrowDelta += arrowUpDown;

                GUI.DrawTexture(Tools.ScaleRect(new Rect(arrowX, arrowY + (arrowDelta / 8), MoveDelta, MoveDelta), true, true), Resources.Load("menuStoreArrow") as Texture);
                GUI.depth = depth;
            }
        }
    }

    [Serializable]
    public class ButtonsSeriesInfo
    {
        public Rect labelRect;
        public float labelBottomPadding;
        public float labelTopPadding;
        public Rect buttonsPadding;
    }

    /// <summary>
    /// Returns the height the label and buttons take up. With labelBottomPadding 50,
    /// buttonsPadding.height 80, three unchecked buttons and labelTopPadding 20, padding runs 50,
    /// 130, 210, 290, and the result is 290 - 80 + 20 = 230.
    /// </summary>
    public float DisplayButtonsSeries(string label, List<MenuListButton> buttons, ButtonsSeriesInfo info, bool handleTap)
    {
        var style = new GUIStyle
                        {
                            font = header.font,
                            alignment = TextAnchor.MiddleCenter,
                            normal = { textColor = new Color(1, 0.85f, 0) }
                        };

        GUI.Label(Tools.ScaleRect(info.labelRect, true, false), label, style);
        var padding = info.labelBottomPadding;

        foreach (MenuListButton button in buttons)
        {
            button.DisplayButton(padding, handleTap);
            padding += info.buttonsPadding.height;

            if (button.IsChecked)
            {
                // A checked button is taller, so the following buttons move down by the difference
                // between its checked and normal backgrounds.
                padding += button.CheckedInfo.backgroundRect.height - button.Info.backgroundRect.height;
            }
        }

        return padding - info.buttonsPadding.height + info.labelTopPadding;
    }

    public void ShowDialog(string label, string message, DialogInfo.DialogButtonsType buttonsType, DialogInfo.DialogEventHandler onYes, DialogInfo.DialogEventHandler onNo, DialogInfo.DialogEventHandler onOk)
    {
        // A second request is dropped while a dialog is showing.
        if (IsDialogShown)
        {
            return;
        }

        IsDialogShown = true;

        dialogInfo = new DialogInfo
                     {
                         Label = label,
                         Message = message,
                         Params = dialogParams,
                         ButtonsType = buttonsType
                     };

        // Multicast delegates run in subscription order, so the caller's handler runs before the
        // closure that hides the dialog.
        dialogInfo.OnNo += onNo;
        dialogInfo.OnNo += () => IsDialogShown = false;

        dialogInfo.OnYes += onYes;
        dialogInfo.OnYes += () => IsDialogShown = false;

        dialogInfo.OnOk += onOk;
        dialogInfo.OnOk += () => IsDialogShown = false;
    }

    /// <summary>
    /// Picks its content from static flags on StoreMenuController and UIController. The
    /// insufficient-ring graphics use scaled rects, while the new-game and main-menu graphics use
    /// fixed 480x800 coordinates.
    /// </summary>
    private void ShowDialog()
    {
        Debug.Log("showing dialog");

        GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.6f);

        GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        if (StoreMenuController.isInsufficientRing)
        {
            GUI.DrawTexture(Tools.ScaleRect(dialogInfo.Params.LabelRect, true, false), dialogInfo.Params.Background);
            GUI.DrawTexture(Tools.ScaleRect(dialogInfo.Params.MessageRect, true, false), dialogInfo.Params.Frame);
        }

        if (UIController.isNewGameClicked || UIController.isMainMenuPauseScreeClicked)
        {
            GUI.DrawTexture(new Rect(0, 0, 480, 800), dialogInfo.Params.Background);
            GUI.DrawTexture(new Rect(0, 230, 480, 310), dialogInfo.Params.Frame);
        }

        if (UIController.isNewGameClicked)
        {
            GUI.DrawTexture(new Rect(20, 263, 440, 230), dialogInfo.Params.NewMessage);
        }

        if (UIController.isMainMenuPauseScreeClicked)
        {
            Debug.Log("PersonController.Instance.moveNow = true;");
            PersonController.Instance.moveNow = true;
            GUI.DrawTexture(new Rect(20, 263, 440, 230), dialogInfo.Params.MenuMessage);
        }

        if (StoreMenuController.isInsufficientRing)
        {
            GUI.DrawTexture(new Rect(-18, 210, 400, 200), dialogInfo.Params.InsufficientRingsMessage);

            // The ring flag is cleared after the Ok handlers run, which also hides the dialog.
            if (GUI.Button(new Rect(120, 450, 130, 70), dialogInfo.Params.okButton))
            {
                dialogInfo.OkClicked();
                StoreMenuController.isInsufficientRing = false;
            }
        }

        // Yes and No buttons appear only for the YesNo type.
        if (dialogInfo.ButtonsType == MenuScreen.DialogInfo.DialogButtonsType.YesNo)
        {
            // If the dialog came from the pause screen's main-menu option, the game is reset
            // before the Yes handlers run. The coroutine runs on this component.
            if (GUI.Button(new Rect(42, 493, 200, 110), yes))
            {
                if (UIController.isMainMenuPauseScreeClicked)
                {
                    GameController.Instance.Reset(1);
                }
                dialogInfo.YesClicked();
                AvimationControlScript.newGameTemp = 0;
                isYesClicked = true;
                StartCoroutine(PersonController.Instance.WaitForStartUp(0.0f));
            }

            if (GUI.Button(new Rect(270, 498, 180, 90), dialogInfo.Params.no))
            {
                dialogInfo.NoClicked();
                UIController.isNewGameClicked = false;
            }
        }
    }

    /// <summary>
    /// Created in Start from Resources and copied into every DialogInfo.
    /// </summary>
    [Serializable]
    public class DialogParams
    {
        public GUISkin MenuSkin;
        public GUISkin InGameMenu;

        public Font MessageFont;

        public Rect LabelRect;
        public Rect MessageRect;
        public Rect ButtonsRect;
        public Rect FrameRect;

        public Texture2D Background;
        public Texture2D Frame;

        public Texture2D NewMessage;
        public Texture2D MenuMessage;
        public Texture2D InsufficientRingsMessage;
        public Texture2D okButton;
        public Texture2D no;
    }

    /// <summary>
    /// Holds one dialog request and the button handlers that ShowDialog chains together.
    /// </summary>
    [Serializable]
    public class DialogInfo
    {
        public enum DialogButtonsType
        {
            YesNo,
            Ok
        }

        public delegate void DialogEventHandler();
        public event DialogEventHandler OnYes;
        public event DialogEventHandler OnNo;
        public event DialogEventHandler OnOk;

        public string Label;
        public string Message;
        public DialogButtonsType ButtonsType;

        public DialogParams Params;

        /// <summary>
        /// Does nothing when no handlers are attached, and likewise for NoClicked and OkClicked.
        /// </summary>
        public void YesClicked()
        {
            if (OnYes != null)
            {
                OnYes();
            }
        }

        public void NoClicked()
        {
            if (OnNo != null)
            {
                OnNo();
            }
        }

        public void OkClicked()
        {
            if (OnOk != null)
            {
                OnOk();
            }
        }
    }
}
