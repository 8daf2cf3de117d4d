/*
 * Runs a scripted session of the game. Main starts an ApiServer, gives its Url to Scenes, loads
 * scene 0 and plays the loader, then plays the level. After each scripted action, a watch steps
 * Engine frames with Run or AimAt. After every frame the watch compares the scene with what it
 * last saw and prints a line only when something changed. LoaderWatch also echoes each request the
 * server recorded, with the device id removed. LevelWatch keeps turning the head toward a chosen
 * target. Say stamps each line with Time.time, so the output reads as a timeline.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.UI;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the Unity player's part: loads the scenes, drives the frames, turns the player's head and
/// presses the keys, and prints what a player would see.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The using block disposes the server after both scenes have played, and also when one of
        // them throws.
        using (var server = new ApiServer())
        {
            // ApiUrl and Install must come before LoadScene(0), because Scenes builds the Loader
            // with this address when scene 0 loads.
            Scenes.ApiUrl = server.Url;
            Scenes.Install();
            SceneManager.LoadScene(0);
            PlayLoader(server);
            // PlayLevel reads Scenes.Level, which Scenes fills in only when scene 4 loads.
            PlayLevel();
        }
    }

    private static void PlayLoader(ApiServer server)
    {
        Loader loader = Scenes.Loader;
        var watch = new LoaderWatch(loader, server);
        Say("Scene 0, the loader: the API server stand-in answers at " + server.Url);
        // Subscribing before any frame runs means a banner loaded at any point in the loader is
        // reported. The image size is printed only for fullscreen image banners.
        SyranexAdsManager.Instance.BannerLoadedEvent += (sender, e) =>
        {
            var image = e.LoadedBanner as SyranexAdsManager.FullscreenImageBanner;
            Say("Cross-promo banner " + e.LoadedBanner.BannerID + " loaded: " + e.LoadedBanner.Type +
                (image == null ? "" : ", " + image.BannerImage.width + "x" + image.BannerImage.height + " image") + ", link " + e.LoadedBanner.LinkURI);
        };
        // The 0.7 s of frames gives the start-up requests time to be answered before ShowUserPage
        // reads the labels.
        watch.Run(0.7f);
        watch.ShowUserPage();
        Say("The player closes the menu");
        loader.Menu.GetComponent<FNUIBase>().OnCloseUpwardButtonclick();
        watch.Run(0.7f);
        Say("The player clicks the gear button");
        // The click lands at the horizontal centre, 0.04 screen widths below the top, because
        // Unity's screen y grows upwards. On an 800x600 screen that is (400, 568).
        Engine.Click(Screen.width / 2f, Screen.height - 0.04f * Screen.width);
        watch.Run(0.7f);
        Say("The player opens the club page, then the settings page");
        loader.Menu.GetComponent<FNUIBase>().OnSyranexClubToggleClick();
        watch.Run(0.1f);
        loader.Menu.GetComponent<FNUIBase>().OnSettinsToggleClick();
        watch.Run(0.1f);
        // Each step that changes the shown preset is printed by LoaderWatch, together with the
        // lens distance and the saved value.
        for (int i = 0; i < 2; i++)
        {
            Say("The player steps the lens preset");
            loader.SettingsPage.GetComponent<FNUISettings>().NextDisplayMode();
            watch.Run(0.1f);
        }
        for (int i = 0; i < 2; i++)
        {
            Say("The player clicks the in-app button");
            loader.InApp.GetComponent<InAppButton>().OnButtonClick();
            watch.Run(0.1f);
        }
        Say("The loader requests a cross-promo banner for placement 1");
        // Run(10) is the longest wait, and it ends early once another scene becomes active. That
        // is how PlayLoader hands over to PlayLevel.
        SyranexAdsManager.Instance.RequestBanner(1);
        watch.Run(10);
    }

    private static void PlayLevel()
    {
        Level level = Scenes.Level;
        // One frame runs before the watch is built, so the starting rig position and states it
        // records are those after the level's first frame.
        Engine.Frame();
        var watch = new LevelWatch(level);
        Say("Scene 4, the level: the camera stands on the start marker at " + level.Rig.transform.position + "; the player looks at the starter board");
        // AimAt turns the head again on every frame, so a target that moves stays aimed at.
        watch.AimAt(level.StarterImage, 1.4f);
        foreach (var target in level.Targets)
        {
            Say("The player looks at " + target.name + " at " + target.transform.position);
            watch.AimAt(target, 1.1f);
        }
        // A null target leaves the head where it last pointed while 11 s of frames play out.
        watch.AimAt(null, 11f);
        Say("The camera stands at " + level.Rig.transform.position);
        Say("The player presses Escape");
        Engine.PressKey("escape");
        // This last second lets the key press take effect; AimAt stops early once Engine.HasQuit
        // is set.
        watch.AimAt(null, 1f);
    }

    public static void Say(string line)
    {
        // Time.time is printed five characters wide with two decimals, for example "[ 1.40s]".
        Console.WriteLine("[{0,5:F2}s] {1}", Time.time, line);
    }
}

/// <summary>Runs scene 0's frames until the level loads, and tells what changed on screen and what
/// reached the server.</summary>
public class LoaderWatch
{
    private readonly Loader loader;
    private readonly ApiServer server;
    /// <summary>
    /// Counts how many of server.Requests have been printed, so each recorded request is echoed
    /// once.
    /// </summary>
    private int requests;
    private bool menu, eventSystem, club;
    /// <summary>
    /// Starts at -1, so the first preset button that becomes visible is reported.
    /// </summary>
    private int preset = -1;
    private Color inApp;
    /// <summary>
    /// Starts empty, so any non-empty title is reported on the first frame.
    /// </summary>
    private string title = "";

    public LoaderWatch(Loader loader, ApiServer server)
    {
        this.loader = loader;
        this.server = server;
    }

    public void Run(float seconds)
    {
        // The 0.001 s margin keeps a frame that lands on the end time, give or take rounding, from
        // running.
        float end = Time.time + seconds - 0.001f;
        // The loop stops as soon as scene 0 is no longer active, so frames after the level loads
        // belong to PlayLevel.
        while (Time.time < end && SceneManager.GetActiveScene().buildIndex == 0)
        {
            Engine.Frame();
            Report();
        }
    }

    public void ShowUserPage()
    {
        Program.Say("The user page: " + string.Join(", ", loader.Grabs.Select(g => g.name + " \"" + g.text + "\"" +
            (g.GetComponentInChildren<Image>().enabled ? " (image on)" : ""))));
        FNUIBuyButton buy = loader.BuyButton.GetComponent<FNUIBuyButton>();
        Program.Say("The buy button: price \"" + buy.PriceText.text + "\", badge " + (buy.DiscountBadge.activeSelf ? "on" : "off") +
            " \"" + buy.DiscountValueText.text + "\", full price \"" + buy.FullPriceValueText.text + "\"");
        Program.Say("The app version reads \"" + loader.AppVersion.text + "\"");
    }

    private void Report()
    {
        // Skip(requests) yields only the requests that arrived since the last frame. The regex
        // removes ?device= or &device= with its lowercase hex value.
        foreach (var request in server.Requests.Skip(requests))
        {
            Program.Say("Server got: " + Regex.Replace(request, "[?&]device=[0-9a-f]+", ""));
            requests++;
        }
        // Once scene 0 has given way, only the scene change is reported and the loader's objects
        // are not read.
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            Program.Say("Scene " + SceneManager.GetActiveScene().buildIndex + " loads");
            return;
        }
        if (LevelWatch.Changed(ref menu, loader.FreemiumRoot.activeSelf)) Program.Say(menu ? "The menu opens" : "The menu closes");
        if (LevelWatch.Changed(ref eventSystem, loader.EventSystem.activeSelf)) Program.Say("The menu's event system is " + (eventSystem ? "on" : "off"));
        if (LevelWatch.Changed(ref club, loader.ClubPage.activeSelf)) Program.Say("The menu shows the " + (club ? "club" : "settings") + " page");
        // FindIndex gives -1 when no preset button is active in the hierarchy, such as while the
        // settings page is hidden. That case is skipped and keeps the last index.
        int preset = Array.FindIndex(loader.PresetButtons, b => b.activeInHierarchy);
        if (preset != this.preset && preset >= 0)
        {
            this.preset = preset;
            Program.Say("Lens preset " + Loader.Presets[preset] + " shown; lens distance " + SyranexController.distanceBetweenLens +
                ", saved FIB_lensDistance " + (PlayerPrefs.HasKey("FIB_lensDistance") ? PlayerPrefs.GetFloat("FIB_lensDistance").ToString() : "none"));
        }
        Color inApp = loader.InApp.GetComponent<Image>().color;
        // The colour is recorded only while the button is active, so a change made while it is
        // hidden is reported once it shows again.
        if (inApp != this.inApp && loader.InApp.activeInHierarchy) Program.Say("The in-app button is " + ((this.inApp = inApp) == Color.green ? "green (bought)" : inApp == Color.white ? "white (not bought)" : inApp.ToString()));
        if (title != loader.Title.text)
        {
            title = loader.Title.text;
            // Newlines are printed as " / " to keep each report on one line.
            Program.Say("The menu's title reads \"" + title.Replace("\n", " / ") + "\"");
        }
    }
}

/// <summary>Runs the frames while the head looks at a target, and tells what changed on screen.</summary>
public class LevelWatch
{
    private readonly Level level;
    private bool glow, moving, runnerShown, runnerStands, bell;
    /// <summary>
    /// One flag for each marker, point_1 to point_8. They start false, so markers visible at the
    /// start are reported as shown on the first frame.
    /// </summary>
    private readonly bool[] points = new bool[8];
    /// <summary>
    /// Starts true for every target, so a collider that turns off is reported as a kill.
    /// </summary>
    private readonly bool[] alive;
    private Vector3 rigAt;
    /// <summary>
    /// A non-null gunfire different from last frame's counts as a new shot, even if the old one
    /// still exists.
    /// </summary>
    private gunfire lastShot;
    private int paths;

    public LevelWatch(Level level)
    {
        this.level = level;
        alive = level.Targets.Select(t => true).ToArray();
        rigAt = level.Rig.transform.position;
    }

    public void AimAt(GameObject target, float seconds)
    {
        float end = Time.time + seconds - 0.001f;
        while (Time.time < end && !Engine.HasQuit)
        {
            // LookAt points the head's forward axis at the target.
            if (target != null) level.Head.transform.LookAt(target.transform);
            Engine.Frame();
            Report(target);
        }
        if (Engine.HasQuit) Program.Say("The game quits");
    }

    private void Report(GameObject aimed)
    {
        // Only the switch to enabled is reported, so each time the glow renderer turns on counts
        // as one shot.
        if (Changed(ref glow, level.Glow.GetComponent<Renderer>().enabled) && glow)
        {
            Program.Say("Bang! The colt fires at " + (aimed == null ? "nothing" : aimed.name) + " (shot sound, muzzle glow, recoil)");
        }
        for (int i = 0; i < alive.Length; i++)
        {
            if (!Changed(ref alive[i], level.Targets[i].GetComponent<Collider>().enabled)) continue;
            // The runner's animation sits on its child model, so its state is read there.
            var model = (level.Targets[i] == level.Runner ? level.RunnerModel : level.Targets[i]).GetComponent<SkeletonAnimation>();
            Program.Say("Killed " + level.Targets[i].name + ": it plays '" + model.AnimationName + "' and blood splashes");
        }
        for (int i = 0; i < 8; i++)
        {
            if (Changed(ref points[i], level.Points[i].activeSelf)) Program.Say("Marker point_" + (i + 1) + (points[i] ? " shown" : " hidden"));
        }
        Vector3 at = level.Rig.transform.position;
        // Any movement above 0.0001 units per frame counts as moving. Each time movement starts,
        // paths goes up by one, so the third move is labelled path_3.
        if (Changed(ref moving, (at - rigAt).magnitude > 0.0001f))
        {
            if (moving) paths++;
            Program.Say(moving ? "Checkpoint: the camera moves along path_" + paths + " from " + rigAt : "The camera arrives at " + at);
        }
        // Updating every frame makes the comparison above per frame, not against the start.
        rigAt = at;
        if (Changed(ref runnerShown, level.Runner.GetComponent<Renderer>().enabled) && runnerShown)
        {
            Program.Say("A cowboy runs out at " + level.Runner.transform.position);
        }
        if (Changed(ref runnerStands, level.RunnerModel.GetComponent<Renderer>().enabled) && runnerStands)
        {
            // Expects one of the three shouts to be playing when the model appears. They are
            // checked in the order ha_1, ha_7, ha_3, and the first one playing is printed.
            string shout = new[] { "ha_1", "ha_7", "ha_3" }.First(s => level.Sounds[s].isPlaying);
            Program.Say("The running cowboy stands at " + level.Runner.transform.position + " and shouts (" + shout + ")");
        }
        var shot = UnityEngine.Object.FindObjectOfType<gunfire>();
        if (shot != null && shot != lastShot)
        {
            Program.Say("The running cowboy shoots at the player: the screen flashes red");
        }
        lastShot = shot;
        if (Changed(ref bell, level.Sounds["bell"].isPlaying) && bell) Program.Say("The bell rings");
    }

    /// <summary>
    /// Stores now in state and reports whether it differed. With state false and now true, it
    /// returns true and leaves state true; a second call with true then returns false.
    /// </summary>
    public static bool Changed(ref bool state, bool now)
    {
        bool changed = state != now;
        state = now;
        return changed;
    }
}
