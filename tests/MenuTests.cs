/*
 * Exercises menus, shops, result screens and saved settings through the Play harness, finding UI
 * mostly by path suffix through its own Obj helper. Lose and Round end a round in a known way.
 * Round taps until the score beats the saved record when asked, and Lose drops the hero and clears
 * the missions screen, leaving the result screen for the test. Tests that need a real restart pass
 * a temporary prefs file to Play.Start, quit with Engine.Quit and start again on the same file,
 * deleting it in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Builds the path from the root down. Obj matches against "/" plus that path, so a suffix
    /// matches only whole names: "Pack3/avatar_1/Mark" matches "/Canvas/Pack3/avatar_1/Mark", but
    /// "avatar_1" cannot match a name like "xavatar_1".
    /// </summary>
    static string PathOf(Transform t) => t.parent ? PathOf(t.parent) + "/" + t.name : t.name;

    // An active object by its name or by the end of its path ("Pack3/avatar_1/Mark").
    static GameObject Obj(string path) => Commands.Objects().FirstOrDefault(g => ("/" + PathOf(g.transform)).EndsWith("/" + path));

    /// <summary>
    /// False both for a missing object and for one that Commands.Objects() does not list.
    /// </summary>
    static bool Active(string path) => Obj(path) != null;

    /// <summary>
    /// Throws when no object matches, failing the test at that call.
    /// </summary>
    static string Text(string path) => Obj(path).GetComponent<Text>().text;

    // The hero drops past the kill point; offline, so no continue is offered; a missions screen is closed.
    static void Lose()
    {
        // 300 units below the camera puts the hero past the kill point. The missions screen is
        // closed only if it is open after the wait.
        Hero.m_inst.transform.position = new Vector3(0, Camera.main.transform.position.y - 300, 0);
        Play.Do("offline", "wait 1.5", "online");
        if (Play.Find<MissionsScreen>())
            Play.Do("click MissionsClose", "wait 1.5");
    }

    // Taps away figures under the hero (for a record: until the score beats the best), then loses.
    static void Round(bool record)
    {
        // With record false the loop is skipped and the round is simply lost. With true, each pass
        // taps one figure and waits 1 s until the score is above the saved record.
        while (record && Stage.m_score <= GameSave.GetRecord())
        {
            Play.Tap(Play.UnderHero()[0]);
            Play.Do("wait 1");
        }
        Lose();
    }

    [Fact] // The pause button or Escape mid-round returns to the menu with the stage reset.
    public void Pause()
    {
        Play.Start();
        // Plays the same round twice, once per way of pausing; each pass starts from the menu the
        // previous pass returned to.
        foreach (string how in new[] { "click PauseButton", "key Escape" })
        {
            Play.Do("click PlayButton", "wait 2");
            Play.Tap(Play.UnderHero()[0]);
            Play.Do("wait 1");
            Play.Tap(Play.UnderHero()[0]);
            Play.Do("wait 2");
            // Two digs must have taken the camera below y -5, so its reset to 0 after pausing is
            // visible.
            Assert.True(Camera.main.transform.position.y < -5);
            Play.Do(how, "wait 1");
            Assert.True(Stage.b_pause && gui_menu.m_inst.b_visible && !gui_game.m_inst.b_visible);
            Assert.False(Stage.m_inst.gameObject.activeSelf || Hero.m_inst.gameObject.activeSelf);
            Assert.Equal(0, Camera.main.transform.position.y);
        }
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // Escape closes either shop and the result screen, not a continue offer, pauses a round, opens the exit screen, quits.
    public void BackKey()
    {
        Play.Start();
        // Escape closes the normal shop and the menu shows again. In octagon mode the shop button
        // opens the octagon shop, which Escape closes too, and no hero is active on the menu.
        Play.Do("click ShopButton", "wait 1", "key Escape", "wait 1.5");
        Assert.Null(Play.Find<shop_screen>());
        Assert.True(gui_menu.m_inst.b_visible);
        Play.Do("click ModeLeft", "wait 1", "click ShopButton", "wait 1");
        Assert.NotNull(Play.Find<shop_screen_oct>());
        Play.Do("key Escape", "wait 1.5");
        Assert.Null(Play.Find<shop_screen_oct>());
        Assert.True(Hero.m_inst == null || !Hero.m_inst.gameObject.activeSelf);
        // Back in simple mode a fall offers a continue, which Escape does not close. After 6 s the
        // offer gives way to the result screen, and Escape closes that into a running round.
        Play.Do("click ModeRight", "wait 1", "click PlayButton", "wait 2");
        Hero.m_inst.transform.position = new Vector3(0, -300, 0);
        Play.Do("wait 1", "key Escape", "wait 1");
        Assert.NotNull(Play.Find<continue_screen>());
        Assert.False(gui_menu.m_inst.b_visible);
        Play.Do("wait 6");
        Assert.NotNull(Play.Find<loose_menu_duel>());
        Play.Do("key Escape", "wait 1.5");
        Assert.Null(Play.Find<loose_menu_duel>());
        Assert.False(Stage.b_pause);
        // In a round Escape pauses to the menu without an exit screen. An Escape followed by 3 s
        // still leaves none open; the next one opens it, and one more quits the program.
        Play.Do("key Escape", "wait 1");
        Assert.True(Stage.b_pause && gui_menu.m_inst.b_visible);
        Assert.Null(Play.Find<ExitScreen>());
        Play.Do("key Escape", "wait 3");
        Assert.Null(Play.Find<ExitScreen>());
        Play.Do("key Escape");
        Assert.NotNull(Play.Find<ExitScreen>());
        Assert.False(Engine.IsQuit);
        Play.Do("key Escape");
        Assert.True(Engine.IsQuit);
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // The shop pages between packs, dresses an opened skin and marks it (octagon too), unlocks by video, coins and buy random.
    public void Shop()
    {
        Play.Start();
        // Starts with 100 coins, spent below as 40 for avtr13 and 30 per random buy: 100, 60, 30,
        // 0.
        GameSave.SetParam(GameSave.Params.coin, 100);
        Play.Do("click ShopButton", "wait 1");
        Assert.NotNull(Play.Find<shop_screen>());
        // Horizontal distance from pack p's centre point to the shop centre; 0 to one decimal
        // place means pack p is the one in view.
        Func<int, float> off = p => Play.Obj("Pack" + p).GetComponent<shop_pack>().m_center_point.position.x - Play.Obj("ShopCenter").transform.position.x;
        // Two right arrows reach pack 3, and a left-to-right drag goes back to pack 2.
        Play.Do("click ShopRight", "wait 1", "click ShopRight", "wait 1");
        Assert.Equal(0, off(3), 1);
        Play.Do("drag 300 1000 900 1000", "wait 1");
        Assert.Equal(0, off(2), 1);
        Play.Do("click ShopRight", "wait 1");
        // Pack3/avatar_2 needs two videos, so one watched moves it from 0 / 2 to 1 / 2.
        // Pack3/avatar_1 unlocks with a single video, which closes its info panel. A further tap
        // dresses it as avtr9 and marks it, leaving pack 1's mark off.
        Play.Do("click Pack3/avatar_2", "wait 1");
        Assert.True(Active("InfoVideo") && !Active("InfoBuy"));
        Assert.Equal("0 / 2", Text("InfoText2"));
        Play.Do("click InfoVideo", "wait 1");
        Assert.Equal("1 / 2", Text("InfoText2"));
        Play.Do("click InfoClose", "wait 1");
        Play.Do("click Pack3/avatar_1", "wait 1", "click InfoVideo", "wait 1");
        Assert.Null(Play.Find<shop_info>());
        Play.Do("click Pack3/avatar_1", "wait 0.5");
        Assert.Equal("avtr9", Hero.GetAvatarID());
        Assert.Equal("avtr9(Clone)", Hero.m_inst.m_visual.name);
        Assert.True(Active("Pack3/avatar_1/Mark"));
        Assert.False(Active("Pack1/avatar_1/Mark"));
        // Pack4/avatar_1 is bought with coins, 100 down to 60. Pack4/avatar_4 shows its price of
        // 100 but no buy button while the player has 60.
        Play.Do("click ShopRight", "wait 1", "click Pack4/avatar_1", "wait 1");
        Assert.True(Active("InfoBuy") && !Active("InfoVideo"));
        Play.Do("click InfoBuy", "wait 1");
        Assert.Null(Play.Find<shop_info>());
        Assert.True(GameSave.IfBoughtForId("avtr13"));
        Assert.Equal(60, GameSave.GetCoins());
        Play.Do("click Pack4/avatar_4", "wait 1");
        Assert.False(Active("InfoBuy"));
        Assert.Equal("100", Text("InfoText2"));
        Play.Do("click InfoClose", "wait 1");
        // A random buy takes 30 coins at once, runs the pack's selector and grants one of
        // avtr14-16 only after the 3 s draw. Of the two later clicks, the second finds 0 coins, so
        // only two of the three skins end up owned.
        Play.Do("click BuyRandom", "wait 0.5");
        Assert.Equal(30, GameSave.GetCoins());
        Assert.True(Active("Pack4/RandomSelector"));
        Assert.Equal(0, new[] { "avtr14", "avtr15", "avtr16" }.Count(GameSave.IfBoughtForId));
        Play.Do("wait 3");
        Assert.Equal(1, new[] { "avtr14", "avtr15", "avtr16" }.Count(GameSave.IfBoughtForId));
        Play.Do("click BuyRandom", "wait 3", "click BuyRandom", "wait 3");
        Assert.Equal(0, GameSave.GetCoins());
        Assert.Equal(2, new[] { "avtr14", "avtr15", "avtr16" }.Count(GameSave.IfBoughtForId));
        // Octagon mode keeps its own dressed skin, marked in pack 1 at first; dressing avtr9 there
        // loads its octagon visual and moves the mark.
        Play.Do("click ShopClose", "wait 1.5", "click ModeLeft", "wait 1", "click ShopButton", "wait 1");
        Assert.True(Active("Pack1/avatar_1/Mark"));
        Play.Do("click ShopRight", "wait 1", "click ShopRight", "wait 1", "click Pack3/avatar_1", "wait 0.5");
        Assert.Equal("avtr9_oct(Clone)", Hero.m_inst.m_visual.name);
        Assert.True(Active("Pack3/avatar_1/Mark") && !Active("Pack1/avatar_1/Mark"));
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // A skin unlocked by play slides in the new-skin notice and marks the shop button.
    public void NewSkinNotice()
    {
        Play.Start();
        Assert.False(Active("ShopAttention"));
        Play.Do("click PlayButton", "wait 1.5");
        // With the first start, these two pause-and-play cycles make three rounds, after which a
        // skin unlocks. Its notice is gone 2 s later, and the shop button is marked on the menu.
        for (int i = 0; i < 2; i++)
            Play.Do("click PauseButton", "wait 1", "click PlayButton", "wait 1.5");
        Assert.True(Active("NewSkin"));
        Play.Do("wait 2");
        Assert.False(Active("NewSkin"));
        Play.Do("click PauseButton", "wait 1");
        Assert.True(Active("ShopAttention"));
    }

    /// <summary>
    /// Takes the first figure under the hero that is still active and gives it the requested type;
    /// throws if there is none.
    /// </summary>
    static Figure Pick(Figure_Base.FigureType type)
    {
        Figure f = Play.UnderHero().First(g => g.b_active);
        f.ChangeType(type);
        return f;
    }

    [Fact] // Missions count within a round; two bombs finish one: it pays, shows before the result (and on pause), then leaves the list.
    public void Missions()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 2");
        // One bomb in the first round. Pausing shows the missions screen instead of the menu, and
        // in the next round progress on the first mission starts again at 0.
        Play.Tap(Pick(Figure_Base.FigureType.explosive));
        Play.Do("wait 1", "click PauseButton", "wait 1");
        Assert.False(gui_menu.m_inst.b_visible);
        Play.Do("click MissionsClose", "wait 1.5", "click PlayButton", "wait 2");
        Assert.Equal(0, MissionsController.GetProgress(MissionsData.m_missions[0]));
        // Two bombs in one round finish the mission: no coins after the first, 20 after the
        // second, and one completed mission saved.
        Play.Tap(Pick(Figure_Base.FigureType.explosive));
        Play.Do("wait 1");
        Assert.Equal(0, GameSave.GetCoins());
        Play.Tap(Pick(Figure_Base.FigureType.explosive));
        Play.Do("wait 1");
        Assert.Equal(20, GameSave.GetCoins());
        Assert.Equal(1, GameSave.GetParam(GameSave.Params.missions_completed));
        // The fall shows the missions screen before the result screen, with the mission at 2 / 2
        // and marked done; the result screen comes only after closing it.
        Hero.m_inst.transform.position = new Vector3(0, Camera.main.transform.position.y - 300, 0);
        Play.Do("offline", "wait 1.5", "online");
        Assert.NotNull(Play.Find<MissionsScreen>());
        Assert.Null(Play.Find<loose_menu_duel>());
        Assert.Equal("2 / 2", Text("Mission1/Progress"));
        Assert.True(Active("Mission1/Done"));
        Play.Do("click MissionsClose", "wait 1.5");
        Assert.NotNull(Play.Find<loose_menu_duel>());
        Play.Do("click DuelMainMenu", "wait 1.5");
        Assert.Null(Play.Find<MissionsScreen>());
        Play.Do("click MissionsButton", "wait 1");
        Assert.NotNull(Play.Find<MissionsScreen>());
        Assert.Equal("Reach depth 10", Text("Mission3/Text"));
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // The leaderboard button checks the network, signs in, shows the mode's board; records go up; rank shows.
    public void Leaderboard()
    {
        Play.Start();
        // Offline, the button only shows the connection message and never opens the board. Online
        // it opens the current mode's board, which has no scores yet, and the rank text is empty.
        Play.Do("offline", "click LeaderboardButton", "wait 1");
        Assert.Contains("Check your internet connection", Text("Message"));
        Assert.DoesNotContain("ShowLeaderboardUI", Play.Log);
        Play.Do("click MessageClose", "wait 1", "online", "click LeaderboardButton", "wait 1");
        Assert.Contains("GooglePlay: ShowLeaderboardUI YOUR_LEADERBOARD_ID_1: no scores", Play.Log);
        Assert.Equal("", Text("Rank"));
        Play.Do("click PlayButton", "wait 2");
        // A record round reports its score to that board, and back on the menu the rank shows 1;
        // in moves mode the button opens the other board.
        Round(true);
        Assert.Contains("GooglePlay: ReportScore " + Stage.m_score + " YOUR_LEADERBOARD_ID_1", Play.Log);
        Play.Do("click DuelMainMenu", "wait 3");
        Assert.Equal("1", Text("Rank"));
        Play.Do("click ModeRight", "wait 1", "click LeaderboardButton", "wait 1");
        Assert.Contains("GooglePlay: ShowLeaderboardUI YOUR_LEADERBOARD_ID_2", Play.Log);
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // Unpaid the no-ads button stays; paid, ads are off, the button hides and a due interstitial is skipped.
    public void NoAds()
    {
        Play.Start();
        Play.Do("click NoAdsButton", "wait 0.5");
        Assert.Contains("Store: purchase no_ads -> unpaid", Play.Log);
        Assert.True(Active("NoAdsButton"));
        // The flag makes the no-ads purchase come back paid, which disables ads and hides the
        // button.
        UnityPurchasing.b_paid_for_tests = true;
        Play.Do("click NoAdsButton", "wait 0.5");
        Assert.True(GameSave.IfAdsDisabled());
        Assert.False(Active("NoAdsButton"));
        // A video-ad counter of 3 makes an interstitial due after the next round; with ads off
        // none may be logged on returning to the menu.
        PlayerPrefs.SetInt("ad_video_n", 3);
        Play.Do("click PlayButton", "wait 2");
        Lose();
        Play.Do("click DuelMainMenu", "wait 1");
        Assert.True(gui_menu.m_inst.b_visible);
        Assert.DoesNotContain("show INTERSTITIAL", Play.Log);
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // The music button mutes music and sounds, restores them, and the choice survives a restart.
    public void Sound()
    {
        string file = Path.GetTempFileName();
        try
        {
            Play.Start(1, file);
            // Consent first, then music off. The policy button's tap sound logged at volume 0
            // proves that effects are muted too.
            Play.Do("click YesButton", "wait 1", "click MusicOn", "click PolicyButton");
            Assert.Contains("sound: tap (volume 0)", Play.Log);
            Assert.True(Active("MusicOff") && !Active("MusicOn"));
            Engine.Quit();
            // A restart on the same file plays the game music at volume 0 and keeps the off
            // button; turning music back on restores volume 1.
            Play.Start(1, file);
            Assert.Contains("music: music_game (volume 0)", Play.Log);
            Assert.True(Active("MusicOff") && !Active("MusicOn"));
            Play.Do("click MusicOff", "click PolicyButton");
            Assert.Contains("sound: tap (volume 1)", Play.Log);
            Assert.Equal(1, SoundManager.GetMusicVolume());
        }
        finally { File.Delete(file); }
    }

    [Fact] // After five counted restarts only a new record online shows rate-me; No resets the counter (set to 5 again), OK opens the store once.
    public void RateMe()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 2");
        // Ten rounds, each lost and restarted. Rounds 0 to 5 only count restarts (counter 1 to 6),
        // and rounds from 6 on set a record. At 6 rate-me shows and No resets the counter to 0. At
        // 7 it is set to 5, but the offline restart shows no screen and leaves 6. At 8 it shows
        // and OK is chosen; the counter stays 6 from then on.
        for (int i = 0; i < 10; i++)
        {
            if (i == 7)
                PlayerPrefs.SetInt("rate_me_counter", 5);
            Round(i >= 6);
            Assert.Equal(i >= 6, Active("DuelRecord"));
            Play.Do(i == 7 ? "offline" : "online", "click DuelRestart", "wait 1", "online");
            Assert.Equal(i == 6 || i == 8, Play.Find<RateMeScreen>() != null);
            if (i == 6)
                Play.Do("click RateNo", "wait 1");
            else if (i == 8)
                Play.Do("click RateOk", "wait 1");
            Assert.Equal(i < 6 ? i + 1 : i == 6 ? 0 : 6, PlayerPrefs.GetInt("rate_me_counter"));
            Assert.False(Stage.b_pause);
        }
        // Across the whole run, OK opened the store page exactly once.
        Assert.Single(Play.Log.Split('\n'), l => l.StartsWith("OpenURL: market://details?id="));
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // On the menu (not in a round) Space toggles store mode, 1 and 2 switch the language, R wipes the save; each restarts.
    public void MenuKeys()
    {
        Play.Start();
        gui_menu menu = gui_menu.m_inst;
        GameSave.SetParam(GameSave.Params.coin, 50);
        // Keys pressed during a round do nothing: coins, store mode and the menu instance are
        // unchanged after R and Space.
        Play.Do("click PlayButton", "wait 1", "key R", "key Space", "wait 1", "key Escape", "wait 1");
        Assert.True(Constants.FOR_STORE && GameSave.GetCoins() == 50 && menu == gui_menu.m_inst);
        // On the menu Space turns store mode off, replacing the menu and showing a message, then
        // back on. 1 and 2 switch to Russian and English; R wipes the coins and brings the consent
        // screen back.
        Play.Do("key Space", "wait 1");
        Assert.False(Constants.FOR_STORE);
        Assert.NotEqual(menu, gui_menu.m_inst);
        Assert.Contains("store mode disabled", Text("Message"));
        Play.Do("key Space", "wait 1");
        Assert.True(Constants.FOR_STORE);
        Play.Do("key Alpha1", "wait 1");
        Assert.Equal("нажми, чтобы играть", Text("TapToPlay"));
        Play.Do("key Alpha2", "wait 1");
        Assert.Equal("tap to play", Text("TapToPlay"));
        Play.Do("key R", "wait 1");
        Assert.Equal(0, GameSave.GetCoins());
        Assert.NotNull(Play.Find<personal_data_screen>());
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact] // With strict mode off a fall respawns the hero at once instead of losing.
    public void StrictModeOff()
    {
        Play.Start();
        Play.Do("click StrictMode");
        // The saved setting reads 0 after the click, while 1 is the default when it is unset.
        Assert.Equal(0, PlayerPrefs.GetInt("strict_mode", 1));
        Play.Do("click PlayButton", "wait 2");
        Hero.m_inst.transform.position = new Vector3(0, -300, 0);
        Play.Do("wait 0.5");
        Assert.True(Hero.m_inst.transform.position.y > Camera.main.transform.position.y);
        Assert.False(Stage.b_pause);
        Assert.Null(Play.Find<continue_screen>());
        Assert.Null(Play.Find<loose_menu_duel>());
    }

    [Fact] // English texts, and Russian ones when the system language is Russian (its data read under a Russian culture too).
    public void Languages()
    {
        // The environment language and current culture are saved and restored in finally, so a
        // failing assert cannot leave the Russian settings for later tests.
        string lang = Environment.GetEnvironmentVariable("LANG");
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            Play.Start();
            Assert.Equal("tap to play", Text("TapToPlay"));
            Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            Play.Start();
            Assert.Equal("нажми, чтобы играть", Text("TapToPlay"));
            Play.Do("key Escape", "wait 0.5");
            Assert.Equal("Выйти из игры?", Text("ExitText"));
            Assert.Equal(0, Engine.Exceptions);
        }
        finally { Environment.SetEnvironmentVariable("LANG", lang); CultureInfo.CurrentCulture = culture; }
    }

    [Fact] // Coins, bests, depth record, mode, skins, consent, missions and language survive a restart of the program.
    public void Saves()
    {
        string file = Path.GetTempFileName();
        try
        {
            Play.Start(1, file);
            // One round taps a figure and collects a coin, setting a best, a depth and
            // third-mission progress. The shop visit unlocks and dresses avtr9, and then moves
            // mode and Russian are chosen.
            Play.Do("click YesButton", "wait 1", "click PlayButton", "wait 2");
            Play.Tap(Play.UnderHero()[0]);
            Play.Do("wait 2");
            Play.Tap(Pick(Figure_Base.FigureType.coin));
            Play.Do("wait 2");
            Lose();
            Play.Do("click DuelMainMenu", "wait 1", "click ShopButton", "wait 1", "click ShopRight", "click ShopRight", "wait 1",
                "click Pack3/avatar_1", "wait 1", "click InfoVideo", "wait 1", "click Pack3/avatar_1", "click ShopClose", "wait 1.5", "click ModeRight", "wait 1", "key Alpha1", "wait 1");
            // All four values must be positive before the quit, so equality after the restart
            // cannot come from two empty saves.
            int[] saved = { GameSave.GetCoins(), GameSave.GetParam(GameSave.Params.best), GameSave.GetParam(GameSave.Params.depth), MissionsController.GetProgress(MissionsData.m_missions[2]) };
            Assert.True(saved.All(n => n > 0));
            Engine.Quit();
            Play.Start(1, file);
            Assert.Null(Play.Find<personal_data_screen>());
            Assert.Equal(saved, new[] { GameSave.GetCoins(), GameSave.GetParam(GameSave.Params.best), GameSave.GetParam(GameSave.Params.depth), MissionsController.GetProgress(MissionsData.m_missions[2]) });
            Assert.Equal(Stage.GameMode.moves, gui_select_game.m_inst.m_mode);
            Assert.Equal("avtr9", Hero.GetAvatarID());
            Assert.Equal(1f, ShopParams.GetAvatarDta("avtr9").GetPercent());
            Assert.Equal("Рекорд", Text("BestLabel"));
            Assert.Equal(0, Engine.Exceptions);
        }
        finally { File.Delete(file); }
    }

    [Fact] // The policy button opens the policy page.
    public void PolicyLink()
    {
        Play.Start();
        Play.Do("click PolicyButton");
        Assert.Contains("OpenURL: https://privacy.example/privacy-policy", Play.Log);
    }

    [Fact] // loose_menu.CreateLoose and CreateWin open the plain screens for a caller; Escape or the menu button close them.
    public void PlainLoseAndWin()
    {
        Play.Start();
        int called = 0;
        Play.Do("click PlayButton", "wait 2");
        Play.Tap(Play.UnderHero()[0]);
        Play.Do("wait 1");
        // CreateLoose shows the missions screen first. The plain result screen appears only after
        // closing it, with the score and a record mark, offering the video until the restart
        // button replaces it after 5 s.
        loose_menu.CreateLoose(() => called++);
        Play.Do("wait 1");
        Assert.Null(Play.Find<loose_menu>());
        Play.Do("click MissionsClose", "wait 1");
        Assert.NotNull(Play.Obj("LooseMenu(Clone)"));
        Assert.Equal(Stage.m_score.ToString(), Text("LooseScore"));
        Assert.True(Active("LooseRecord") && Active("LooseVideo") && !Active("LooseRestart"));
        Play.Do("wait 5");
        Assert.True(Active("LooseRestart") && !Active("LooseVideo"));
        // Escape closes the screen and calls the callback once. CreateWin's screen shows within 6
        // s, and its main-menu button calls the callback again and brings back the menu.
        Play.Do("key Escape", "wait 1");
        Assert.Equal(1, called);
        Assert.Null(Play.Find<loose_menu>());
        loose_menu.CreateWin(() => called++);
        Play.Do("wait 6");
        Assert.NotNull(Play.Obj("WinMenu(Clone)"));
        Play.Do("click WinMainMenu", "wait 1");
        Assert.Equal(2, called);
        Assert.True(gui_menu.m_inst.b_visible);
        Assert.Equal(0, Engine.Exceptions);
    }
}
