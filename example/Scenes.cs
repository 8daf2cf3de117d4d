/*
 * Builds the loader and level scenes in code, with GameObjects and components, whenever
 * SceneManager loads them. Install hooks sceneLoaded. Each load of build index 0 or 4 creates a
 * new Loader or Level and keeps it in a static field. Loader puts the SDK components on one object
 * and assembles the menu hierarchy, wiring each UI component's fields to the objects it drives.
 * Level lays out the camera rig, eight checkpoints with markers, seven paths between them, the
 * targets and a runner, and registers two prefabs with Engine. Program reads the public fields,
 * both to act and to watch.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using Assets.SyranexAPI.Scripts.UI;
using Assets.SyranexAPI.Scripts.UI.Components;
using Assets.SyranexAPI.Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes that Unity would load from the project's scene files (they are not in the
/// sources), each time SceneManager loads one, and keeps what it built for the player and the tests.
/// </summary>
public static class Scenes
{
    public static Level Level;
    public static Loader Loader;

    /// <summary>The API server's address, which scene 0 gives SyranexAPI.</summary>
    public static string ApiUrl;

    /// <summary>Builds each scene as it loads.</summary>
    public static void Install()
    {
        // Removing the handler first keeps it subscribed only once, however often Install runs.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Other build indices build nothing here; ApiUrl has to be set before scene 0 loads.
        if (scene.buildIndex == 0) Loader = new Loader(ApiUrl);
        if (scene.buildIndex == 4) Level = new Level();
    }

    public static GameObject Make(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        // Without a parent, localPosition is the world position.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }
}

/// <summary>Scene 0: the loader, with the SDK on a kept object and its overlay menu.</summary>
public class Loader
{
    /// <summary>
    /// The lens distances of the three preset buttons. Index 1, value 64, equals
    /// SyranexController's default.
    /// </summary>
    public static readonly float[] Presets = { 60, 64, 68 };

    public readonly GameObject Sdk, Menu, EventSystem, FreemiumRoot, SettingsPage, ClubPage, UserPage, BuyButton, InApp, Ads;
    public readonly GameObject[] PresetButtons = new GameObject[3];
    /// <summary>
    /// One label for each FNUIApiGrab.EGrabType value from 0 to 4.
    /// </summary>
    public readonly Text[] Grabs = new Text[5];
    public readonly Text Title, AppVersion;

    public Loader(string apiUrl)
    {
        // SyranexAPI's Awake marks this object to survive scene loads, so the events, billing and
        // ads components added here go with it.
        Sdk = Scenes.Make("Syranex", null, Vector3.zero);
        // ApiUrl is first read in SyranexAPI's Start, which runs after Awake, so setting it right
        // after AddComponent is in time.
        Sdk.AddComponent<SyranexAPI>().ApiUrl = apiUrl;
        Sdk.AddComponent<SyranexAPIEvents>();
        Sdk.AddComponent<SyranexAPIBilling>();
        Sdk.AddComponent<SyranexAdsManager>();
        Menu = Scenes.Make("FNUI", null, Vector3.zero);
        // The menu stays inactive while its children and components are added. Components on
        // inactive objects do not run Awake until activation.
        Menu.SetActive(false);
        EventSystem = Scenes.Make("EventSystem", Menu.transform, Vector3.zero);
        FreemiumRoot = Scenes.Make("FreemiumRoot", Menu.transform, Vector3.zero);
        FreemiumRoot.SetActive(false);
        var panel = Scenes.Make("panel", FreemiumRoot.transform, Vector3.zero);
        AppVersion = Scenes.Make("version", panel.transform, Vector3.zero).AddComponent<Text>();
        SettingsPage = Scenes.Make("settings", panel.transform, Vector3.zero);
        // Each mode pairs a preset button with its distance; mode 2, for example, is button
        // preset_68 with distance 68.
        var modes = new FNUISettings.ToggleDisplayMode[Presets.Length];
        for (int i = 0; i < Presets.Length; i++)
        {
            PresetButtons[i] = Scenes.Make("preset_" + Presets[i], SettingsPage.transform, Vector3.zero);
            modes[i] = new FNUISettings.ToggleDisplayMode { name = "preset " + Presets[i], button = PresetButtons[i], distanceBetweenLens = Presets[i] };
        }
        SettingsPage.AddComponent<FNUISettings>().displayModes = modes;
        ClubPage = Scenes.Make("club", panel.transform, Vector3.zero);
        // The club page starts hidden, so the settings page is shown first.
        ClubPage.SetActive(false);
        UserPage = Scenes.Make("user", panel.transform, Vector3.zero);
        for (int i = 0; i < Grabs.Length; i++)
        {
            // Casting the index walks the enum values in order, and each label object is named
            // after its value.
            var type = (FNUIApiGrab.EGrabType)i;
            var label = Scenes.Make(type.ToString(), UserPage.transform, Vector3.zero);
            Grabs[i] = label.AddComponent<Text>();
            // Each label gets a disabled child Image, which LoaderWatch prints as "(image on)"
            // once it is enabled.
            Scenes.Make("image", label.transform, Vector3.zero).AddComponent<Image>().enabled = false;
            label.AddComponent<FNUIApiGrab>().grabType = type;
        }
        BuyButton = Scenes.Make("buy", UserPage.transform, Vector3.zero);
        var badge = Scenes.Make("badge", BuyButton.transform, Vector3.zero);
        var buy = BuyButton.AddComponent<FNUIBuyButton>();
        buy.PriceText = Scenes.Make("price", BuyButton.transform, Vector3.zero).AddComponent<Text>();
        buy.DiscountBadge = badge;
        buy.DiscountValueText = Scenes.Make("discount", badge.transform, Vector3.zero).AddComponent<Text>();
        buy.FullPriceValueText = Scenes.Make("fullprice", BuyButton.transform, Vector3.zero).AddComponent<Text>();
        InApp = Scenes.Make("inapp", UserPage.transform, Vector3.zero);
        InApp.AddComponent<Image>();
        InApp.AddComponent<InAppButton>().InappID = "extra_level";
        var title = Scenes.Make("title", UserPage.transform, Vector3.zero);
        Title = title.AddComponent<Text>();
        title.AddComponent<TextLocalization>().Key = "trial_ended";
        var menu = Menu.AddComponent<FNUIBase>();
        menu.SettingsPanel = SettingsPage;
        menu.SyranexClubPanel = ClubPage;
        menu.FreemiumRoot = FreemiumRoot;
        menu.AnimationFrames = 31;
        // One-pixel textures fill the menu's texture fields.
        menu.SetupTex = new Texture2D(1, 1);
        menu.lineTex = new Texture2D(1, 1);
        menu.mainUIgo = FreemiumRoot.AddComponent<RawImage>();
        menu.alphaPanel = panel.AddComponent<CanvasGroup>();
        menu.AppVersionText = AppVersion;
        Menu.AddComponent<FNUIUserPanel>().UserPage = UserPage;
        Menu.AddComponent<VR_canvasUIcontroller>().EventSystem = EventSystem;
        // Activating the menu now runs Awake on the components of its active objects, with every
        // field already set.
        Menu.SetActive(true);
        Ads = Scenes.Make("GoogleAds", null, Vector3.zero);
        Ads.AddComponent<GoogleAdsScript>();
        Ads.AddComponent<DebugDevice>();
        Ads.AddComponent<LibTest>();
    }
}

/// <summary>Scene 4: the shooting level.</summary>
public class Level
{
    /// <summary>
    /// Eight checkpoints 30 units apart along z, with sideways offsets. point_n stands 3 units
    /// above Checkpoints[n-1], and path_n runs from Checkpoints[n-1] to Checkpoints[n].
    /// </summary>
    public static readonly Vector3[] Checkpoints =
    {
        new Vector3(0, 0, 0), new Vector3(4, 0, 30), new Vector3(-6, 0, 60), new Vector3(2, 0, 90),
        new Vector3(12, 0, 120), new Vector3(0, 0, 150), new Vector3(-10, 0, 180), new Vector3(0, 0, 210)
    };

    public readonly GameObject Rig, Head, Starter, StarterImage, Runner, RunnerModel, RunnerGroup, Blood, Glow, Colt, Game, Tumbleweed, Meter, BlueTest, Sign;
    public readonly List<GameObject> Targets = new List<GameObject>();
    public readonly Dictionary<string, AudioSource> Sounds = new Dictionary<string, AudioSource>();
    public readonly GameObject[] Points = new GameObject[8];

    public Level()
    {
        int cowboysLayer = LayerMask.NameToLayer("cowboys");
        // The rig starts at z -5 with the head 1.5 above it, facing +z toward the starter at z 8.
        Rig = Scenes.Make("VR_Camera", null, new Vector3(0, 0, -5));
        Head = Scenes.Make("VRCamera", Rig.transform, new Vector3(0, 1.5f, 0));
        Scenes.Make("pricel", Head.transform, new Vector3(0, 0, 1));
        Colt = Scenes.Make("coltroot", Head.transform, new Vector3(0.3f, -0.3f, 0.5f));
        Glow = Scenes.Make("fireglow", Colt.transform, new Vector3(0, 0, 0.4f));
        Glow.AddComponent<Renderer>().enabled = false;
        Scenes.Make("start", null, Checkpoints[0]);
        foreach (var sound in new[] { "shot", "shot2", "scream", "scream_2", "scream_3", "ha_1", "ha_3", "ha_7", "bell" })
        {
            Sounds[sound] = Scenes.Make(sound, null, Vector3.zero).AddComponent<AudioSource>();
            Sounds[sound].clip = new AudioClip { name = sound };
        }
        for (int i = 0; i < 8; i++)
        {
            Points[i] = Scenes.Make("point_" + (i + 1), null, Checkpoints[i] + new Vector3(0, 3, 0));
            Points[i].AddComponent<Renderer>();
        }
        for (int i = 0; i < 7; i++)
        {
            var path = Scenes.Make("path_" + (i + 1), null, Checkpoints[i]);
            // The path is inactive while nodes and pathName are filled in, so its Awake and
            // OnEnable run only at SetActive(true), with both set.
            path.SetActive(false);
            var nodes = path.AddComponent<iTweenPath>();
            nodes.pathName = "path_" + (i + 1);
            // Each path has three nodes: the start, a midpoint moved 3 along x, and the end.
            // path_1, for example, runs (0,0,0), (5,0,15), (4,0,30).
            nodes.nodes = new List<Vector3> { Checkpoints[i], (Checkpoints[i] + Checkpoints[i + 1]) / 2 + new Vector3(3, 0, 0), Checkpoints[i + 1] };
            path.SetActive(true);
        }
        Starter = Scenes.Make("starter", null, new Vector3(0, 0, 8));
        // The starter image is set up like a target, but it is not in Targets, so no kill is
        // reported for it.
        StarterImage = Target("starterimg", Starter.transform, new Vector3(0, 1.5f, 0), cowboysLayer);
        Targets.Add(Target("cowboy", null, new Vector3(-5, 1.5f, 14), cowboysLayer));
        Targets.Add(Target("cowboy", null, new Vector3(5, 1.5f, 14), cowboysLayer));
        Targets.Add(Target("cowboy", null, new Vector3(-2, 1.5f, 20), cowboysLayer));
        Targets.Add(Target("boss", null, new Vector3(3, 4, 22), cowboysLayer));
        RunnerGroup = Scenes.Make("runners", null, Vector3.zero);
        Runner = Scenes.Make("cowboyrun", RunnerGroup.transform, new Vector3(10, 1.5f, 25));
        // The runner is filled in while inactive, like the paths, so CowboyRun wakes with timer 2
        // and the x axis already set.
        Runner.SetActive(false);
        Runner.layer = cowboysLayer;
        Runner.AddComponent<SphereCollider>();
        Runner.AddComponent<Renderer>();
        RunnerModel = Scenes.Make("cowboy", Runner.transform, Vector3.zero);
        // The model starts hidden; LevelWatch reports the runner standing when this renderer turns
        // on.
        RunnerModel.AddComponent<Renderer>().enabled = false;
        RunnerModel.AddComponent<SkeletonAnimation>().state.SetAnimation(0, "idle", true);
        var run = Runner.AddComponent<CowboyRun>();
        run.timer = 2;
        run.axis = new Vector3(1, 0, 0);
        Runner.SetActive(true);
        // Added last, so it is Targets[4]. The loop below skips it because its animation is on
        // RunnerModel.
        Targets.Add(Runner);
        foreach (var t in Targets.Where(t => t != Runner)) t.AddComponent<SkeletonAnimation>().state.SetAnimation(0, "idle", true);
        // lookAt_cowboy goes on the second cowboy, the one at (5, 1.5, 14).
        Targets[1].AddComponent<lookAt_cowboy>();
        Blood = Scenes.Make("myblood", Head.transform, new Vector3(0, 0, 0.3f));
        // The blood overlay starts as fully transparent red.
        Blood.AddComponent<Renderer>().material.color = new Color(1, 0, 0, 0);
        // Prefab returns an inactive object, so gunfire's Awake does not run on the registered
        // template.
        var shot = Prefab("gunfire");
        shot.AddComponent<gunfire>();
        Engine.RegisterPrefab("Prefabs/gunfire", shot);
        var blood = Prefab("Blood_Around");
        blood.AddComponent<DeadTime>().deadTime = 2;
        Engine.RegisterPrefab("Prefabs/Blood_Around", blood);
        Sign = Scenes.Make("sign", null, new Vector3(-3, 2, 6));
        Sign.AddComponent<lookAt>();
        Tumbleweed = Scenes.Make("perekatipole", null, new Vector3(10, 0.3f, 18));
        Tumbleweed.AddComponent<perekatipole>();
        Meter = Scenes.Make("micmeter", Head.transform, new Vector3(-0.4f, -0.3f, 0.6f));
        Meter.AddComponent<ScaleObject>();
        BlueTest = Scenes.Make("bluetest", null, new Vector3(0, 1.5f, 2));
        Scenes.Make("webtex", null, Vector3.zero).AddComponent<webtexr>();
        Game = Scenes.Make("game", null, Vector3.zero);
        Game.AddComponent<LevelStarter>();
        Game.AddComponent<fps>().vrCamera = Head.transform;
    }

    private static GameObject Target(string name, Transform parent, Vector3 position, int layer)
    {
        var target = Scenes.Make(name, parent, position);
        target.layer = layer;
        // Each target gets a 0.6 sphere collider. LevelWatch reads the collider's enabled state as
        // the target being alive.
        target.AddComponent<SphereCollider>().radius = 0.6f;
        target.AddComponent<Renderer>();
        return target;
    }

    /// <summary>An inactive object, to be given its components and then registered.</summary>
    private static GameObject Prefab(string name)
    {
        var prefab = Scenes.Make(name, null, Vector3.zero);
        prefab.SetActive(false);
        prefab.AddComponent<Renderer>();
        return prefab;
    }
}
