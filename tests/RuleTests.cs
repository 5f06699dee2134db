/*
 * Tests the game's rules, each starting with Play.Start so statics, PlayerPrefs and the random
 * seed are fresh, then calling the game's static APIs and components directly. Results are read
 * back from GameSave params, PlayerPrefs, component text and the console output captured in
 * Play.Log. The figure helpers build a figures element from ten named weights, parse it, and draw
 * types from it through UnityEngine.Random. Because the draws use the shared seed and the log is
 * shared, every test calls Play.Start before anything else.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;
using P = GameSave.Params;
using T = Figure_Base.FigureType;

public class RuleTests
{
    /// <summary>
    /// Zip pairs these names in order with the space-separated values, so "2 0 0 0 1 0 0 0 0 1"
    /// gives simple 2, water 1 and coin 1; with fewer values, the later names are left out.
    /// </summary>
    static readonly string[] s_weights = { "simple", "explosion", "ice", "sand", "water", "hole", "rockets", "rockets2", "teleport", "coin" };

    /// <summary>
    /// move_p is written with the invariant culture so that 0.25 keeps its dot, while height uses
    /// the current culture; the tests pass only whole heights, so no decimal separator appears
    /// there.
    /// </summary>
    static string Figs(float height, float move_p, string w) => "<figures height='" + height + "' move_p='" + move_p.ToString(System.Globalization.CultureInfo.InvariantCulture) + "' "
        + string.Join(" ", s_weights.Zip(w.Split(' '), (n, v) => n + "='" + v + "'")) + "/>";

    /// <summary>
    /// Returns the root element, which is what the Init methods of st_figures and
    /// st_figures_by_replay read.
    /// </summary>
    static XmlElement Xml(string s)
    {
        XmlDocument d = new XmlDocument();
        d.LoadXml(s);
        return d.DocumentElement;
    }

    /// <summary>
    /// The height is fixed at 10; only the weights and move_p matter to GetRandomType here.
    /// </summary>
    static st_figures Figures(float move_p, string w)
    {
        st_figures f = new st_figures();
        f.Init(Xml(Figs(10, move_p, w)));
        return f;
    }

    /// <summary>
    /// Escape makes dots, colons and spaces in s match literally; Regex.Matches counts
    /// non-overlapping hits in the whole log so far.
    /// </summary>
    static int Count(string s) => Regex.Matches(Play.Log, Regex.Escape(s)).Count;

    /// <summary>
    /// Each draw advances UnityEngine.Random, so the counts depend on the seed given to Play.Start.
    /// </summary>
    static T[] Draw(st_figures f, int n) => Enumerable.Range(0, n).Select(_ => f.GetRandomType()).ToArray();

    // Coins never go below zero, records only on strictly higher, the board gets the best, simple is always owned.
    [Fact]
    public void GameSaveRules()
    {
        Play.Start();
        GameSave.SetParam(P.coin, 5);
        // Asking for 7 of 5 coins fails and the balance stays at 5; removing exactly all 5
        // succeeds.
        Assert.False(GameSave.RemoveCoins(7));
        Assert.Equal(5, GameSave.GetCoins());
        Assert.True(GameSave.RemoveCoins(5));
        Assert.Equal(0, GameSave.GetCoins());
        // Adding -3 and then 0 must both leave the balance at 0.
        GameSave.AddCoins(-3);
        GameSave.AddCoins(0);
        Assert.Equal(0, GameSave.GetCoins());

        // The selected mode decides which best is read and written: best for simple, best_octagon
        // for octagon.
        gui_select_game.m_inst.m_mode = Stage.GameMode.simple;
        GameSave.SetParam(P.best, 55);
        Assert.False(GameSave.RecordScore(40));
        // A score below the record still reports the stored best, 55, to the log.
        Assert.Contains("ReportScore 55 ", Play.Log);
        Assert.False(GameSave.RecordScore(55));
        Assert.False(GameSave.RecordScore(0));
        Assert.True(GameSave.RecordScore(56));
        Assert.Equal(56, GameSave.GetParam(P.best));
        gui_select_game.m_inst.m_mode = Stage.GameMode.octagon;
        Assert.True(GameSave.RecordScore(10));
        Assert.Equal(10, GameSave.GetParam(P.best_octagon));
        Assert.Equal(56, GameSave.GetParam(P.best));
        GameSave.SetParam(P.depth, 30);
        Assert.False(GameSave.RecordDepth(30));
        Assert.True(GameSave.RecordDepth(31));

        // Simple counts as owned without a purchase; buying octagon leaves moves unowned.
        Assert.True(GameSave.IfModePurchased(Stage.GameMode.simple));
        Assert.False(GameSave.IfModePurchased(Stage.GameMode.octagon));
        GameSave.BuyMode(Stage.GameMode.octagon);
        Assert.True(GameSave.IfModePurchased(Stage.GameMode.octagon));
        Assert.False(GameSave.IfModePurchased(Stage.GameMode.moves));
    }

    // The weighted pick follows the weights into the right types; moves mode takes a move figure with move_p first.
    [Fact]
    public void FigureTypePick()
    {
        Play.Start(3);
        // In simple mode move_p is 1, yet no move figures appear, so move_p has no effect outside
        // moves mode.
        gui_select_game.m_inst.m_mode = Stage.GameMode.simple;
        T[] d = Draw(Figures(1, "2 0 0 0 1 0 0 0 0 1"), 4000);
        Assert.All(d, t => Assert.Contains(t, new[] { T.simple, T.water, T.coin }));
        // Weights 2:1:1 over 4000 draws give about 2000 simple, 1000 water and 1000 coin.
        Assert.InRange(d.Count(t => t == T.simple), 1850, 2150);
        Assert.InRange(d.Count(t => t == T.water), 900, 1100);
        // The weight named explosion yields the type explosive.
        Assert.Equal(T.explosive, Figures(0, "0 1 0 0 0 0 0 0 0 0").GetRandomType());
        Assert.Equal(T.hole, Figures(0, "0 0 0 0 0 1 0 0 0 0").GetRandomType());

        gui_select_game.m_inst.m_mode = Stage.GameMode.moves;
        // With move_p 0, 200 draws in moves mode give no move figure.
        Assert.DoesNotContain(T.move, Draw(Figures(0, "1 0 0 0 0 0 0 0 0 0"), 200));
        // With move_p 0.25, about 1000 of 4000 draws are move and the rest come from the weights,
        // here all ice.
        d = Draw(Figures(0.25f, "0 0 1 0 0 0 0 0 0 0"), 4000);
        Assert.InRange(d.Count(t => t == T.move), 900, 1100);
        Assert.All(d, t => Assert.Contains(t, new[] { T.move, T.ice }));
    }

    // The figure sets step on at each depth threshold, one set a call, and stay on the last.
    [Fact]
    public void FiguresByDepth()
    {
        Play.Start();
        st_figures_by_replay r = new st_figures_by_replay();
        // Three sets with thresholds 10, 30 and 60, holding only simple, only explosion and only
        // ice.
        r.Init(Xml("<r replays='2'>" + Figs(10, 0, "1 0 0 0 0 0 0 0 0 0") + Figs(30, 0, "0 1 0 0 0 0 0 0 0 0")
            + Figs(60, 0, "0 0 1 0 0 0 0 0 0 0") + "</r>"));
        Transform c = depth_bar.m_inst.m_container;
        // Sets the depth bar's container to depth times six units, so Depth(10) puts it at y 60.
        void Depth(int depth) => c.localPosition = new Vector3(0, depth * 6, 0);
        r.Restart();
        Depth(9);
        r.Update();
        // Depth 9 is below the first threshold of 10, so the first set stays current.
        Assert.Same(r.m_figures[0], r.GetCurrent());
        Depth(10);
        // Reaching the threshold exactly is enough to step on.
        r.Update();
        Assert.Same(r.m_figures[1], r.GetCurrent());
        r.Restart();
        // After Restart the first set is current again; at depth 100 all thresholds are passed,
        // yet each Update steps only one set.
        Depth(100);
        r.Update();
        Assert.Same(r.m_figures[1], r.GetCurrent());
        r.Update();
        Assert.Same(r.m_figures[2], r.GetCurrent());
        r.Update();
        Assert.Same(r.m_figures[2], r.GetCurrent());
        // The last set has only the ice weight, so the type must be ice.
        Assert.Equal(T.ice, r.GetCurrent().GetRandomType());
    }

    // Avatars are counted within their pack, in file order; past the pack or an unknown id gives null.
    [Fact]
    public void ShopPackLookups()
    {
        Play.Start();
        // Indexes count within pack 2: index 0 is avtr5, index 3 is avtr8, and index 4 is past its
        // end.
        Assert.Equal("avtr5", ShopParams.GetAvatarDta(2, 0).id);
        Assert.Equal("avtr8", ShopParams.GetAvatarDta(2, 3).id);
        Assert.Null(ShopParams.GetAvatarDta(2, 4));
        Assert.Null(ShopParams.GetAvatarDta(5, 0));
        Assert.Equal("avtr10_oct", ShopParams.GetAvatarOctDta(3, 1).img);
        Assert.Null(ShopParams.GetAvatarOctDta(4, 4));
        Assert.Equal(2, ShopParams.GetAvatarDta("avtr7").pack_id);
        Assert.Equal("avtr16_oct", ShopParams.GetAvatarOctDta("avtr16").img);
        Assert.Null(ShopParams.GetAvatarDta("avtr99"));
    }

    // Unlock progress reads plays for achievements, the daily counter, views per id, purchase for coin skins.
    [Fact]
    public void AvatarProgress()
    {
        Play.Start();
        GameSave.SetParam(P.plays, 1);
        // One play out of the three needed, compared to four decimal places.
        Assert.Equal(1 / 3f, ShopParams.GetAvatarDta("avtr2").GetPercent(), 4);
        GameSave.SetParam(P.daily, 1);
        Assert.Equal(0.5f, ShopParams.GetAvatarDta("avtr6").GetPercent());
        GameSave.AddRewardedForId("avtr10");
        // A view counted for avtr10 gives it 0.5 but leaves avtr9 at 0, so views are kept per id.
        Assert.Equal(0.5f, ShopParams.GetAvatarDta("avtr10").GetPercent());
        Assert.Equal(0f, ShopParams.GetAvatarDta("avtr9").GetPercent());
        // Holding 1000 coins does not count as progress; only marking the avatar bought gives 1.
        GameSave.SetParam(P.coin, 1000);
        st_avatar a = ShopParams.GetAvatarDta("avtr13");
        Assert.Equal(0f, a.GetPercent());
        GameSave.SetBoughtForId("avtr13");
        Assert.Equal(1f, a.GetPercent());
        Assert.Equal(1f, ShopParams.GetAvatarDta("avtr1").GetPercent());
    }

    // Counts add, score keeps the best and caps at need, a finished mission pays once and retires once seen.
    [Fact]
    public void MissionCounting()
    {
        Play.Start();
        MissionsController mc = MissionsController.m_inst;
        st_mission m1 = MissionsData.m_missions[0], m2 = MissionsData.m_missions[1], m4 = MissionsData.m_missions[3];
        // Baselines are taken first, because the progress checks below compare against them
        // instead of absolute values.
        int coins = GameSave.GetCoins(), done = GameSave.GetParam(P.missions_completed);
        Assert.False(MissionsController.IfSomethingChanged());
        MissionsController.ItemCollected(MissionsData.MissionType.bombs);
        Assert.Equal(1, MissionsController.GetProgress(m1));
        Assert.True(MissionsController.IfSomethingChanged());
        // MarkSeen clears the changed flag that a collected item sets.
        mc.MarkSeen();
        Assert.False(MissionsController.IfSomethingChanged());
        MissionsController.ItemCollected(MissionsData.MissionType.bombs);
        MissionsController.ItemCollected(MissionsData.MissionType.bombs);
        // Three bombs leave progress at 2, so the count stops at the need and the 20 coins are
        // paid once.
        Assert.Equal(2, MissionsController.GetProgress(m1));
        Assert.Equal(coins + 20, GameSave.GetCoins());
        Assert.Equal(done + 1, GameSave.GetParam(P.missions_completed));

        // Score progress keeps the larger value, 60, not the sum of 100.
        MissionsController.ItemCollected(MissionsData.MissionType.score, 60);
        MissionsController.ItemCollected(MissionsData.MissionType.score, 40);
        Assert.Equal(60, MissionsController.GetProgress(m2));
        // A new game clears score progress but keeps the bomb count.
        mc.GameStarted();
        Assert.Equal(0, MissionsController.GetProgress(m2));
        Assert.Equal(2, MissionsController.GetProgress(m1));
        // 150 is capped at 100 and completes m2, paying 10 more, for 30 above the baseline.
        MissionsController.ItemCollected(MissionsData.MissionType.score, 150);
        Assert.Equal(100, MissionsController.GetProgress(m2));
        Assert.Equal(coins + 30, GameSave.GetCoins());
        // A depth of 50 must leave m4 at 0.
        MissionsController.ItemCollected(MissionsData.MissionType.depth, 50);
        Assert.Equal(0, MissionsController.GetProgress(m4));

        // A completed mission stays active until MarkSeen; the next Init replaces m1 and m2,
        // leaving m3, m4 and m5.
        mc.Init();
        Assert.Contains(m1, mc.GetActive());
        mc.MarkSeen();
        mc.Init();
        Assert.Equal(new[] { "m3", "m4", "m5" }, mc.GetActive().Select(m => m.id));
    }

    // Screens close the ones below unless kept (save_prev, vip); kept ones hide and come back; full screens stay.
    [Fact]
    public void ScreenStack()
    {
        Play.Start();
        Assert.Empty(screen_base.m_screens);
        // Runs a frame after creating the MessageBox so the new screen acts on the stack before
        // the test checks it.
        screen_base Open(bool save_prev = false)
        {
            screen_base s = Helper.CreateFromResources("MessageBox").GetComponent<screen_base>();
            s.b_save_prev = save_prev;
            Engine.Run(1);
            return s;
        }
        screen_base a = Open(), b = Open();
        Assert.Equal(new[] { b }, screen_base.m_screens);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see, since the C# reference is still set.
        Assert.True(a == null);
        // With save_prev, b stays on the stack but is hidden.
        screen_base c = Open(true);
        Assert.Equal(new[] { b, c }, screen_base.m_screens);
        Assert.False(b.gameObject.activeSelf);
        c.Close();
        Engine.Run(1);
        Assert.Equal(new[] { b }, screen_base.m_screens);
        // Closing c brings b back and destroys c.
        Assert.True(b.gameObject.activeSelf && c == null);

        b.b_full_screen = true;
        // Because b is full screen, it stays visible under d.
        screen_base d = Open(true);
        Assert.True(b.gameObject.activeSelf);
        // e without save_prev closes d but keeps the full-screen b.
        screen_base e = Open();
        Assert.Equal(new[] { b, e }, screen_base.m_screens);
        Assert.True(d == null);
        // A vip screen is kept and hidden when f opens, as with save_prev.
        e.b_vip = true;
        screen_base f = Open();
        Assert.Equal(new[] { b, e, f }, screen_base.m_screens);
        Assert.False(e.gameObject.activeSelf);
        // Counts exceptions thrown during the frames run so far; the test expects none.
        Assert.Equal(0, Engine.Exceptions);
    }

    // The rate prompt shows from the fifth counted call, online and when allowed; declining resets, rating ends it.
    [Fact]
    public void RateMeCounter()
    {
        Play.Start();
        int calls = 0;
        CallbackExtention.WhateverType cb = () => calls++;
        int Counter() => PlayerPrefs.GetInt("rate_me_counter");
        // From a counter of 4, the three calls below are expected to leave it at 7, run each
        // callback once and show no screen.
        PlayerPrefs.SetInt("rate_me_counter", 4);
        RateMeScreen.Create(cb, false);
        RateMeScreen.Create(cb, true);
        Play.Do("offline");
        RateMeScreen.Create(cb, false);
        Play.Do("online", "wait 1");
        Assert.Equal((7, 3), (Counter(), calls));
        Assert.Null(Play.Find<RateMeScreen>());

        // This call is expected to show the screen without changing the counter or running the
        // callback yet.
        RateMeScreen.Create(cb, false);
        Play.Do("wait 1");
        Assert.NotNull(Play.Find<RateMeScreen>());
        Assert.Equal((7, 3), (Counter(), calls));
        Play.Do("click RateNo", "wait 1");
        // Declining zeroes the counter and runs the callback.
        Assert.Equal((0, 4), (Counter(), calls));
        Assert.Null(Play.Find<RateMeScreen>());

        PlayerPrefs.SetInt("rate_me_counter", 5);
        RateMeScreen.Create(cb, false);
        Play.Do("wait 1", "click RateOk", "wait 1");
        Assert.Contains("OpenURL: market://details?id=", Play.Log);
        RateMeScreen.Create(cb, false);
        Play.Do("wait 1");
        // After rating, the counter stays at 5, and the next call runs its callback with no
        // screen.
        Assert.Equal((5, 6), (Counter(), calls));
        Assert.Null(Play.Find<RateMeScreen>());
    }

    // Every third call shows an interstitial; offline, without consent, with ads off or while one runs it answers false.
    [Fact]
    public void InterstitialCounterAndRefusals()
    {
        Play.Start();
        int yes = 0, no = 0;
        CallbackExtentionBool.WhateverType cb = ok => { if (ok) yes++; else no++; };
        const string show = "Appodeal: show INTERSTITIAL";
        // The first two calls answer true at once without showing an ad.
        appodeal_ad_video.WantToPlay(cb);
        appodeal_ad_video.WantToPlay(cb);
        Assert.Equal((2, 0, 0), (yes, no, Count(show)));
        appodeal_ad_video.WantToPlay(cb);
        Play.Do("wait 1");
        // The third call shows one ad and answers after a frame.
        Assert.Equal((3, 0, 1), (yes, no, Count(show)));
        Assert.Equal(1, PlayerPrefs.GetInt("ad_video_n"));

        // Of two requests made in the same frame, one shows and answers true and the other answers
        // false.
        appodeal_ad_video.WantShow("a", cb);
        appodeal_ad_video.WantShow("b", cb);
        Play.Do("wait 1");
        Assert.Equal((4, 1, 2), (yes, no, Count(show)));

        // The call while offline is expected to answer false and leave ad_video_n at 1.
        PlayerPrefs.SetInt("ad_video_n", 3);
        Play.Do("offline");
        appodeal_ad_video.WantToPlay(cb);
        Play.Do("online");
        Assert.Equal(1, PlayerPrefs.GetInt("ad_video_n"));
        PlayerPrefs.SetInt("personal_data_flag", 0);
        // A consent flag of 0 and disabled ads each make a call answer false, raising the refusals
        // to 4 with no new show.
        appodeal_ad_video.WantToPlay(cb, true);
        PlayerPrefs.SetInt("personal_data_flag", 1);
        GameSave.DisableAds();
        appodeal_ad_video.WantToPlay(cb, true);
        Play.Do("wait 1");
        Assert.Equal((4, 4, 2), (yes, no, Count(show)));
        Assert.Null(Play.Find<loading_screen>());
    }

    // The opponent's target is 15..499 and ends the duel once reached; the player wins only strictly above it.
    [Fact]
    public void DuelTargetAndResult()
    {
        Play.Start();
        DuelController dc = DuelController.m_inst;
        // 20000 restarts give enough draws to reach both ends of the target range.
        int[] targets = Enumerable.Range(0, 20000).Select(_ => { dc.Restart(); return dc.GetTargetScore(); }).ToArray();
        Assert.Equal((15, 499), (targets.Min(), targets.Max()));

        int target = dc.GetTargetScore();
        // Each call sets the score, opens a fresh loss menu, reads its texts, then destroys it and
        // runs a frame so the next call builds a new one.
        string Result(int score)
        {
            Stage.m_score = score;
            loose_menu_duel s = Helper.CreateFromResources("LooseMenuDuel").GetComponent<loose_menu_duel>();
            Engine.Run(1);
            Assert.Equal(target.ToString(), s.m_opponent_score.text);
            string text = s.m_duel_result.text;
            Object.Destroy(s.gameObject);
            Engine.Frame();
            return text;
        }
        // A score equal to the target loses; one more wins.
        Assert.Equal(Language.GetString("sDuelLoose"), Result(target));
        Assert.Equal(Language.GetString("sDuelWin"), Result(target + 1));

        Play.Do("click PlayButton", "wait 0.5");
        Assert.Equal(DuelController.DuelState.normal, dc.m_state);
        // Adding the target score in play ends the duel after a frame.
        DuelStage.m_inst.AddScore(dc.GetTargetScore());
        Engine.Frame();
        Assert.Equal(DuelController.DuelState.ended, dc.m_state);
    }

    // The daily counter rises once per day number; the time to the next reward is 0 until then, then
    // the time to midnight.
    [Fact]
    public void DailyOncePerDay()
    {
        Play.Start();
        int daily = GameSave.GetParam(P.daily);
        // Before any increase today, the wait is 0.
        Assert.Equal(0, DailyMissions.GetTimeToNextReward());
        DailyMissions.TryIncrease();
        // The second call on the same day is ignored.
        DailyMissions.TryIncrease();
        Assert.Equal(daily + 1, GameSave.GetParam(P.daily));
        // Seconds to the next midnight, checked with two seconds of slack for the time between the
        // calls.
        long midnight = (long)(System.DateTime.Today.AddDays(1) - System.DateTime.Now).TotalSeconds;
        Assert.InRange(DailyMissions.GetTimeToNextReward(), midnight - 2, midnight + 2);
        // Day % 28 + 1 is always from 1 to 28 and never equal to today's day, for example 28 gives
        // 1 and 31 gives 4, so the stored day counts as a past one.
        PlayerPrefs.SetInt("daily_day", System.DateTime.Now.Day % 28 + 1);
        DailyMissions.TryIncrease();
        Assert.Equal(daily + 2, GameSave.GetParam(P.daily));
    }
}
