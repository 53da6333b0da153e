/*
 * Drives the host's title scene with typed commands ("tap", "wait", "key", "screen") and checks
 * the results in DataManager fields, the visible Text objects, control visibility and the raw text
 * of the PlayerData save. Most tests start with Play.Title, which boots on a new temporary save
 * folder and waits four seconds for the title UI. Restart boots again on the same
 * Application.dataPath, so whatever SavePlayerData wrote is loaded back as on a second run. Each
 * test ends by asserting EngineLoop.ErrorCount is zero, so any error logged during the run fails
 * it.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The title jobs, each played through the host's title scene and commands.
public class TitleTests
{
    /// <summary>
    /// Read through the singleton each time instead of being cached, so after Restart it refers to
    /// the instance the new boot registered.
    /// </summary>
    static DataManager Data => DataManager.Instance;
    /// <summary>
    /// Play.One uses Assert.Single over active and inactive objects, so any access fails if there
    /// are zero or several TitleManagers.
    /// </summary>
    static TitleManager Title => Play.One<TitleManager>();

    /// <summary>
    /// Uses activeInHierarchy, not activeSelf, so a control also counts as hidden when one of its
    /// parents is inactive.
    /// </summary>
    static bool Shown(string control) => Game.Controls[control].Object.activeInHierarchy;

    /// <summary>
    /// Recomputed on each access, so it follows the current data path; tests search its raw text
    /// for quoted fragments such as "_UserHeart":5.
    /// </summary>
    static string SaveFile => UtilManager.Instance.pathForDocumentsFile("PlayerData");

    /// <summary>Starts the host again on the same save folder, as a second run would.</summary>
    static void Restart(int seed = 1)
    {
        // Leaves Application.dataPath unchanged so the boot reads the previous run's save. The
        // seed is reset before booting so that random choices made at boot repeat from run to run.
        Random.InitState(seed);
        Game.Boot();
        // Matches Play.Title's wait; the first test shows that the title buttons are still hidden
        // after one second.
        Play.Do("wait 4");
    }

    static void Select(CharacterType hero)
    {
        // Browsing wraps around, so this loop only ends if the hero is one that Right can land on.
        while (Data._CurrCharacterInfo._CharacterType != hero)
            Play.Do("tap Right");
    }

    [Fact]
    public void FirstStartSignsInReadiesAdsPlaysTitleMusicAndGlidesToTheTitleUI()
    {
        // Boots by hand instead of through Play.Title so that the screen can be checked at one
        // second and again at four.
        Random.InitState(1);
        Application.dataPath = TestWorld.NewDataPath();
        Game.Boot();

        // Keeps only the first second's log; it already has the load message even though the save
        // file still does not exist afterwards.
        string log = Play.Do("wait 1");
        Assert.False(Title._BTNRoot.activeSelf);

        Play.Do("wait 3");

        Assert.Same(Data, Play.One<DataManager>());
        Assert.Equal(14, Data._CharacterInfoList.Count);
        Assert.Equal(14, Data._BackUpCharacterInfoList.Count);
        Assert.NotEmpty(Data._NamePoolList);
        Assert.Equal(101, Data._ExpTable.Length);
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        Assert.True(Social.Active.localUser.authenticated);
        Assert.True(Advertisement.IsReady("rewardedVideo"));
        Assert.False(File.Exists(SaveFile));
        Assert.Contains("PlayerData Load Completed", log);
        // A new profile starts with no hearts and with the second hero locked, and the purchase
        // tests depend on both.
        Assert.Equal(0, Data._UserHeart);
        Assert.True(Data._CharacterInfoList[1]._IsLocked);
        AudioSource music = Data._BGMManager._CurrAudioSource;
        Assert.Same(Data._BGMManager._MusicClips[0], music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(Play.One<MainCameraManager>()._FixedPosition, Title._MainCamera.transform.localPosition);
        Assert.True(Title._BTNRoot.activeSelf);
        Assert.Equal("마검사 켄", Play.Text("HeroName"));
        Assert.True(Shown("Drop"));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void BrowsingToALockedHeroShowsItsPriceInRedAndHidesTheDropButtons()
    {
        // Ten hearts is Faye's price. The price is tagged red while hearts fall short, whatever
        // the other gem balances are.
        Play.Title();
        Data._UserTear = 100;   // another hero's gem does not pay for Faye

        Play.Do("tap Right");

        Assert.Equal("리퍼 파예", Play.Text("HeroName"));
        Assert.Contains("BuyPrice: 10 #FF0000FF", Play.Do("screen"));
        Assert.Equal("하트", Play.Text("BuyGemHeart"));
        Assert.False(Shown("Drop") || Shown("DropBattleRoyale") || Shown("DropTeamDeathMatch"));
        Assert.Contains("can't be pressed", Play.Do("tap Drop"));
        var faye = Play.One<UISelectedCharacter>()._SelectedUnitPlayerTitle;
        Assert.Equal(CharacterType.Faye, faye._CharcterType);
        Assert.True(faye.gameObject.activeSelf);
        Assert.Equal(100, faye._Animator.GetInteger("animation"));
        Data._UserHeart = 10;   // her own gem covers the price: white
        // Going Left and then Right again redraws Faye's price with the new heart count. The
        // pattern then requires a line break right after "10", with no colour suffix.
        Play.Do("tap Left", "tap Right");
        Assert.Matches(@"BuyPrice: 10\r?\n", Play.Do("screen"));

        // Leaving Faye resets her model's animation value to 0 and deactivates it, and the Ken
        // view returns with all three drop buttons.
        Play.Do("wait 0.5", "tap Left");

        Assert.Equal(0, faye._Animator.GetInteger("animation"));
        Assert.False(faye.gameObject.activeSelf);
        Assert.Equal("마검사 켄", Play.Text("HeroName"));
        Assert.Null(Play.Text("BuyPrice"));
        Assert.True(Shown("Drop") && Shown("DropBattleRoyale") && Shown("DropTeamDeathMatch"));

        // Only the shown hero's own intro drives the model: Aki's 1.3 s step does not reach Ai.
        Play.Do("tap Left", "tap Left", "tap Left", "wait 2");
        var ai = Play.One<UISelectedCharacter>()._SelectedUnitPlayerTitle;
        Assert.Equal(CharacterType.Ai, ai._CharcterType);
        Assert.Equal(128, ai._Animator.GetInteger("animation"));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void BrowsingWrapsAroundBothWaysAndSkipsTheHiddenHeroes()
    {
        // Starting on Ken: one Left reaches Random and a second reaches Aki, so Random sits
        // between Aki and Ken across the wrap.
        Play.Title();

        Play.Do("tap Left");
        Assert.Equal(CharacterType.Random, Data._CurrCharacterInfo._CharacterType);
        Play.Do("tap Left");
        Assert.Equal(CharacterType.Aki, Data._CurrCharacterInfo._CharacterType);
        Assert.Equal("시크한 아키", Play.Text("HeroName"));
        Play.Do("tap Right");
        Assert.Equal(CharacterType.Random, Data._CurrCharacterInfo._CharacterType);
        // The status button is hidden while Random is shown.
        Assert.False(Title._CallUIStatusBTN.activeSelf);
        Play.Do("tap Right");
        Assert.Equal(CharacterType.Ken, Data._CurrCharacterInfo._CharacterType);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void BuyingALockedHeroNeedsItsGemsThenPaysUnlocksAndSaves()
    {
        // Right selects Faye at 10 hearts. With 0 hearts, Buy shows the out-of-gem text and opens
        // no window; with 15 hearts, confirming leaves 15 - 10 = 5.
        Play.Title();
        Play.Do("tap Right", "tap Buy");

        Assert.Equal("보석이 부족합니다.", Play.Text("OutOfGem"));
        Assert.False(Play.One<UICharacterBuyWindow>().gameObject.activeSelf);

        Data._UserHeart = 15;
        Play.Do("tap Buy");
        Assert.NotNull(Play.Text("BuyQuestion"));
        Play.Do("tap BuyConfirm");

        Assert.False(Play.One<UICharacterBuyWindow>().gameObject.activeSelf);
        Assert.Equal("5", Play.Text("Hearts"));
        Assert.False(Data._CurrCharacterInfo._IsLocked);
        Assert.Null(Play.Text("BuyPrice"));
        Assert.True(Shown("Drop"));
        // The purchase writes the save at once; it is not held until exit.
        Assert.Contains("\"_UserHeart\":5", File.ReadAllText(SaveFile));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void StatusWindowShowsTheHeroAndAGemUpgradeIsPaidAndSaved()
    {
        Play.Title();
        // Ken's STR gem costs hearts: 10 at level 0 and 20 at level 1. The 100 tears do not count
        // toward that price.
        Data._UserHeart = 10;
        Data._UserTear = 100;   // not Ken's gem

        Play.Do("tap Status", "wait 0.1");

        Assert.Equal("마검사 켄", Play.Text("StatusName"));
        Assert.Equal("4", Play.Text("STR"));
        Assert.Equal("+ 0", Play.Text("STRGem"));
        Assert.Equal("10", Play.Text("STRGemPrice"));

        // One upgrade spends all 10 hearts, raises the gem to "+ 1" and writes _STRGem to the
        // save.
        Play.Do("tap StatUpSTR");

        Assert.Equal("0", Play.Text("Hearts"));
        Assert.Equal("+ 1", Play.Text("STRGem"));
        Assert.Equal("20", Play.Text("STRGemPrice"));
        string saved = File.ReadAllText(SaveFile);
        Assert.Contains("\"_STRGem\":1", saved);

        // Too few of the hero's own gem: refused, nothing paid or saved.
        Assert.DoesNotContain("Save", Play.Do("tap StatUpSTR"));
        Assert.Equal("+ 1", Play.Text("STRGem"));
        Assert.Equal(100, Data._UserTear);
        // The file text is compared whole against the copy taken after the first upgrade, so a
        // refused tap must leave the save unwritten.
        Assert.Equal(saved, File.ReadAllText(SaveFile));

        Play.Do("tap CloseStatus");
        Assert.False(Play.One<UIStatusWindow>().gameObject.activeSelf);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void RewardedAdPaysTheOfferedGemsOnlyWhenWatchedToTheEnd()
    {
        Play.Title();

        Play.Do("tap FreeGem");
        var offer = Play.One<UIPurchaseGemWindow>();
        // The offer's gem type and count are read from the window, so the test works with whatever
        // offer the window makes.
        GemType gem = offer._GemType;
        int count = offer._GemCount;
        Assert.Equal("x " + count, Play.Text("AdGemCount"));
        Assert.NotNull(Play.Text("AdGem" + gem));
        Play.Do("tap WatchAd", "wait 0.1");

        Assert.False(offer.gameObject.activeSelf);
        // All balances start at 0, so after one finished ad the text named after the gem (for
        // example "Hearts") equals the offered count.
        Assert.Equal(count + "", Play.Text(gem + "s"));
        Assert.Contains("\"_User" + gem + "\":" + count, File.ReadAllText(SaveFile));

        // A skipped ad must pay nothing; the sum of all five balances still equals the single
        // first payout.
        Advertisement.NextResult = ShowResult.Skipped;
        Play.Do("tap FreeGem", "tap WatchAd", "wait 0.1");
        Assert.Equal(count, Data._UserHeart + Data._UserTear + Data._UserPyramid + Data._UserStar + Data._UserDiamond);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void OptionsOpenOnEscapeToggleMusicAndSoundShowTheBoardAndExitSaves()
    {
        Play.Title();
        var options = Play.One<UIOptionWindow>();

        // Escape opens the options window and pauses the game with time scale 0; a second Escape
        // closes it and restores 1.
        Play.Do("key Escape");
        Assert.True(options.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Play.Do("key Escape");
        Assert.False(options.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Play.Do("tap Option", "tap Music", "tap Sound");
        AudioSource music = Data._BGMManager._CurrAudioSource;
        Assert.False(music.isPlaying);
        Assert.NotNull(Play.Text("MusicOff"));
        Assert.NotNull(Play.Text("SoundOff"));
        Assert.False(Data._BGMManager._SoundOn);

        // Turning music back on resumes playback with the first clip in the list.
        Play.Do("tap Music");
        Assert.True(music.isPlaying);
        Assert.Same(Data._BGMManager._MusicClips[0], music.clip);
        Assert.Contains("Leaderboards: YOUR_PLAY_COUNT_LEADERBOARD_ID", Play.Do("tap Rank"));

        // Exit requests an engine quit and stops the host, and the save written along the way
        // keeps sound off.
        Play.Do("tap Exit");
        Assert.True(EngineLoop.QuitRequested && Game.Stopped);
        Assert.Contains("\"_SoundOn\":false", File.ReadAllText(SaveFile));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void ReviewPromptComesAfterTenPlaysOpensTheStoreAndStaysAnswered()
    {
        const int seed = 35; // one whose 20% roll shows the prompt
        Play.Title();
        // With a play count of 10 the prompt stays hidden. At 11, with the same seed, it shows, so
        // more than ten plays are needed.
        Data._PlayCount = 10;
        Data.SavePlayerData();
        Restart(seed);
        var review = Play.One<UIReviewWindow>();
        Assert.False(review.gameObject.activeSelf);

        Data._PlayCount = 11;
        Data.SavePlayerData();
        Restart(seed);
        review = Play.One<UIReviewWindow>();
        Assert.True(review.gameObject.activeSelf);

        // Review opens the store page and closes the window. The third boot finds _AlreadyReview
        // saved and keeps the prompt hidden even with the same seed.
        string log = Play.Do("tap Review");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", log);
        Assert.False(review.gameObject.activeSelf);

        Restart(seed);
        Assert.True(Data._AlreadyReview);
        Assert.False(Play.One<UIReviewWindow>().gameObject.activeSelf);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void AnUpgradeAndAPurchaseAreThereOnTheNextRunOfTheHost()
    {
        Play.Title();
        // 30 hearts pays 10 for Ken's STR gem and 10 for Faye, leaving the 10 checked after the
        // restart.
        Data._UserHeart = 30;
        Data._PlayCount = 12;
        Data._AlreadyReview = true;
        // These fields are set directly, so they reach the next run only through the saves made by
        // the later taps.
        Data._CharacterInfoList[0]._CurrPassiveList[0]._IsOn = true;
        Play.Do("tap Option", "tap Music", "tap CloseOption");
        Play.Do("tap Status", "tap StatUpSTR", "tap CloseStatus", "tap Right", "tap Buy", "tap BuyConfirm");

        // Reloads from the same folder, so every assert after this line reads values saved by the
        // previous run.
        Restart();

        Assert.Equal("10", Play.Text("Hearts"));
        Assert.Equal(12, Data._PlayCount);
        Assert.True(Data._AlreadyReview);
        Assert.False(Data._BGMManager._MusicOn || Data._BGMManager._CurrAudioSource.isPlaying);
        Assert.True(Data._CharacterInfoList[0]._CurrPassiveList[0]._IsOn);
        Assert.Equal(14, Data._BackUpCharacterInfoList.Count);
        Play.Do("tap Status", "wait 0.1");
        Assert.Equal("+ 1", Play.Text("STRGem"));
        Assert.Equal("20", Play.Text("STRGemPrice"));
        Play.Do("tap CloseStatus", "tap Right");
        Assert.Equal("리퍼 파예", Play.Text("HeroName"));
        Assert.Null(Play.Text("BuyPrice"));
        Assert.True(Shown("Drop"));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void TitleOrnamentsBobSpinFadeAndShowTheHerosGem()
    {
        Play.Title();
        Transform title = GameObject.Find("Title").transform;
        float y = title.localPosition.y;
        // Forward vectors are captured before the wait. After one second both have changed, while
        // Mars's up vector keeps y at 1 to three decimals, so it turns about its vertical axis.
        Vector3 mars = Title._Mars.transform.forward, earth = Title._Earth.transform.forward;

        Play.Do("tap Right", "tap Buy");
        var outOfGem = Title._OutOfGemText;
        Assert.True(outOfGem.gameObject.activeSelf);
        Play.Do("wait 1");

        Assert.NotEqual(y, title.localPosition.y);
        Assert.NotEqual(mars, Title._Mars.transform.forward);
        Assert.NotEqual(earth, Title._Earth.transform.forward);
        Assert.Equal(1f, Title._Mars.transform.up.y, 3);
        // The out-of-gem text fades: alpha is between 0.1 and 1 after one second, and the object
        // is inactive by four seconds.
        Assert.InRange(outOfGem.color.a, 0.1f, 1f);

        Play.Do("wait 3");
        Assert.False(outOfGem.gameObject.activeSelf);

        Play.Do("tap Status", "wait 0.1");
        // Ken's gem is Heart, so in every one of the five slots only the model named Heart is
        // active.
        foreach (UnitGemUI gemUI in Play.One<UIStatusWindow>()._UnitGemUIs)
            foreach (QUTransformAnimation model in gemUI._GemObjs)
                Assert.Equal(model.name == "Heart", model.gameObject.activeSelf);
        Assert.Equal(5, Play.One<UIStatusWindow>()._UnitGemUIs.Length);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }
}
