/*
 * Switches the select-mode scene between six menu screens, keeping one visible. Awake registers
 * the singleton and hides every screen, and Start shows the main menu. Each later SetUiType call
 * copies cloud positions from the current screen to the next one, hides the current screen and
 * shows the requested one. CurrentType records which screen is showing.
 */
using UnityEngine;

public class SelectModeSceneController : MonoBehaviour {
    public enum UIType {
        MainMenu,
        OptionsMenu,
        StatsMenu,
        StoreMenu,
        BottlesMenu,
        LocationMenu,

        /// <summary>
        /// None maps to no screen: GetMenu returns null for it and for any value without a case.
        /// </summary>
        None = 10
    }

    public MenuScreen mainMenu;
    public MenuScreen optionsMenu;
    public MenuScreen statsMenu;
    public MenuScreen storeMenu;
    public MenuScreen bottlesMenu;
    public MenuScreen locationMenu;

    public static SelectModeSceneController Instance;

    /// <summary>
    /// Starts at the enum default, MainMenu, which matches the screen Start shows.
    /// </summary>
    public UIType CurrentType {
        get;
        private set;
    }

    private MenuScreen GetMenu(UIType type) {
        switch (type) {
            case UIType.MainMenu:
                return mainMenu;
            case UIType.OptionsMenu:
                return optionsMenu;
            case UIType.StatsMenu:
                return statsMenu;

            case UIType.StoreMenu:
                return storeMenu;
            case UIType.BottlesMenu:
                return bottlesMenu;
            case UIType.LocationMenu:
                return locationMenu;

            default:
                return null;
        }
    }

    private void SetMenuVisibility(UIType type, bool v) {
        GameObject go = GetMenu(type).gameObject;

        if (go != null) {
            go.SetActiveRecursively(v);
        }
    }

    private void HideMenu(UIType type) {
        SetMenuVisibility(type, false);
    }

    private void ShowMenu(UIType type) {
        SetMenuVisibility(type, true);
        GetMenu(type).ResetCloudsDeltaTime();
    }

    public void SetUiType(UIType type) {
        MenuScreen prev = GetMenu(CurrentType);
        MenuScreen next = GetMenu(type);
        if (prev != null && next != null) {
            // Indexes prev.clouds with next's count, so the previous screen needs at least as many
            // clouds.
            for (int i = 0; i != next.clouds.Count; ++i) {
                next.clouds[i].startingPos = prev.clouds[i].pos;
                next.clouds[i].pos = prev.clouds[i].pos;
            }
        }

        // Hiding runs before showing, so picking the current type again leaves it visible.
        HideMenu(CurrentType);
        ShowMenu(type);

        CurrentType = type;
    }

    void Awake() {
        Instance = this;

        HideMenu(UIType.MainMenu);
        HideMenu(UIType.OptionsMenu);
        HideMenu(UIType.StatsMenu);

        HideMenu(UIType.StoreMenu);
        HideMenu(UIType.BottlesMenu);
        HideMenu(UIType.LocationMenu);
    }

    void Start() {
        ShowMenu(UIType.MainMenu);
    }

    void Update() {
    }
}
