/*
 * Runs the store screen: it lists power-up upgrades, vehicles and a game mode as rows, charges
 * gems for them and saves the results in PlayerPrefs. Start copies the inspector textures into
 * static fields, builds the rows with StoreButton.InitButtons, and hooks each row's buy and select
 * events to this controller. Each frame the MenuScreen scroll view calls DisplayContent, which
 * draws three groups of rows, and OnGUI draws the fixed header, banner and back button. A buy
 * click is routed by item type to a handler that takes gems, updates the row and writes keys built
 * from the row Id, such as "TigerClawLevel". InitButtons and IsVehicleBought read those same keys
 * back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreMenuController : MonoBehaviour
{
    // Constants
    public const string GoldenStaffButtonId              = "GoldenStaff";
    public const string WormHoleButtonId                 = "WormHole";
    public const string WineBoosterButtonId              = "WineBooster";
    public const string TigerClawButtonId                = "TigerClaw";
    public const string TheFatDragonButtonId             = "TheFatDragon";
    public const string HoverBoardButtonId               = "HoverBoard";
    public const string StolenCapeButtonId               = "StolenCape";
    public const string UFOFromPlutoButtonId             = "UFOFromPluto";
    public const string SurvivalModeButtonId             = "SurvivalMode";

    /// <summary>
    /// Despite the name, this text is appended after the Id. For example "GoldenStaff" + "Level"
    /// gives "GoldenStaffLevel", which is the key InitButtons reads back.
    /// </summary>
    public const string LevelPlayerPrefsPrefix           = "Level";
    public const string BottlesCountPlayerPrefsPrefix    = "BottlesCount";
    public const string IsBoughtPlayerPrefsPostfix       = "IsBought";

    /// <summary>
    /// Holds the chosen vehicle as its enum value cast to int. Readers default to TheFatDragon when
    /// the key is missing.
    /// </summary>
    public const string PlayerVehicleKey                 = "PlayerVehicle";

    /// <summary>
    /// Number of gems credited through AddBottlesToTotalBottlesCount when the banner purchase
    /// completes.
    /// </summary>
    private const int UpgradeEverythingBottlesQuantity   = 300000;

    /// <summary>
    /// A power-up that reaches this level is marked bought. The same value is the number of level
    /// icons drawn per power-up row.
    /// </summary>
    public const int MaxPowerUpLevel = 5;
    /// <summary>
    /// Set to true on every failed gem purchase below; nothing in this class sets it back to false.
    /// </summary>
    public static bool isInsufficientRing = false;
    public static bool isBuyButtonShown = false;
    /// <summary>
    /// Textures assigned in the inspector; Start copies them into the static fields below.
    /// </summary>
    public Texture2D magnetTex;
    public Texture2D doodleDooTex;
    public Texture2D multiplierTex;
    public Texture2D shieldTex;
    public Texture2D dragonTex;
    public Texture2D hoverBoardTex;
    public Texture2D flyingCarpetTex;
    public Texture2D spaceShipTex;
    public Texture2D survivalModeTex;
    /// <summary>
    /// Static copies exist because the static InitButtons can only reach static fields; they stay
    /// null until Start has run.
    /// </summary>
    static Texture2D magnet;
    static Texture2D doodleDoo;
    static Texture2D multiplier;
    static Texture2D shield;
    static Texture2D dragon;
    static Texture2D hoverBoard;
    static Texture2D flyingCarpet;
    static Texture2D spaceShip;
    static Texture2D survivalMode;
    public Texture2D back;

    public Texture2D isInsufficientRingTex;
    public GUISkin menuSkin;
    public GUISkin inGameSkin;
    public GUISkin optionsSkin;
    public Font bottlesFont;
    public Font buttonNameFont;
    public Font descriptionFont;
    public Rect bottlesRect;
    public Rect bottlesIconRect;
    /// <summary>
    /// Used as given, without scaling, while bannerRect goes through Tools.ScaleRect in OnGUI.
    /// </summary>
    public Rect getBottlesButtonRect;
    public Rect bannerRect;
    public Rect labelsRect;
    /// <summary>
    /// One layout is shared by every row; a row uses buttonsCheckedInfo while it is checked and
    /// buttonsInfo otherwise.
    /// </summary>
    public StoreButtonInfo buttonsInfo;
    public StoreButtonInfo buttonsCheckedInfo;
    /// <summary>
    /// These paddings and labelsRect are packed into the series info that DisplayContent passes to
    /// each group.
    /// </summary>
    public float labelsTopPadding;
    public float labelsBottomPadding;
    public float buttonsPadding;
    public Texture2D buttonBackground;
    public Texture2D iconBackground;
    public Texture2D bottleIcon;
    public Texture2D levelIconOn;
    public Texture2D levelIconOff;
    public Texture2D bannerTexture;

    public GUIStyle customGUIStyle;
    static string[] InAppPurchaseIds = new string[] {
        UpgradeEverythingInAppPurchaseId, UpgradeEverythingInAppPurchaseId1, 
        UpgradeEverythingInAppPurchaseId2, UpgradeEverythingInAppPurchaseId3,
        UpgradeEverythingInAppPurchaseId4, UpgradeEverythingInAppPurchaseId5
    };
    /// <summary>
    /// OnGUI's banner buys with this id.
    /// </summary>
    static string UpgradeEverythingInAppPurchaseId       = "com.ellavel.upgradeEverything1";
    static string UpgradeEverythingInAppPurchaseId1       = "com.ellavel.upgradeEverything2";
    static string UpgradeEverythingInAppPurchaseId2       = "com.ellavel.upgradeEverything3";
    static string UpgradeEverythingInAppPurchaseId3       = "com.ellavel.upgradeEverything4";
    static string UpgradeEverythingInAppPurchaseId4       = "com.ellavel.upgradeEverything5";

    static string UpgradeEverythingInAppPurchaseId5       = "com.ellavel.lives";

    /// <summary>
    /// Price of the next upgrade, indexed by the current level. A row at level 2 costs 8000, and
    /// the five steps cost 37000 in total.
    /// </summary>
    private static readonly int[] PowerUpUpgradePrices = { 1000, 3000, 8000, 10000, 15000 };

    /// <summary>
    /// Answers whether the player owns a vehicle, using the same purchase key that MarkItemAsBought
    /// writes.
    /// </summary>
    public static bool IsVehicleBought(PersonController.PlayerVehicle vehicle)
    {

        string buttonId = null;
        switch (vehicle)
        {
            case PersonController.PlayerVehicle.HoverBoard:
                buttonId = HoverBoardButtonId;
                break;
            case PersonController.PlayerVehicle.StolenCape:
                buttonId = StolenCapeButtonId;
                break;
            case PersonController.PlayerVehicle.UFOFromPluto:
                buttonId = UFOFromPlutoButtonId;
                break;
        }
        // Only HoverBoard, StolenCape and UFOFromPluto have a purchase key. Any other value, such
        // as TheFatDragon or None, counts as owned.
        if (buttonId == null)
        {
            return true;
        }
        // For example this reads "HoverBoardIsBought". A missing key reads as 0, so the vehicle is
        // not bought until MarkItemAsBought stores 1.
        return PlayerPrefs.GetInt(buttonId + IsBoughtPlayerPrefsPostfix) != 0;
    }
    /// <summary>
    /// One store row, with its item data, textures and drawing code. A single StoreButton also
    /// serves as the root that holds every row.
    /// </summary>
    private class StoreButton : MenuListButton
    {
        /// <summary>
        /// Start subscribes the controller's handlers to these events on each row; rows never act
        /// on a purchase themselves.
        /// </summary>
        public event StoreButtonEventsHandler OnBuyButtonClicked;
        public event StoreButtonEventsHandler OnStoreItemSelected;

        public delegate void StoreButtonEventsHandler(StoreButton button);

        private static StoreButton instance;
        /// <summary>
        /// The root built by InitButtons. Its Buttons list holds the nine rows, and its list
        /// helpers (UncheckAll, UnselectAll, GetButtonsById) are used across the controller.
        /// </summary>
        public static StoreButton Instance;
        public StoreMenuButtonType ButtonType { get; set; }
        public PersonController.PlayerVehicle PlayerVehicle { get; set; }
        public PowerUp.PowerUpType PowerUpType { get; set; }

        /// <summary>
        /// The current price in gems. Power-up prices change with level and are saved; vehicle and
        /// mode prices are fixed here.
        /// </summary>
        public int BottlesCount { get; set; }
        /// <summary>
        /// -1 marks items with no upgrade levels. Power-ups run from 0 up to MaxPowerUpLevel.
        /// </summary>
        public int Level { get; set; }
        public string AchievementId { get; set; }

        public GUISkin OptionsSkin { get; set; }
        public GUISkin InGameSkin { get; set; }
        public Font DescriptionFont { get; set; }
        public Texture2D IconBackground { get; set; }
        public Texture2D Icon { get; set; }
        public Texture2D BottleIcon { get; set; }
        public Texture2D LevelIconOn { get; set; }
        public Texture2D LevelIconOff { get; set; }
        public Texture2D MessageBgtex { get; set; }
        public Texture2D MessageBoxtex { get; set; }
        /// <summary>
        /// Builds a new root with its rows from saved PlayerPrefs, replacing any previous Instance,
        /// so Start must attach textures and events again afterwards. It reads the static textures,
        /// so it must run after Start has filled them.
        /// </summary>
        public static void InitButtons()
        {
            Instance = new StoreButton()
            {
                Buttons = new List<MenuListButton>()
                {
                    new StoreButton(){
                        // On first run a power-up has level 0 and price PowerUpUpgradePrices[0].
                        // Vehicles read PlayerVehicleKey with a default of TheFatDragon, so only
                        // that row starts as selected.
                        Id = GoldenStaffButtonId,
                        Name = "<color=white><size=44><b>Magnet</b></size></color>",
                        ButtonType = StoreMenuButtonType.PowerUp,
                        PowerUpType = PowerUp.PowerUpType.GoldenStaff,
                        PlayerVehicle = PersonController.PlayerVehicle.None,
                        BottlesCount = PlayerPrefs.GetInt("GoldenStaffBottlesCount", PowerUpUpgradePrices[0]),
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("GoldenStaffIsBought")),
                        IsSelected = false,
                        Description = "Increase the duration of the Magnet",
                        Level = PlayerPrefs.GetInt("GoldenStaffLevel", 0),
                        AchievementId = AchievementsController.FullyUpgradeGoldenBarId,
                        Icon = magnet
                    },
                    new StoreButton(){
                        Id = WormHoleButtonId,
                        Name = "<color=white><size=44><b>Smooth Run</b></size></color>",
                        ButtonType = StoreMenuButtonType.PowerUp,
                        PowerUpType = PowerUp.PowerUpType.WormHole,
                        PlayerVehicle = PersonController.PlayerVehicle.None,
                        BottlesCount = PlayerPrefs.GetInt("WormHoleBottlesCount", PowerUpUpgradePrices[0]),
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("WormHoleIsBought")),
                        IsSelected = false,
                        Description = "Increase the duration of the Doodle Doo",
                        Level = PlayerPrefs.GetInt("WormHoleLevel", 0),
                        AchievementId = AchievementsController.FullyUpgradeWormholeId,
                        Icon = doodleDoo
                    },
                    new StoreButton(){
                        Id = WineBoosterButtonId,
                        Name = "<color=white><size=44><b>Multiplier</b></size></color>",
                        ButtonType = StoreMenuButtonType.PowerUp,
                        PowerUpType = PowerUp.PowerUpType.WineBooster,
                        PlayerVehicle = PersonController.PlayerVehicle.None,
                        BottlesCount = PlayerPrefs.GetInt("WineBoosterBottlesCount", PowerUpUpgradePrices[0]),
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("WineBoosterIsBought")),
                        IsSelected = false,
                        Description = "Increase the duration of the Big Bite",
                        Level = PlayerPrefs.GetInt("WineBoosterLevel", 0),
                        AchievementId = AchievementsController.FullyUpgrade2XMegaBottleId,
                        Icon = multiplier
                    },
                    new StoreButton(){
                        Id = TigerClawButtonId,
                        Name = "<color=white><size=44><b>Shield</b></size></color>",
                        ButtonType = StoreMenuButtonType.PowerUp,
                        PowerUpType = PowerUp.PowerUpType.TigerClaw,
                        PlayerVehicle = PersonController.PlayerVehicle.None,
                        BottlesCount = PlayerPrefs.GetInt("TigerClawBottlesCount", PowerUpUpgradePrices[0]),
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("TigerClawIsBought")),
                        IsSelected = false,
                        Description = "Increase the duration of the Shield",
                        Level = PlayerPrefs.GetInt("TigerClawLevel", 0),
                       AchievementId = AchievementsController.FullyUpgradeTigerClawId,
                        Icon = shield
                    },
                    new StoreButton(){
                        Id = TheFatDragonButtonId,
                        Name = "<color=white><size=44><b>Running</b></size></color>",
                        ButtonType = StoreMenuButtonType.Vehicle,
                        PowerUpType = PowerUp.PowerUpType.None,
                        PlayerVehicle = PersonController.PlayerVehicle.TheFatDragon,
                        BottlesCount = 0,
                        IsBought = true,
                        IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.TheFatDragon,
                        Description = "Die once and start again",
                        Level = -1,
                        AchievementId = null,
                        Icon = dragon
                    },
                    new StoreButton(){
                        Id = HoverBoardButtonId,
                        Name = "<color=white><size=44><b>Lotus</b></size></color>",
                        ButtonType = StoreMenuButtonType.Vehicle,
                        PowerUpType = PowerUp.PowerUpType.None,
                        PlayerVehicle = PersonController.PlayerVehicle.HoverBoard,
                        BottlesCount = 25000,
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("HoverBoardIsBought")),
                        IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.HoverBoard,
                        Description = "2 Lives always when you\nupgrade to Lotus",
                        Level = -1,
                        AchievementId = AchievementsController.UnlockHoverBoardId,
                        Icon = hoverBoard
                    },
                    new StoreButton(){
                        Id = StolenCapeButtonId,
                        Name = "<color=white><size=44><b>Vijay Rath</b></size></color>",
                        ButtonType = StoreMenuButtonType.Vehicle,
                        PowerUpType = PowerUp.PowerUpType.None,
                        PlayerVehicle = PersonController.PlayerVehicle.StolenCape,
                        BottlesCount = 30000,
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("StolenCapeIsBought")),
                        IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.StolenCape,
                        Description = "3 Lives always when you\nupgrade to the Vijay Rath",
                        Level = -1,
                       AchievementId = AchievementsController.UnlockStolenCapeId,
                        Icon = flyingCarpet
                    },
                    new StoreButton(){
                        Id = UFOFromPlutoButtonId,
                        Name = "<color=white><size=44><b>Pushpak</b></size></color>",
                        ButtonType = StoreMenuButtonType.Vehicle,
                        PowerUpType = PowerUp.PowerUpType.None,
                        PlayerVehicle = PersonController.PlayerVehicle.UFOFromPluto,
                        BottlesCount = 45000,
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("UFOFromPlutoIsBought")),
                        IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.UFOFromPluto,
                        Description = "5 Lives always when you\nupgrade to the Pushpak",
                        Level = -1,
                       AchievementId = AchievementsController.UnlockUFOfromPlutoId,
                        Icon = spaceShip
                    },
                    new StoreButton(){
                        Id = SurvivalModeButtonId,
                        Name = "<color=white><size=44><b>Survival</b></size></color>",
                        ButtonType = StoreMenuButtonType.Location,
                        PowerUpType = PowerUp.PowerUpType.None,
                        PlayerVehicle = PersonController.PlayerVehicle.None,
                        BottlesCount = 10,
                        IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("SurvivalModeIsBought")),
                        IsSelected = false,
                        Description = "No Gems. No Fly\nThink you can beat this?",
                        Level = -1,
                        AchievementId = null,
                        Icon = survivalMode
                    }
                }
            };
        }

        /// <summary>
        /// Draws one row each frame at vertical offset padding. It raises OnBuyButtonClicked from
        /// the buy rect, and on a background tap (when handleTap is true) it checks the row and
        /// raises OnStoreItemSelected.
        /// </summary>
        public override void DisplayButton(float padding, bool handleTap)
        {
            GUI.skin = MenuSkin;

            // A checked row uses the checked layout, so its parts can move, for example to make
            // room for a description.
            StoreButtonInfo info = IsChecked ? (StoreButtonInfo)CheckedInfo : (StoreButtonInfo)Info;

            // Buy button
            GUIStyle buyButtonStyle = new GUIStyle(OptionsSkin.button);
            // HACK: Hardcode. Otherwise button label is drawn from the bottom
            buyButtonStyle.font = ButtonNameFont;
            // Small fixed top padding for the buy button label.
            buyButtonStyle.padding.top = 2;
            // Clickable buy rect with no caption, drawn for every row. It comes before the
            // background so that immediate-mode GUI lets it take a tap inside its rect before the
            // larger background control sees it.
            if (AudioController.ButtonSound(Tools.ScaledRect(info.buyButtonRect.x, info.buyButtonRect.y + padding, info.buyButtonRect.width, info.buyButtonRect.height), string.Empty, buyButtonStyle))
            {
                Debug.Log("Buy button '" + Name + "' clicked");
                if (OnBuyButtonClicked != null)
                {
                    OnBuyButtonClicked(this);
                }
            }

            // Background
            GUIStyle backgroundStyle = new GUIStyle();
            backgroundStyle.normal.background = ButtonBackground;
            // The whole-row tap area; the extra true argument is passed on to Tools.ScaledRect.
            var buttonBackgroundRect = Tools.ScaledRect(info.backgroundRect.x, info.backgroundRect.y + padding, info.backgroundRect.width, info.backgroundRect.height, true);
            // The button is still drawn when handleTap is false, but a tap on it is then ignored.
            if (AudioController.ButtonSound(buttonBackgroundRect, string.Empty, backgroundStyle) && handleTap)
            {
                // Clears every row first so only one row stays checked.
                Instance.UncheckAll();
                SetChecked(this);
                // An unbought row still becomes checked, which shows a power-up's description.
                // Only bought rows raise the selection event.
                if (IsBought && OnStoreItemSelected != null)
                {
                    OnStoreItemSelected(this);
                }
            }

            // Buy button
            if (!IsBought)
            {
                // Draws the "Buy" caption over the same rect only while the item is unbought. Its
                // return value is ignored because the click is taken by the first draw above.
                AudioController.ButtonSound(Tools.ScaledRect(info.buyButtonRect.x, info.buyButtonRect.y + padding, info.buyButtonRect.width, info.buyButtonRect.height), "Buy", buyButtonStyle);
            }

            // Icon
            if (Icon != null)
            {
                GUIStyle iconStyle = new GUIStyle();
                iconStyle.normal.background = Icon;
                // The icon is drawn through a button style, and its click is not used.
                AudioController.ButtonSound(Tools.ScaledRect(info.iconRect.x, info.iconRect.y + padding, info.iconRect.width, info.iconRect.height), string.Empty, iconStyle);
            }

            // Name
            GUIStyle nameStyle = new GUIStyle();
            nameStyle.font = ButtonNameFont;
            nameStyle.alignment = TextAnchor.MiddleLeft;
            // HACK: Hardcode. Otherwise Atlas version fails with: "java.lang.RuntimeException: Attempted to unmarshall a Parcel that contained Binders, but this is not allowed."
            nameStyle.normal.textColor = new Color(0xDB / 255f, 0x8D / 255f, 0x00 / 255f);
            GUI.Label(Tools.ScaledRect(info.nameRect.x, info.nameRect.y + padding, info.nameRect.width, info.nameRect.height), Name, nameStyle);

            // Bottles count
            GUIStyle bottlesCountStyle = new GUIStyle();
            bottlesCountStyle.font = InGameSkin.font;
            bottlesCountStyle.alignment = TextAnchor.MiddleRight;
            // HACK: Hardcode. Otherwise Atlas version fails with: "java.lang.RuntimeException: Attempted to unmarshall a Parcel that contained Binders, but this is not allowed."
            bottlesCountStyle.normal.textColor = IsBought ? new Color(0xDB / 255f, 0x8D / 255f, 0x00 / 255f) : new Color(0xDB / 255f, 0x8D / 255f, 0x00 / 255f);
            string bottlesCountLabel;
            if (!IsBought)
            {
                // Formats with the current culture's group separators; with a comma culture, 25000
                // shows as "25,000".
                bottlesCountLabel = string.Format("<color=white><size=56>{0:N0}</size></color>", BottlesCount);
               
            }
            else
            {
                // Bought rows show "Active" for the selected vehicle and "Bought" otherwise.
                if (IsSelected)
                    bottlesCountLabel = "<color=white><size=56>Active</size></color>";
                else
                    bottlesCountLabel = "<color=white><size=56>Bought</size></color>";
            }
            GUI.Label(Tools.ScaledRect(info.bottlesRect.x, info.bottlesRect.y + padding, info.bottlesRect.width, info.bottlesRect.height), bottlesCountLabel, bottlesCountStyle);

            // Bottle icon
            if (!IsBought)
            {
                GUIStyle bottleIconStyle = new GUIStyle();
                bottleIconStyle.normal.background = BottleIcon;
                // The gem icon appears next to the price only while the item is unbought.
                AudioController.ButtonSound(Tools.ScaledRect(info.bottleIconRect.x, info.bottleIconRect.y + padding, info.bottleIconRect.width, info.bottleIconRect.height), string.Empty, bottleIconStyle);
            }

            // Level icons and description
            if (Level > -1)
            {
                GUIStyle levelIconOnStyle;
                // Always draws MaxPowerUpLevel icons, stepped right by levelIconPaddingX each.
                for (int i = 0; i != MaxPowerUpLevel; ++i)
                {
                    levelIconOnStyle = new GUIStyle();
                    // Icons with index below Level are lit; at Level 2, icons 0 and 1 are on and 2
                    // to 4 are off.
                    levelIconOnStyle.normal.background = (i <= Level - 1) ? LevelIconOn : LevelIconOff;
                    AudioController.ButtonSound(Tools.ScaledRect(info.levelIconRect.x + i * info.levelIconPaddingX, info.levelIconRect.y + padding, info.levelIconRect.width, info.levelIconRect.height), string.Empty, levelIconOnStyle);
                }
            }

            // Description
            if (Level == -1 || IsChecked)
            {
                GUIStyle descriptionStyle = new GUIStyle();
                descriptionStyle.font = DescriptionFont;
                descriptionStyle.alignment = TextAnchor.MiddleLeft;
                // HACK: Hardcode. Otherwise Atlas version fails with: "java.lang.RuntimeException: Attempted to unmarshall a Parcel that contained Binders, but this is not allowed."
                descriptionStyle.normal.textColor = new Color(0x00 / 255f, 0x00 / 255f, 0x00 / 255f);
                // Items without levels always show their description in the unchecked layout.
                // Power-ups show it only while checked, in the checked layout.
                StoreButtonInfo storeButtonInfo = (Level == -1) ? (StoreButtonInfo)Info : info;
                // The description is wrapped in size and colour rich-text tags.
                GUI.Label(Tools.ScaledRect(storeButtonInfo.descriptionRect.x, storeButtonInfo.descriptionRect.y + padding, storeButtonInfo.descriptionRect.width, storeButtonInfo.descriptionRect.height), "<size=24><color=white>" + Description + "</color></size>", descriptionStyle);
            }
        }
    }


    /// <summary>
    /// Serializable so the inspector can edit it. It adds a rect for each part of a row, and
    /// DisplayButton adds the row's padding to each y.
    /// </summary>
    [System.Serializable]
public class StoreButtonInfo : MenuListButton.ButtonInfo
{
    public Rect iconRect;
    public Rect iconPadding;
    public Rect iconBackgroundRect;
    public Rect bottlesRect;
    public Rect descriptionRect;
    public Rect bottleIconRect;
    public Rect levelIconRect;
    /// <summary>
    /// Horizontal step between neighbouring level icons.
    /// </summary>
    public float levelIconPaddingX;
    public Rect buyButtonRect;


}
    /// <summary>
    /// Picks the purchase handler in OnBuyButtonClicked.
    /// </summary>
    public enum StoreMenuButtonType
    {
        PowerUp,
        Vehicle,
        Location
    }

   
   

    /// <summary>
    /// The order matters: textures go into the statics before InitButtons reads them, and each row
    /// gets its shared skins, fonts and layouts before the first OnGUI draws it.
    /// </summary>
    void Start()
    {
        magnet = magnetTex;
        doodleDoo = doodleDooTex;
        multiplier = multiplierTex;
        shield = shieldTex;
        dragon = dragonTex;
        hoverBoard = hoverBoardTex;
        flyingCarpet = flyingCarpetTex;
        spaceShip = spaceShipTex;
        survivalMode = survivalModeTex;
        // The scroll view calls DisplayContent to draw the list.
        GetComponent<MenuScreen>().OnScrollViewGUI += DisplayContent;
        StoreButton.InitButtons();
        // Every row built by InitButtons is a StoreButton, so casting each list element is valid
        // here.
        foreach (StoreButton button in StoreButton.Instance.Buttons)
        {
            button.ButtonBackground = buttonBackground;
            button.MenuSkin = menuSkin;
            button.Info = buttonsInfo;
            button.CheckedInfo = buttonsCheckedInfo;
            button.OptionsSkin = optionsSkin;
            button.InGameSkin = inGameSkin;
            button.ButtonNameFont = buttonNameFont;
            button.DescriptionFont = descriptionFont;
            button.IconBackground = iconBackground;
            button.BottleIcon = bottleIcon;
            button.LevelIconOn = levelIconOn;
            button.LevelIconOff = levelIconOff;
            // Each row reports to this controller, which does all purchasing and selection.
            button.OnBuyButtonClicked += OnBuyButtonClicked;
            button.OnStoreItemSelected += OnStoreItemSelected;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Draws the fixed parts of the screen: banner, gem total, Get Gems button and back button.
    /// </summary>
    void OnGUI()
    {
        // Called with a 480 by 800 size before the fixed rects below are drawn.
        MainMenuController.AutoResize(480, 800);
        // A tap on the banner starts the in-app purchase that credits
        // UpgradeEverythingBottlesQuantity gems.
        if (AudioController.ButtonSound(Tools.ScaleRect(bannerRect), string.Empty, customGUIStyle))
        {
            BuyBottles(UpgradeEverythingInAppPurchaseId);
        }

        GUI.skin = menuSkin;
        GUIStyle bottlesCountStyle = new GUIStyle() { font = bottlesFont, fontSize = 30, alignment = TextAnchor.MiddleLeft, normal = { textColor = Color.white } };
        // Shows the current gem total from StatsController, grouped with separators.
        GUI.Label(new Rect(90f, 135f, 100f, 30f), string.Format("{0:N0}", StatsController.Instance.TotalBottles), bottlesCountStyle);

        GUIStyle bottlesIconStyle = new GUIStyle() { normal = { background = bottleIcon } };
        GUI.Label(new Rect(0f, 110f, 84f, 80f), string.Empty, bottlesIconStyle);
        // Switches the scene UI to the gems menu.
        if (AudioController.ButtonSound(getBottlesButtonRect, "Get Gems"))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.BottlesMenu);
        }
        GUIStyle backStyle = new GUIStyle() { normal = { background = back } };

        // Clears any checked row before returning to the main menu, so the store reopens with
        // every row collapsed.
        if (GUI.Button(new Rect(165f, 660f, 150f, 60f), string.Empty, backStyle))
        {
            StoreButton.Instance.UncheckAll();
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
        }
    }

    /// <summary>
    /// Draws three groups stacked vertically: power-ups with no title, then vehicles, then game
    /// mode. Each group is placed below the one before it.
    /// </summary>
    private void DisplayContent(bool handleTap)
    {
        // Running offset in unscaled units; each group is scaled with Tools.ScaleScalar when it is
        // placed.
        float y = 10f;
        GUI.BeginGroup(new Rect(0f, Tools.ScaleScalar(y), Screen.width, Screen.height));

        MenuScreen.ButtonsSeriesInfo seriesInfo = new MenuScreen.ButtonsSeriesInfo()
        {
            buttonsPadding = new Rect(0f, 0f, 0f, buttonsPadding),
            labelBottomPadding = labelsBottomPadding,
            labelTopPadding = labelsTopPadding,
            labelRect = labelsRect
        };

        // Adds what DisplayButtonsSeries returns to y, so the next group starts below this one.
        y += GetComponent<MenuScreen>().DisplayButtonsSeries(string.Empty, StoreButton.Instance.GetButtonsById(new List<string>() { GoldenStaffButtonId, WormHoleButtonId, WineBoosterButtonId, TigerClawButtonId }), seriesInfo, handleTap);
        GUI.EndGroup();

        GUI.BeginGroup(new Rect(0f, Tools.ScaleScalar(y), Screen.width, Screen.height));
        y += GetComponent<MenuScreen>().DisplayButtonsSeries("<color=white><size=62>Vehicles & Lives</size></color>", StoreButton.Instance.GetButtonsById(new List<string>() { TheFatDragonButtonId, HoverBoardButtonId, StolenCapeButtonId, UFOFromPlutoButtonId }), seriesInfo, handleTap);
        GUI.EndGroup();

        GUI.BeginGroup(new Rect(0f, Tools.ScaleScalar(y), Screen.width, Screen.height));
        y += GetComponent<MenuScreen>().DisplayButtonsSeries("<color=white><size=62>Game Mode</size></color>", StoreButton.Instance.GetButtonsById(new List<string>() { SurvivalModeButtonId }), seriesInfo, handleTap);
        GUI.EndGroup();
    }

    /// <summary>
    /// Routes a buy click to the handler for the row's item type.
    /// </summary>
    private void OnBuyButtonClicked(StoreButton button)
    {
        switch (button.ButtonType)
        {
            case StoreMenuButtonType.PowerUp:
                OnUpgradePowerUpButtonClicked(button);
                break;
            case StoreMenuButtonType.Vehicle:
                OnBuyVehicleButtonClicked(button);
                break;
            case StoreMenuButtonType.Location:
                Debug.Log(nameof(StoreMenuButtonType));
                OnBuyLocationButtonClicked(button);
                break;
        }
    }

    /// <summary>
    /// Raises a power-up one level per successful payment and returns at once at the maximum.
    /// Example: at level 4 it charges 15000, reaches level 5, is marked bought and reports its
    /// achievement.
    /// </summary>
    private void OnUpgradePowerUpButtonClicked(StoreButton button)
    {
        // Max level is reached already?
        if (button.Level >= MaxPowerUpLevel)
        {
            return;
        }
        Debug.Log("Distract gems:" + button.BottlesCount);
        // The level changes only when StatsController accepts the payment.
        if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
        {
            // Upgrade level
            button.Level++;
            // Saves under a key such as "WormHoleLevel", which InitButtons reads back.
            PlayerPrefs.SetInt(button.Id + LevelPlayerPrefsPrefix, button.Level);

            // Set power duration
            PowerUp.SetPowerUpDurationTimeForPowerUpType(button.PowerUpType, button.Level);

            // At the last level the row is marked bought instead of getting a new price.
            if (button.Level >= MaxPowerUpLevel)
            {
                // Button bought
                MarkItemAsBought(button);

                ReportButtonAchievement(button);
            }
            else
            {
                // New price
                button.BottlesCount = PowerUpUpgradePrices[button.Level];
                // Saves the next price, for example 10000 after reaching level 3, so the row
                // reloads with it.
                PlayerPrefs.SetInt(button.Id + BottlesCountPlayerPrefsPrefix, button.BottlesCount);
            }
        }
        else
        {
            // Sets the flag and shows the Get Gems dialog when the payment fails.
            isInsufficientRing = true;
            GetComponent<MenuScreen>().ShowDialog(
                "Get Gems",
                "Sorry, you have too few football to purchase the item.",
                MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
        }
    }

    /// <summary>
    /// TheFatDragon and SurvivalMode have a null achievement id, so nothing is reported for them.
    /// </summary>
    private static void ReportButtonAchievement(StoreButton button)
    {
        if (button.AchievementId != null)
        {
            AchievementsController.ReportAchievement(button.AchievementId);
        }
    }

    /// <summary>
    /// A paid vehicle is marked bought and then selected. MarkItemAsBought unchecks all rows first,
    /// so selection still works afterwards.
    /// </summary>
    private void OnBuyVehicleButtonClicked(StoreButton button)
    {
        if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
        {
            // Mark vehicle as bought
            MarkItemAsBought(button);

            // Set player's vehicle
            SelectPlayerVehicle(button);

            ReportButtonAchievement(button);
        }
        else
        {
            isInsufficientRing = true;
            GetComponent<MenuScreen>().ShowDialog(
                "Get Gems",
                "Sorry, you have too few football to purchase the item.",
                MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
        }
    }

    /// <summary>
    /// Buying the game mode only marks it bought; nothing is selected and no achievement is
    /// reported.
    /// </summary>
    private void OnBuyLocationButtonClicked(StoreButton button)
    {
        if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
        {
            // Mark location as bought
            MarkItemAsBought(button);
        }
        else
        {
            isInsufficientRing = true;
            GetComponent<MenuScreen>().ShowDialog(
                "Get Gems",
                "Sorry, you have too few football to purchase the item.",
                MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
        }
    }

    /// <summary>
    /// Only vehicles react to being selected; power-up and game-mode rows do nothing here.
    /// </summary>
    private static void OnStoreItemSelected(StoreButton button)
    {
        if (button.ButtonType == StoreMenuButtonType.Vehicle)
        {
            // Set player's vehicle
            SelectPlayerVehicle(button);
        }
    }

    /// <summary>
    /// Stores 1 under Id + "IsBought", the key read by InitButtons and IsVehicleBought, then
    /// collapses all rows.
    /// </summary>
    private static void MarkItemAsBought(StoreButton button)
    {
        button.IsBought = true;
        PlayerPrefs.SetInt(button.Id + IsBoughtPlayerPrefsPostfix, 1);
        StoreButton.Instance.UncheckAll();
    }

    /// <summary>
    /// Saves the vehicle, clears the selection on all rows, then marks this row, so only one row
    /// shows "Active".
    /// </summary>
    private static void SelectPlayerVehicle(StoreButton button)
    {
        PlayerPrefs.SetInt(PlayerVehicleKey, (int)button.PlayerVehicle);
        StoreButton.Instance.UnselectAll();
        button.IsSelected = true;
    }

    /// <summary>
    /// Passes Billing.Purchase a callback that credits UpgradeEverythingBottlesQuantity gems.
    /// </summary>
    private void BuyBottles(string prod_id)
    {
        Billing.Purchase(prod_id, delegate { AddBottlesToTotalBottlesCount(UpgradeEverythingBottlesQuantity); });
    }

    /// <summary>
    /// Passes the amount on to StatsController, which holds the gem total shown in OnGUI.
    /// </summary>
    private static void AddBottlesToTotalBottlesCount(int addBottleCount)
    {
        StatsController.Instance.BuyBottleOnStore(addBottleCount);
    }
}
