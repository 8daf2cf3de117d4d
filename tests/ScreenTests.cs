using System.Linq;
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LabelTests
{
    [Fact]
    public void TheUserPageShowsTheAccountAndThePrices()
    {
        using (var server = new ApiServer())
        {
            Loader loader = Play.Loader(server);
            Play.Run(0.2f);
            // Grabs is read in order: the third to fifth labels carry the prices and the discount,
            // and the images inside the last two must be enabled.
            Assert.Equal(new[] { "Guest", "20", "80 RUB", "100 RUB", "20%" }, loader.Grabs.Select(g => g.text));
            Assert.True(loader.Grabs[3].GetComponentInChildren<Image>().enabled && loader.Grabs[4].GetComponentInChildren<Image>().enabled);
            var buy = loader.BuyButton.GetComponent<FNUIBuyButton>();
            // The buy button shows the full price with two decimals, "100.00", while the matching
            // label reads "100 RUB".
            Assert.Equal(new[] { "80 RUB", "20%", "100.00" }, new[] { buy.PriceText.text, buy.DiscountValueText.text, buy.FullPriceValueText.text });
            Assert.True(buy.DiscountBadge.activeSelf);
        }
    }

    [Fact]
    public void APriceShorterThanThreeCharactersShowsZero()
    {
        using (var server = new ApiServer())
        {
            // A localizedPrice of only two characters, "80", is not shown, and the label falls
            // back to "0 $".
            server.SetAnswer("product", "{\"status\":\"success\",\"data\":{\"id\":\"full_game\",\"localizedPrice\":\"80\",\"price\":\"80\"}}");
            Loader loader = Play.Loader(server);
            Play.Run(0.2f);
            Assert.Equal("0 $", loader.Grabs[2].text);
        }
    }

    [Fact]
    public void AnOpenFullGamePriceLabelShowsThePriceWhenItArrives()
    {
        using (var server = new ApiServer())
        {
            // With trialEnded false the menu stays closed, so the click at the top centre opens it
            // before the product reply has come in.
            server.SetAnswer("status", Play.Status("\"trialEnded\":true", "\"trialEnded\":false"));
            Loader loader = Play.Loader(server);
            Engine.Click(Screen.width / 2f, Screen.height - 10);
            Engine.Frame();
            // One frame after the click the label still holds the placeholder. It updates in place
            // once the price arrives.
            Assert.Equal("0 $", loader.Grabs[2].text);
            Play.Run(0.2f);
            Assert.Equal("80 RUB", loader.Grabs[2].text);
        }
    }
}

public class MenuTests
{
    [Fact]
    public void TheGearOpensTheMenuAndTheCloseButtonClosesIt()
    {
        using (var server = new ApiServer())
        {
            Loader loader = Play.Loader(server);
            var menu = loader.Menu.GetComponent<FNUIBase>();
            // The EventSystem starts inactive. With the default status the menu opens during the
            // first second, so the close button has something to close.
            Assert.False(loader.EventSystem.activeSelf);
            Play.Run(1);
            menu.OnCloseUpwardButtonclick();
            Play.Run(1);
            // Closing hides both the menu root and the EventSystem. The top-centre click is the
            // gear, which brings both back within one frame.
            Assert.False(loader.FreemiumRoot.activeSelf || loader.EventSystem.activeSelf);
            Engine.Click(Screen.width / 2f, Screen.height - 10);
            Engine.Frame();
            Assert.True(loader.FreemiumRoot.activeSelf && loader.EventSystem.activeSelf);
            // The panel fades in: one frame after opening, its alpha is at or below zero, and a
            // second later it is 1 with the main image at 0.75.
            Assert.InRange(menu.alphaPanel.alpha, -1f, 0f);
            Play.Run(1);
            Assert.Equal(1f, menu.alphaPanel.alpha);
            Assert.Equal(0.75f, menu.mainUIgo.color.a, 3);
            menu.OnSyranexClubToggleClick();
            Assert.True(loader.ClubPage.activeSelf && !loader.SettingsPage.activeSelf);
            menu.OnSettinsToggleClick();
            Assert.True(!loader.ClubPage.activeSelf && loader.SettingsPage.activeSelf);
            // The product name and version are joined by "v" with no space.
            Assert.Equal(Application.productName + "v" + Application.version, loader.AppVersion.text);
        }
    }

    [Fact]
    public void LensPresetsStepWrapAndAreReadBackAtTheNextStart()
    {
        using (var server = new ApiServer())
        {
            Loader loader = Play.Loader(server);
            Play.Run(0.2f);
            var settings = loader.SettingsPage.GetComponent<FNUISettings>();
            // A fresh start selects preset 1. Each NextDisplayMode moves one step and wraps from 2
            // to 0, and reaching preset 0 stores 60 in FIB_lensDistance.
            Assert.True(loader.PresetButtons[1].activeSelf && !loader.PresetButtons[2].activeSelf);
            settings.NextDisplayMode();
            Assert.True(loader.PresetButtons[2].activeSelf && !loader.PresetButtons[1].activeSelf);
            settings.NextDisplayMode();
            Assert.True(loader.PresetButtons[0].activeSelf && !loader.PresetButtons[2].activeSelf);
            Assert.Equal(60f, PlayerPrefs.GetFloat("FIB_lensDistance"));
            // The restart keeps PlayerPrefs, so preset 0 is read back.
            loader = Play.Loader(server, false);
            Play.Run(0.2f);
            Assert.Equal(new[] { true, false, false }, loader.PresetButtons.Select(b => b.activeSelf));
        }
    }
}

public class InAppButtonTests
{
    [Fact]
    public void AClickSendsOnePurchaseThatStaysUnpaid()
    {
        using (var server = new ApiServer())
        {
            Loader loader = Play.Loader(server);
            Play.Run(0.2f);
            var button = loader.InApp.GetComponent<InAppButton>();
            Assert.Equal(Color.white, loader.InApp.GetComponent<Image>().color);
            button.OnButtonClick();
            Play.Run(0.1f);
            button.OnButtonClick();
            Play.Run(0.1f);
            // From the first purchase on, the server must see exactly one purchase and one status
            // request, so the second click adds nothing.
            Assert.Equal(new[] { "purchase", "status" }, server.Requests.Select(r => r.Split('?')[0]).SkipWhile(r => r != "purchase"));
            // The default status lists no in-apps, so the product stays unpaid.
            Assert.False(SyranexAPI.Instance.GetInAppProductStatus("extra_level"));
        }
    }

    [Fact]
    public void ABoughtProductIsGreen()
    {
        using (var server = new ApiServer())
        {
            server.SetAnswer("status", Play.Status("\"inApps\":[]", "\"inApps\":[\"extra_level\"]"));
            Loader loader = Play.Loader(server);
            Play.Run(0.2f);
            Assert.Equal(Color.green, loader.InApp.GetComponent<Image>().color);
        }
    }
}

public class GoogleAdsTests
{
    [Fact]
    public void ABannerShowsWhileUnpaidAndTheLevelLoadsAfterSevenSeconds()
    {
        using (var server = new ApiServer())
        {
            // The banner loads during the start itself, so the log is captured around Play.Loader.
            string log = Play.Log(() => Play.Loader(server));
            Assert.Contains("HandleBannerLoaded event received.", log);
            // At 6.9 seconds scene 0 is still active. The next 0.2 seconds cross seven seconds,
            // load scene 4 and destroy the banner.
            Play.Run(6.9f);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            log = Play.Log(() => Play.Run(0.2f));
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("Google ad: banner destroyed", log);
        }
    }

    [Theory]
    [InlineData("\"purchased\":false", "\"purchased\":true")]
    [InlineData("\"premiumCode\":false", "\"premiumCode\":true")]
    public void NoBannerOncePaidOrPremium(string field, string paid)
    {
        using (var server = new ApiServer())
        {
            server.SetAnswer("status", Play.Status(field, paid));
            Play.Loader(server);
            Play.Run(0.2f);
            // The first start runs before the status reply. Reloading scene 0 starts again with
            // the paid or premium flag known, and that start requests no banner.
            string log = Play.Log(() => SceneManager.LoadScene(0));
            Assert.DoesNotContain("banner ca-app-pub", log);
            Play.Run(7.1f);
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void DebugDeviceAndLibTestLogAtStart()
    {
        using (var server = new ApiServer())
        {
            Play.Loader(server);
            // Both lines are logged on the first frame after the scene loads.
            string log = Play.Log(Engine.Frame);
            Assert.Contains("DeviceID: " + SystemInfo.deviceUniqueIdentifier, log);
            Assert.Contains("NotificationGenerator.generateNotification(com.unity3d.player.UnityPlayer.currentActivity, 0, Test title, Test subtitle, http://api.vendor.example, Confirm, Decline)", log);
        }
    }
}
