// The engine's part: the game's four scenes as the Unity editor holds them, built in code with their objects and
// inspector values (no Unity scene files). Art is blank textures named after what they show; prefabs are objects
// under an inactive root, as assets are never live.
using System.Collections.Generic;
using UnityEngine;
using Env = BuildingsController.Environment.EnvironmentType;

/// <summary>
/// Each builder method only creates objects and sets inspector fields. Register pairs every builder
/// with the scene name under which Host keeps it.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterLevel("boot", Boot);
        Host.RegisterLevel("MenuScene", Menu);
        Host.RegisterLevel("Game", Game);
        Host.RegisterLevel("AdsScene", Ads);
    }

    /// <summary>
    /// Every texture is a blank 8x8 image, so only its name tells pieces of art apart, and the name
    /// is what PrintScreen shows in brackets.
    /// </summary>
    private static Texture2D Tex(string name) { return new Texture2D(8, 8) { name = name }; }
    /// <summary>
    /// A GUIStyle whose normal background is one of those named blank textures.
    /// </summary>
    private static GUIStyle Style(string background) { return new GUIStyle { normal = { background = Tex(background) } }; }
    /// <summary>
    /// The font is named after the skin: Skin("menu") carries a font named "menu-font".
    /// </summary>
    private static GUISkin Skin(string name) { return new GUISkin { name = name, font = new Font { name = name + "-font" } }; }

    /// <summary>
    /// Makes a new object named name, places it under parent when one is given (otherwise at the
    /// root), and returns the added component. Callers reach the object through .gameObject.
    /// </summary>
    private static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The audio controller sits on "Main Camera" beside the AudioListener it is handed.
    /// </summary>
    private static AudioController AddAudio()
    {
        var camera = Add<Camera>("Main Camera");
        var audio = camera.gameObject.AddComponent<AudioController>();
        audio.listener = camera.gameObject.AddComponent<AudioListener>();
        return audio;
    }

    /// <summary>
    /// The boot scene holds only the ad controllers and the score manager, with full-screen ads
    /// switched on and their app id set.
    /// </summary>
    private static void Boot()
    {
        Add<AdsController>("AdsController");
        var fullAds = Add<FullAdsController>("FullAdsController");
        fullAds.SMAdsEnabled = true;
        fullAds.smAppIdAndroid = 1001;
        Add<ScoreManager>("ScoreManager");
    }

    /// <summary>
    /// One SelectModeSceneController references six MenuScreen objects. Each screen's own
    /// controller is added to that same object, so a screen and its controller share a name.
    /// </summary>
    private static void Menu()
    {
        Add<InputController>("InputController");
        AddAudio();
        Add<StatsController>("StatsController");
        var select = Add<SelectModeSceneController>("SelectModeSceneController");
        // Three skins are made once and shared, so every screen that takes menuSkin gets the same
        // instance.
        GUISkin menuSkin = Skin("menu"), optionsSkin = Skin("options"), inGameSkin = Skin("in-game");

        select.mainMenu = MenuScreen("MainMenu", menuSkin);
        var main = select.mainMenu.gameObject.AddComponent<MainMenuController>();
        main.playTexture = Tex("play");
        main.storeTexture = Tex("store");
        main.optionsTexture = Tex("options");
        main.statsTexture = Tex("stats");

        select.optionsMenu = MenuScreen("OptionsMenu", menuSkin);
        var options = select.optionsMenu.gameObject.AddComponent<OptionsController>();
        options.menuSkin = menuSkin;
        options.optionsMenuSkin = optionsSkin;
        options.sliderThumbSize = 40;
        options.back = Tex("back");
        options.onStyle = Style("tutorial-on");
        options.offStyle = Style("tutorial-off");

        select.statsMenu = MenuScreen("StatsMenu", menuSkin);
        var stats = select.statsMenu.gameObject.AddComponent<StatsMenuController>();
        stats.menuSkin = menuSkin;
        stats.inGameSkin = inGameSkin;
        // Stats layout is in the 480x800 design space that MainMenuController.AutoResize scales.
        // Each text block starts 70 below its header (150 to 220, and 400 to 470).
        stats.singleHeaderRect = new Rect(0, 150, 480, 50);
        stats.singleTextRect = new Rect(120, 220, 480, 40);
        stats.singleTextPadding = new Vector2(240, 50);
        stats.totalHeaderRect = new Rect(0, 400, 480, 50);
        stats.totalTextRect = new Rect(120, 470, 480, 40);
        stats.totalTextPadding = new Vector2(240, 50);
        // The back button is centred: 165 + 150 / 2 = 240, half of 480.
        stats.buttonBackRect = new Rect(165, 660, 150, 60);

        select.storeMenu = MenuScreen("StoreMenu", menuSkin);
        // The store's scroll area is 250 high and shows content 1420 high.
        select.storeMenu.scrollViewRect = new Rect(0, 200, 480, 250);
        select.storeMenu.scrollHeight = 1420;
        var store = select.storeMenu.gameObject.AddComponent<StoreMenuController>();
        store.magnetTex = Tex("magnet");
        store.doodleDooTex = Tex("doodle-doo");
        store.multiplierTex = Tex("multiplier");
        store.shieldTex = Tex("shield");
        store.dragonTex = Tex("running");
        // Texture names, which are what gets printed, follow the art rather than the field names.
        store.hoverBoardTex = Tex("lotus");
        store.flyingCarpetTex = Tex("vijay-rath");
        store.spaceShipTex = Tex("pushpak");
        store.survivalModeTex = Tex("survival");
        store.back = Tex("back");
        store.menuSkin = menuSkin;
        store.inGameSkin = inGameSkin;
        store.optionsSkin = optionsSkin;
        store.getBottlesButtonRect = new Rect(300, 120, 170, 60);
        store.bannerRect = new Rect(0, 50, 480, 50);
        store.customGUIStyle = Style("store-banner");
        store.labelsRect = new Rect(0, 0, 480, 60);
        store.labelsTopPadding = 140;
        store.labelsBottomPadding = 70;
        store.buttonsPadding = 130;
        // Two separate StoreInfo calls give the normal and checked layouts, so they start equal
        // but are independent values.
        store.buttonsInfo = StoreInfo(120);
        store.buttonsCheckedInfo = StoreInfo(120);
        store.buttonBackground = Tex("store-button");
        store.bottleIcon = Tex("gem");
        store.levelIconOn = Tex("level-on");
        store.levelIconOff = Tex("level-off");

        select.bottlesMenu = MenuScreen("BottlesMenu", menuSkin);
        var bottles = select.bottlesMenu.gameObject.AddComponent<BottlesMenuController>();
        bottles.menuSkin = menuSkin;
        bottles.optionsSkin = optionsSkin;
        bottles.inGameSkin = inGameSkin;
        bottles.buttonBackground = Tex("gems-button");
        // A 460-wide background at x 10 leaves 10 on each side of the 480 design width.
        bottles.buttonsInfo = new BottlesMenuController.BottlesButtonInfo
        {
            backgroundRect = new Rect(10, 0, 460, 90), nameRect = new Rect(20, 5, 250, 40), iconRect = new Rect(20, 20, 50, 50),
            bottlesRect = new Rect(280, 5, 170, 40), priceRect = new Rect(20, 45, 200, 40), buyButtonRect = new Rect(360, 50, 100, 35)
        };
        bottles.seriesInfo = new MenuScreen.ButtonsSeriesInfo { labelRect = new Rect(0, 0, 480, 60), labelBottomPadding = 70, labelTopPadding = 10, buttonsPadding = new Rect(0, 0, 0, 100) };
        bottles.backButtonRect = new Rect(165, 660, 150, 60);
        bottles.bannerRect = new Rect(0, 10, 480, 60);
        bottles.customGUIStyle = Style("gems-banner");

        select.locationMenu = MenuScreen("LocationMenu", menuSkin);
        var location = select.locationMenu.gameObject.AddComponent<LocationMenuController>();
        // Textures and styles are parallel lists: index 0 is the normal mode and index 1 is
        // survival.
        location.locationsTextures.Add(Tex("normal"));
        location.locationsTextures.Add(Tex("survival"));
        location.locationStyle.Add(Style("normal-mode"));
        location.locationStyle.Add(Style("survival-mode"));
        location.locationsSize = new Vector2(300, 100);
        location.locationsPadding = new Rect(10, 0, 10, 0);
        // A start x of 90 centres a 300-wide location: (480 - 300) / 2 = 90.
        location.startPosition = new Vector2(90, 0);
        location.lockTexture = Tex("lock");
        location.backTexture = Tex("back");
        location.gameModetexture = Tex("game-mode");
        location.lockedRect = new Rect(10, 10, 40, 40);
        location.menuSkin = menuSkin;
        location.noBordersSkin = Skin("no-borders");
        location.promotionalStyle1 = Tex("promotion-1");
        location.promotionalStyle2 = Tex("promotion-2");
        location.AdsPlay = Tex("ads-play");

        var banner = Add<GUITexture>("Banner");
        // GUITexture positions are viewport fractions: centred horizontally, 6% up from the
        // bottom, and 10% of the screen high through the y scale. The z value orders it among
        // other GUI elements.
        banner.transform.position = new Vector3(0.5f, 0.06f, 2);
        banner.transform.localScale = new Vector3(1, 0.1f, 1);
        var gif = banner.gameObject.AddComponent<zneGifComponent>();
        banner.gameObject.AddComponent<zneGifAnimation>();
        // The banner controller is given the same gif component that was added to the banner
        // object.
        banner.gameObject.AddComponent<BannerAdsController>()._gifComponent = gif;
    }

    /// <summary>
    /// Builds one menu screen. Its background texture is named after the screen, e.g.
    /// "MainMenu-background", and two clouds start at viewport points (0.1, 0.85) and (0.6, 0.75),
    /// moving at different speeds.
    /// </summary>
    private static MenuScreen MenuScreen(string name, GUISkin skin)
    {
        var menu = Add<MenuScreen>(name);
        menu.menuSkin = skin;
        menu.background = Tex(name + "-background");
        menu.yes = Tex("yes");
        menu.header.font = new Font { name = "header" };
        menu.clouds.Add(new MenuScreen.MenuCloud { image = Tex("cloud"), speed = 0.05f, startingPos = new Vector2(0.1f, 0.85f) });
        menu.clouds.Add(new MenuScreen.MenuCloud { image = Tex("cloud"), speed = 0.03f, startingPos = new Vector2(0.6f, 0.75f) });
        menu.cloudsSize = 0.01f;
        menu.scrollSmoothness = 3;
        return menu;
    }

    /// <summary>
    /// Only the background height varies with the argument. The buy button ends at 360 + 90 = 450,
    /// inside the 460-wide background.
    /// </summary>
    private static StoreMenuController.StoreButtonInfo StoreInfo(float height)
    {
        return new StoreMenuController.StoreButtonInfo
        {
            backgroundRect = new Rect(0, 0, 460, height), nameRect = new Rect(110, 5, 220, 40), iconRect = new Rect(15, 15, 80, 80),
            bottlesRect = new Rect(300, 5, 160, 40), descriptionRect = new Rect(110, 45, 240, 40), bottleIconRect = new Rect(260, 10, 30, 30),
            levelIconRect = new Rect(110, 90, 20, 20), levelIconPaddingX = 25, buyButtonRect = new Rect(360, 70, 90, 40)
        };
    }

    /// <summary>
    /// Root for template objects. Game sets it before any Prefab call, and Prefab dereferences it,
    /// so Building, Obstacle and Dragon can be used only after that point in Game.
    /// </summary>
    private static GameObject prefabs;

    private static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.transform.parent = prefabs.transform;
        return go;
    }

    /// <summary>
    /// Every building is length 2.
    /// </summary>
    private static Building Building(string name, Building.BuildingType type)
    {
        var building = Prefab(name).AddComponent<Building>();
        building.buildingType = type;
        building.length = 2;
        return building;
    }

    /// <summary>
    /// Every environment has period 4 and xDistance 8. Only Mountains gets a road that is not
    /// straight.
    /// </summary>
    private static BuildingsController.Environment Environment(Env type, int length, params Building[] buildings)
    {
        return new BuildingsController.Environment
        {
            Type = type, lenght = length, period = 4, xDistance = 8, straightRoad = type != Env.Mountains, buildings = new List<Building>(buildings)
        };
    }

    /// <summary>
    /// Every obstacle has length 1 and is allowed in all three environments. Frequency is its
    /// chance of taking a road part, as ObstaclesController.PlanObstacles uses it.
    /// </summary>
    private static Obstacle Obstacle(string name, Obstacle.ObstacleType type, Obstacle.ObstacleAvoidWay avoidWay, float frequency)
    {
        var obstacle = Prefab(name).AddComponent<Obstacle>();
        obstacle.Type = type;
        obstacle.AvoidWay = avoidWay;
        obstacle.lenght = 1;
        obstacle.Frequency = frequency;
        obstacle.environmentTypes.AddRange(new[] { Env.Town, Env.RiseField, Env.Mountains });
        return obstacle;
    }

    private static Obstacle Dragon(string name, Obstacle.ObstacleType type, float acrossStartX)
    {
        // Inside Scenes, the bare name Obstacle refers to the helper method, so the type is
        // reached through global::. The same holds for Building.
        var dragon = Obstacle(name, type, global::Obstacle.ObstacleAvoidWay.Up, 0.02f);
        dragon.gameObject.AddComponent<DragonController>().acrossStartX = acrossStartX;
        // Only DragonLeft and DragonRight get a ConstantMotion. The plain Dragon has none, so its
        // DragonController returns at once every frame.
        if (type != global::Obstacle.ObstacleType.Dragon)
            dragon.gameObject.AddComponent<ConstantMotion>();
        return dragon;
    }

    private static void Game()
    {
        Add<InputController>("InputController");
        AddAudio();
        Add<StatsController>("StatsController");

        var sounds = Add<SoundsProperties>("SoundsProperties");
        sounds.bottlesSound = new AudioClip { name = "gem" };
        sounds.buttonsSound = new AudioClip { name = "button" };
        sounds.sceneMusicNormal = new AudioClip { name = "music-normal" };
        sounds.sceneMusicSurvival = new AudioClip { name = "music-survival" };

        var skyboxes = Add<SkyboxesProperties>("SkyboxesProperties");
        skyboxes.normalSkybox = new Material { name = "sky-normal" };
        skyboxes.survivalSkybox = new Material { name = "sky-survival" };

        // Created before any Prefab call, since Prefab parents templates under it.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        var characters = Add<CharactersProperties>("CharactersProperties");
        characters.TheFatDragonAnimation = Prefab("TheFatDragon");
        characters.HoverBoardAnimation = Prefab("HoverBoard");
        characters.StolenCapeAnimation = Prefab("StolenCape");
        characters.UFOFromPlutoAnimation = Prefab("UFOFromPluto");
        characters.RoosterAnimation = Prefab("Rooster");

        var environments = Add<EnvironmentProperties>("EnvironmentProperties");
        // Town and RiseField are 3 long and Mountains is 6.
        environments.environments.Add(Environment(Env.Town, 3, Building("House", global::Building.BuildingType.Active),
            Building("Shop", global::Building.BuildingType.Active), Building("Tower", global::Building.BuildingType.Active)));
        environments.environments.Add(Environment(Env.RiseField, 3, Building("RiceField", global::Building.BuildingType.Risefield),
            Building("Barn", global::Building.BuildingType.Risefield)));
        environments.environments.Add(Environment(Env.Mountains, 6, Building("Mountain", global::Building.BuildingType.Mountain),
            Building("MountainTurn", global::Building.BuildingType.Mountain)));

        var hindrances = Add<HidrancesProperties>("HidrancesProperties");
        // Prefab names and obstacle types differ: Gem has type Alcohol, Shield has Claw, DoodleDoo
        // has Portal, Multiplier has WineBooster and Magnet has GoldenStaff.
        hindrances.obstacles.Add(Obstacle("Barrier", global::Obstacle.ObstacleType.Obstacle, global::Obstacle.ObstacleAvoidWay.Up, 0.08f));
        hindrances.obstacles.Add(Obstacle("Beam", global::Obstacle.ObstacleType.Obstacle, global::Obstacle.ObstacleAvoidWay.Down, 0.05f));
        var arc = Obstacle("Arc", global::Obstacle.ObstacleType.Arc, global::Obstacle.ObstacleAvoidWay.Aside, 0.04f);
        // AllStripes makes ObstaclesController plan the arc at stripe 0. Because it is an Arc
        // avoided Aside, its plan also gets one random free stripe.
        arc.Width = global::Obstacle.ObstacleWidth.AllStripes;
        var holder = new GameObject("ModelHolder");
        holder.transform.parent = arc.transform;
        // Builds six parts: box1 and plane01 at x -3, box2 and plane02 at 0, and box3 and plane03
        // at 3.
        for (int i = 1; i <= 3; i++)
        {
            foreach (string model in new[] { "box", "plane0" })
            {
                var part = new GameObject(model + i).transform;
                part.parent = holder.transform;
                // Stripe i - 2, at the person's stripeWidth (3)
                part.localPosition = new Vector3((i - 2) * 3f, 0, 0);
            }
        }
        hindrances.obstacles.Add(arc);
        hindrances.obstacles.Add(Dragon("Dragon", global::Obstacle.ObstacleType.Dragon, 0));
        hindrances.obstacles.Add(Dragon("DragonLeft", global::Obstacle.ObstacleType.DragonLeft, -15));
        hindrances.obstacles.Add(Dragon("DragonRight", global::Obstacle.ObstacleType.DragonRight, 15));
        hindrances.obstacles.Add(Obstacle("Gem", global::Obstacle.ObstacleType.Alcohol, global::Obstacle.ObstacleAvoidWay.None, 0.15f));
        hindrances.obstacles.Add(Obstacle("Shield", global::Obstacle.ObstacleType.Claw, global::Obstacle.ObstacleAvoidWay.None, 0.02f));
        hindrances.obstacles.Add(Obstacle("DoodleDoo", global::Obstacle.ObstacleType.Portal, global::Obstacle.ObstacleAvoidWay.None, 0.02f));
        hindrances.obstacles.Add(Obstacle("Multiplier", global::Obstacle.ObstacleType.WineBooster, global::Obstacle.ObstacleAvoidWay.None, 0.02f));
        hindrances.obstacles.Add(Obstacle("Magnet", global::Obstacle.ObstacleType.GoldenStaff, global::Obstacle.ObstacleAvoidWay.None, 0.02f));

        // ObstaclesController's Start reads HidrancesProperties and fills ObjectsPool, and both
        // are created earlier in this scene.
        Add<ObjectsPool>("ObjectsPool");
        var bottlesSounds = Add<BottlesSoundsController>("BottlesSoundsController");
        // Four audio sources, with pitch stepped by 0.1.
        bottlesSounds.sourcesCount = 4;
        bottlesSounds.deltaPitch = 0.1f;
        Add<AchievementsController>("AchievementsController");
        Add<BuildingsController>("BuildingsController");
        Add<ObstaclesController>("ObstaclesController");
        Add<TerrainController>("TerrainController");

        // Character and PersonModel are both children of Person, and Holder sits under Character.
        // The player therefore prints paths like "Person/Character/Holder".
        var person = Add<PersonController>("Person");
        var character = new GameObject("Character");
        character.transform.parent = person.transform;
        new GameObject("Holder").transform.parent = character.transform;
        person.Character = character.transform;
        person.Person = new GameObject("PersonModel").transform;
        person.Person.parent = person.transform;
        person.personCamera = Add<Camera>("PersonCamera", character.transform);
        // The person camera sits 1.8 up and 3.8 behind the Character.
        person.personCamera.transform.localPosition = new Vector3(0, 1.8f, -3.8f);
        person.followingCamera = Add<Camera>("FollowingCamera", person.transform);

        // The in-game UI is a MenuScreen carrying a UIController, with only its yes texture set.
        var ui = Add<MenuScreen>("UI");
        ui.yes = Tex("yes");
        var uiController = ui.gameObject.AddComponent<UIController>();
        uiController.pauseTexture = Tex("pause");
        uiController.resumeTexture = Tex("resume");
        uiController.newGameTexture = Tex("new-game");
        uiController.mainMenuTexture = Tex("main-menu");
        uiController.restartTexture = Tex("restart");
        uiController.menuTexture = Tex("menu");

        var game = Add<GameController>("GameController");
        game.timeScale = 1;
        // HUD texts sit along the top at viewport y 0.95, at x 0.05, 0.45 and 0.8.
        game.scoreText = HudText("Score", 0.05f);
        game.multiplierText = HudText("Multiplier", 0.45f);
        game.bottlesText = HudText("Gems", 0.8f);
        // The countdown is centred, 30% of the screen wide and 20% high, and starts disabled so
        // nothing shows until it is switched on.
        game.countdownTexture = Add<GUITexture>("Countdown");
        game.countdownTexture.transform.position = new Vector3(0.5f, 0.5f, 3);
        game.countdownTexture.transform.localScale = new Vector3(0.3f, 0.2f, 1);
        game.countdownTexture.enabled = false;
    }

    private static GUIText HudText(string name, float x)
    {
        var text = Add<GUIText>(name);
        text.transform.position = new Vector3(x, 0.95f, 0);
        return text;
    }

    private static void Ads()
    {
        // Every ad object is parented under one root, so printed paths read like "AdsScene/Skip".
        var root = new GameObject("AdsScene");
        var ad = Add<GUITexture>("AdsImage", root.transform);
        ad.transform.position = new Vector3(0.5f, 0.5f, 0);
        var gif = ad.gameObject.AddComponent<zneGifComponent>();
        ad.gameObject.AddComponent<zneGifAnimation>();
        ad.gameObject.AddComponent<FullScreenAdsRenderer>()._gifComponent = gif;

        var skip = Add<GUITexture>("Skip", root.transform);
        skip.texture = Tex("skip");
        skip.transform.position = new Vector3(0, 0, 1);
        // Zero scale leaves the size to pixelInset: a 60-pixel square at the bottom-left corner.
        // Its z of 1 is above the ad's 0.
        skip.transform.localScale = Vector3.zero;
        skip.pixelInset = new Rect(0, 0, 60, 60);
        skip.gameObject.AddComponent<FullScreenSkip>();
        // The ad image gets the skip button it works with.
        ad.gameObject.AddComponent<AdsImage>().skipButton = skip;

        Add<LoadingSphere>("LoadingSphere", root.transform);
    }
}
