using System.IO;
using System.Linq;
using Assets.SyranexAPI.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using BlockType = Assets.SyranexAPI.Scripts.SyranexAPI.AppBlockEventArgs.BlockEventType;

public class StartUpTests
{
    [Fact]
    public void StatusThenProductThroughTheChainAndTheTrialEndOpensTheMenu()
    {
        using (var server = new ApiServer())
        {
            Loader loader = Play.Loader(server);
            Play.Run(0.2f);
            var requests = server.Requests.Select(r => r.Split('?')[0]).ToList();
            // Status comes before product, and the HttpRequestChain component that drives them is
            // removed once it is done.
            Assert.True(requests.IndexOf("status") < requests.IndexOf("product"));
            Assert.Null(loader.Sdk.GetComponent<HttpRequestChain>());
            Assert.True(loader.FreemiumRoot.activeSelf);
            // Play.Events strips empty parameters and the device tail. The first start sends
            // p2=True.
            Assert.Equal(new[] { "type=1&p0=Trial&p1=End&session=", "type=0&p0=Trial&p1=End&p2=True&session=" }, Play.Events(server));
            Play.Loader(server, false);
            // After the non-fresh restart the same pair is sent again, but with p2=False.
            SceneManager.LoadScene(0);
            Play.Run(0.2f);
            Assert.Equal(new[] { "type=1&p0=Trial&p1=End&session=", "type=0&p0=Trial&p1=End&p2=False&session=" }, Play.Events(server).Skip(2));
        }
    }

    [Fact]
    public void AFailedStartUpRequestBlocksWithHTTPRequestFail()
    {
        using (var server = new ApiServer())
        {
            server.SetAnswer("product", "{\"status\":\"error\"}");
            Play.Loader(server);
            var blocks = new System.Collections.Generic.List<BlockType>();
            // Subscribing after the scene loads but before any frame still catches both blocks.
            SyranexAPI.Instance.BlockApplication += (sender, e) => blocks.Add(e.AppBlockType);
            Play.Run(0.2f);
            // A product reply with status "error" raises HTTPRequestFail before TrialEnd, and no
            // localized price is stored.
            Assert.Equal(new[] { BlockType.HTTPRequestFail, BlockType.TrialEnd }, blocks);
            Assert.Equal("", SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice);
        }
    }
}

public class LocalizationTests
{
    [Fact]
    public void EnglishAndTheSystemLanguageAreFetchedCachedAndShown()
    {
        using (var server = new ApiServer())
        {
            Loader loader = Play.Loader(server);
            // The language is changed before the first frame. English is fetched first, then
            // Russian, and the Russian text is cached.
            Engine.Language = SystemLanguage.Russian;
            Play.Run(0.2f);
            Assert.Equal(new[] { "localization/English", "localization/Russian" }, server.Requests.Where(r => r.StartsWith("localization")));
            Assert.True(File.Exists(Path.Combine(Engine.DataPath, "Localization", "Russian.txt")));
            Assert.StartsWith("Пробный период закончился\n", loader.Title.text);
            loader = Play.Loader(server, false);
            Play.Run(0.2f);
            // The restart keeps DataPath, so the cache is used: the count stays at two and the
            // title is still Russian.
            Assert.Equal(2, server.Requests.Count(r => r.StartsWith("localization")));
            Assert.StartsWith("Пробный период", loader.Title.text);
        }
    }

    [Fact]
    public void WithTheServerDownTheBundledEnglishIsLoaded()
    {
        var server = new ApiServer();
        // Nothing is listening at the disposed server's Url. The menu root is switched on by hand
        // so the title shows the bundled English.
        server.Dispose();
        Loader loader = Play.Loader(server);
        Play.Run(0.1f);
        loader.FreemiumRoot.SetActive(true);
        Assert.Equal("Your trial has ended\nBuy the full game to play on", loader.Title.text);
    }
}

public class BannerTests
{
    /// <summary>
    /// Lets start-up finish, subscribes, then requests the placement. Returns the banner passed to
    /// BannerLoadedEvent, or null if none is raised within 0.2 seconds.
    /// </summary>
    private static SyranexAdsManager.Banner Request(ApiServer server, int placement)
    {
        Play.Loader(server);
        Play.Run(0.2f);
        SyranexAdsManager.Banner loaded = null;
        SyranexAdsManager.Instance.BannerLoadedEvent += (sender, e) => loaded = e.LoadedBanner;
        SyranexAdsManager.Instance.RequestBanner(placement);
        Play.Run(0.2f);
        return loaded;
    }

    [Fact]
    public void AnImageBannerLoadsWithItsTexture()
    {
        using (var server = new ApiServer())
        {
            var banner = (SyranexAdsManager.FullscreenImageBanner)Request(server, 1);
            Assert.Equal(2, banner.BannerImage.width);
            Assert.Equal("store/game/1", banner.LinkURI);
            var events = Play.Events(server).Skip(2).ToList();
            // Event 22 carries the placement, the banner id, a value matching 0.0 followed by
            // digits, and the session.
            Assert.Equal(new[] { "type=14", "type=15", "type=22" }, events.Select(e => e.Split('&')[0]));
            Assert.Matches("^type=22&p0=1&p1=banner-1&p2=0\\.0[0-9]+&p3=session-1&session=session-1$", events[2]);
        }
    }

    [Fact]
    public void AVideoBannerWritesItsFile()
    {
        using (var server = new ApiServer())
        {
            var banner = (SyranexAdsManager.FullscreenVideoBanner)Request(server, 2);
            Assert.Equal(16, File.ReadAllBytes(banner.FilePath).Length);
        }
    }

    [Fact]
    public void ContentThatIsNoImageOrNoBannerAtAllLoadsTheNextScene()
    {
        using (var server = new ApiServer())
        {
            // Placement 3 returns no banner, sends event 16 and loads scene 1. Placement 9 starts
            // again from scene 0, sends event 17 with an empty session and ends in scene 1.
            Assert.Null(Request(server, 3));
            Assert.StartsWith("type=16&p0=3&p1=banner-3", Play.Events(server).Last());
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Request(server, 9);
            Assert.Equal("type=17&p0=9&session=", Play.Events(server).Last());
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
