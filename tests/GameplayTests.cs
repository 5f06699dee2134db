/*
 * Drives whole play sessions through the Play harness. Each test starts the program, runs scripted
 * clicks, drags, waits and network switches through Play.Do, forces figure types with ChangeType
 * and taps them. It then checks game state, saved parameters, UI texts and the Play.Log service
 * trace. The static helpers find UI objects and figures by name or position; Dig and Fall are the
 * two ways a test moves the hero down or kills it. Several tests end by requiring
 * UnityEngine.Engine.Exceptions to be zero, so any exception during the run fails them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = Figure_Base.FigureType;

public class GameplayTests
{
    /// <summary>
    /// Throws when the object is missing or has no Text component, so the test fails at that call
    /// instead of comparing against null.
    /// </summary>
    static string Text(string name) => Play.Obj(name).GetComponent<Text>().text;
    /// <summary>
    /// Hidden panels are judged by position: an object counts as shown only if it exists and its
    /// local y is above -1000, so a panel parked far below the screen is hidden while still
    /// present.
    /// </summary>
    static bool Shown(string name) => Play.Obj(name) is GameObject g && g.transform.localPosition.y > -1000;
    /// <summary>
    /// Nearest figure to the point by squared distance, used to pick figures at fixed spots of the
    /// first pile; throws if no figure exists.
    /// </summary>
    static Figure At(float x, float y) => Object.FindObjectsOfType<Figure>().OrderBy(f => (f.transform.position - new Vector3(x, y, 0)).sqrMagnitude).First();
    /// <summary>
    /// All other figures whose centres lie closer than r to c. Tests call it before changing c's
    /// type, so the set is the neighbours at that moment.
    /// </summary>
    static Figure[] Near(Figure c, float r) => Object.FindObjectsOfType<Figure>().Where(f => f != c && (f.transform.position - c.transform.position).magnitude < r).ToArray();
    /// <summary>
    /// Puts the hero five units below the stage's hero kill point, which the game treats as a fall.
    /// </summary>
    static void Fall() => Hero.m_inst.transform.position = Stage.m_inst.m_kill_point_hero.position + Vector3.down * 5;
    /// <summary>
    /// Each step turns the first figure under the hero into a plain one before tapping it, so a
    /// special type sitting there cannot change the outcome.
    /// </summary>
    static void Dig(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Figure f = Play.UnderHero()[0];
            f.ChangeType(Type.simple);
            Play.Tap(f);
        }
    }

    // The consent screen on a first run (No explains and keeps it, Yes starts the services); a later run skips it.
    [Fact]
    public void StartAndConsent()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "t1_consent_prefs.txt");
        // Removing the prefs file makes this start a first run, so the consent screen appears.
        File.Delete(prefs);
        Play.Start(prefs: prefs, consent: false);
        Play.Do("click NoButton", "wait 1");
        Assert.Contains(Language.GetString("sPersonalMessage"), Text("Message"));
        Play.Do("click MessageClose", "wait 1");
        Assert.NotNull(Play.Obj("PersonalDataScreen(Clone)"));
        // Until consent is given, neither the social nor the ad service may appear in the log.
        Assert.DoesNotContain("FB: Init", Play.Log);
        Assert.DoesNotContain("Appodeal: initialize", Play.Log);
        Play.Do("click YesButton", "wait 1");
        Assert.Null(Play.Obj("PersonalDataScreen(Clone)"));
        // Accepting starts every service, signs in and loads the two leaderboards named here.
        foreach (string s in new[] { "Appodeal: initialize", "FB: Init", "GooglePlay: signed in", "LoadScores YOUR_LEADERBOARD_ID_0", "LoadScores YOUR_LEADERBOARD_ID_2" })
            Assert.Contains(s, Play.Log);
        // The launch event is not logged at once: it is absent right after consent and present
        // after a further 1.1 s.
        Assert.DoesNotContain("launched", Play.Log);
        Play.Do("wait 1.1");
        Assert.Contains("AppMetrica: application {\"eventAction\":\"launched\"}", Play.Log);
        UnityEngine.Engine.Quit();
        // A second start on the same prefs file reads the saved consent, so the screen is skipped
        // and the services start straight away; the file is deleted only after Start has read it.
        Play.Start(prefs: prefs, consent: false);
        File.Delete(prefs);
        Assert.Null(Play.Obj("PersonalDataScreen(Clone)"));
        Assert.Contains("FB: Init", Play.Log);
        Assert.Contains("Appodeal: initialize", Play.Log);
        Assert.Equal(0, UnityEngine.Engine.Exceptions);
    }

    // Arrows and drags pick the mode, which is saved; locked modes show their price; buying takes coins or shows the counter; Play after a drag plays.
    [Fact]
    public void ChooseMode()
    {
        Play.Start();
        // From the default mode the left arrow selects octagon, which is still locked, so its
        // price shows and there is no tap-to-play prompt.
        Play.Do("click ModeLeft", "wait 1");
        Assert.Equal("octagon", PlayerPrefs.GetString("selected_mode"));
        Assert.Equal("100", Text("OctagonPrice"));
        Assert.Null(Play.Obj("TapToPlay"));
        // A right-to-left drag steps the same way as the right arrow: first octagon to simple,
        // then simple to moves.
        Play.Do("drag 800 1000 300 1000", "wait 1");
        Assert.Equal("simple", PlayerPrefs.GetString("selected_mode"));
        Assert.NotNull(Play.Obj("TapToPlay"));
        Play.Do("drag 800 1000 300 1000", "wait 1");
        Assert.Equal(Stage.GameMode.moves, gui_select_game.m_inst.m_mode);
        // Buying moves with 70 coins leaves 20, so its price is 50; success unlocks the mode
        // without showing the coins panel.
        GameSave.SetParam(GameSave.Params.coin, 70);
        Play.Do("click BuyMoves", "wait 1");
        Assert.Equal(20, GameSave.GetCoins());
        Assert.True(GameSave.IfModePurchased(Stage.GameMode.moves));
        Assert.Null(Play.Obj("MovesLocked"));
        Assert.NotNull(Play.Obj("TapToPlay"));
        Assert.False(Shown("CoinsPanel"));
        // Two left-to-right drags go back from moves to octagon. At 100 it cannot be bought with
        // 20 coins, so the coins stay at 20 and the coins panel is shown instead.
        Play.Do("drag 300 1000 800 1000", "drag 300 1000 800 1000", "wait 1", "click BuyOctagon", "wait 0.5");
        Assert.Equal(20, GameSave.GetCoins());
        Assert.NotNull(Play.Obj("OctagonLocked"));
        Assert.True(Shown("CoinsPanel"));
        // One more right-to-left drag returns to simple, which needs no purchase, and Play closes
        // the menu.
        Play.Do("drag 800 1000 300 1000", "wait 1", "click PlayButton", "wait 1");
        Assert.Null(Play.Obj("Menu"));
    }

    // Play opens the HUD and the scripted first pile; taps score times the depth multiplier; camera, depth bar and blocks follow the hero down.
    [Fact]
    public void PlayRound()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 2");
        Assert.Null(Play.Obj("Menu"));
        Assert.True(Shown("Score") && Shown("PauseButton"));
        Transform trash = Stage.m_inst.m_trash_container.transform;
        // The first pile is three blocks in the trash container, and the first block holds the
        // first eight scripted figure types in order.
        Assert.Equal(new[] { "block_1(Clone)", "block_2(Clone)", "block_3(Clone)" }, Enumerable.Range(0, 3).Select(i => trash.GetChild(i).name));
        Assert.Equal(GamePartsData.m_first_play_figures.Take(8), trash.GetChild(0).GetComponentsInChildren<Figure>().Select(f => f.m_type.ToString()));
        // Counts block objects anywhere under the container, so the later check can show that new
        // blocks spawned as the hero dug.
        int Blocks() => trash.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("block_"));
        int blocks = Blocks();
        Color first = Stage.m_inst.m_stage_color;
        // Digs one figure every 1.5 s until depth 100, capped at 40 tries so a stuck hero cannot
        // loop forever.
        for (int i = 0; i < 40 && Stage.m_inst.m_depth < 100; i++)
        {
            Dig(1);
            Play.Do("wait 1.5");
        }
        // The camera trails the hero: its y must be 13 to 25 units below the hero's.
        Assert.InRange(Camera.main.transform.position.y - Hero.m_inst.transform.position.y, -25, -13);
        Figure f = Play.UnderHero()[0];
        // A sand figure tapped at this depth must add 10: 5 points times a depth multiplier of 2.
        f.ChangeType(Type.sand);
        int before = Stage.m_score;
        Play.Tap(f);
        Assert.Equal(before + 5 * 2, Stage.m_score);
        Assert.Equal(Stage.m_score.ToString(), Text("Score"));
        // By now the depth bar must show a part labelled 400, more than three blocks must have
        // spawned and the stage colour must differ from the first one.
        Assert.Contains(depth_bar.m_inst.m_parts, p => p.GetComponentInChildren<Text>().text == "400");
        Assert.True(Blocks() > blocks + 3);
        Assert.NotEqual(first, Stage.m_inst.m_stage_color);
        Assert.Equal(0, UnityEngine.Engine.Exceptions);
    }

    // Explosive pushes and shakes; ice freezes its neighbours, a frozen bomb does not blow, and frozen ones thaw away.
    [Fact]
    public void BombAndIce()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 2");
        // Before the figure becomes a bomb, its row neighbours are recorded: within 12 units and
        // less than 1 unit apart in height.
        Figure bomb = At(5, -69);
        Figure[] pushed = Near(bomb, 12).Where(f => Mathf.Abs(f.transform.position.y - bomb.transform.position.y) < 1).ToArray();
        bomb.ChangeType(Type.explosive);
        Play.Tap(bomb);
        // A nonzero camera x is the shake. Each pushed neighbour must move away from the bomb, so
        // its x velocity has the sign of its x offset: a neighbour on the right needs positive
        // velocity. The saved bomb counter reads 1.
        Assert.NotEqual(0f, Camera.main.transform.position.x);
        Assert.Equal(2, pushed.Length);
        Assert.All(pushed, f => Assert.True(f.rb.velocity.x * (f.transform.position.x - bomb.transform.position.x) > 0));
        Assert.Equal(1, GameSave.GetParam(GameSave.Params.bombs));
        Play.Do("wait 1");
        Figure ice = At(-5, -30);
        Figure[] frozen = Near(ice, 12);
        // Every figure within 12 units of the ice must be frozen: a running freeze timer and a
        // kinematic body.
        ice.ChangeType(Type.ice);
        Play.Tap(ice);
        Assert.All(frozen, f => Assert.True(f.m_freeze_timer > 0 && f.rb.bodyType == RigidbodyType2D.Kinematic));
        // A frozen figure turned into a bomb and tapped does not explode, so the bomb counter
        // stays at 1.
        frozen[0].ChangeType(Type.explosive);
        Play.Tap(frozen[0]);
        Assert.Equal(1, GameSave.GetParam(GameSave.Params.bombs));
        // A destroyed UnityEngine.Object converts to false: at least one frozen figure must still
        // exist 2.5 s after the freeze, and none 1 s later.
        Play.Do("wait 2.5");
        Assert.Contains(frozen, f => f);
        Play.Do("wait 1");
        Assert.DoesNotContain(frozen, f => f);
        Assert.Equal(0, UnityEngine.Engine.Exceptions);
    }

    // A hole swallows its neighbours; a coin flies in and adds a coin; a rocket destroys the opponent's top figure; five quick removals show a combo.
    [Fact]
    public void HoleCoinRocketCombo()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 2");
        // Neighbours within 15 units are recorded before the hole is tapped. The tap sets the
        // saved annihilation counter to 8, and within 1 s none of those neighbours is left.
        Figure hole = At(-5, -69);
        Figure[] near = Near(hole, 15);
        hole.ChangeType(Type.hole);
        Play.Tap(hole);
        Assert.Equal(8, GameSave.GetParam(GameSave.Params.annihilation));
        Play.Do("wait 1");
        Assert.DoesNotContain(near, f => f);
        // A coin tap credits nothing at once; the coin counts only after its flight, checked 1.2 s
        // later.
        Figure coin = At(15, -89);
        coin.ChangeType(Type.coin);
        Play.Tap(coin);
        Assert.Equal(0, GameSave.GetCoins());
        Play.Do("wait 1.2");
        Assert.Equal(1, GameSave.GetCoins());
        Figure rocket = At(-15, -99);
        rocket.ChangeType(Type.rocket);
        // The duel state is set to pause in code before the rocket fires. Exactly one opponent
        // figure must be targeted, at the opponent's top height to one decimal place.
        DuelController.m_inst.m_state = DuelController.DuelState.pause;
        Play.Tap(rocket);
        DuelFigure target = Object.FindObjectsOfType<DuelFigure>().Single(f => f.IfTargeted());
        Assert.Equal(DuelFigure.m_top_y, target.transform.position.y, 1);
        // 3.5 s later the targeted figure has been destroyed, which its bool conversion reports as
        // false.
        Play.Do("wait 3.5");
        Assert.False(target);
        // The five highest figures are made plain; four taps show no message, and the fifth shows
        // one of the five combo texts.
        Figure[] five = Object.FindObjectsOfType<Figure>().OrderByDescending(f => f.transform.position.y).Take(5).ToArray();
        foreach (Figure f in five)
            f.ChangeType(Type.simple);
        foreach (Figure f in five.Take(4))
            Play.Tap(f);
        Assert.Null(Play.Obj("MessageContainer"));
        Play.Tap(five[4]);
        Assert.Contains(Play.Obj("MessageContainer").GetComponentInChildren<Text>().text, Enumerable.Range(1, 5).Select(i => Language.GetString("sCombo" + i)));
    }

    // In moves mode a removal costs a move, move and frozen figures cost none, and at zero the round is lost.
    [Fact]
    public void MovesMode()
    {
        Play.Start();
        // Buying the mode in code skips the purchase screen; the right arrow then selects moves,
        // which starts with 30.
        GameSave.BuyMode(Stage.GameMode.moves);
        Play.Do("click ModeRight", "wait 1", "click PlayButton", "wait 2");
        Assert.Equal("30", Text("MovesText"));
        Dig(1);
        Assert.Equal(29, Stage.m_inst.GetMoves());
        // A move figure costs no move when tapped, and its extra move lands later: the count reads
        // 29, still 29, then the text shows 30 after 1.2 s.
        Figure move = At(15, -89);
        move.ChangeType(Type.move);
        Play.Tap(move);
        Assert.Equal(29, Stage.m_inst.GetMoves());
        Play.Do("wait 1.2");
        Assert.Equal("30", Text("MovesText"));
        // The ice freezes a neighbour first, so tapping that frozen figure can be checked to leave
        // the count unchanged.
        Figure ice = At(-5, -50);
        Figure frozen = Near(ice, 12).First();
        ice.ChangeType(Type.ice);
        Play.Tap(ice);
        int moves = Stage.m_inst.GetMoves();
        Play.Tap(frozen);
        Assert.Equal(moves, Stage.m_inst.GetMoves());
        // Passing 1 minus the current count as the change leaves one move, e.g. 29 with -28. The
        // next dig spends it and pauses the round, and the continue screen follows within 1 s.
        Stage.m_inst.ChangeMoves(1 - Stage.m_inst.GetMoves());
        Assert.False(Stage.b_pause);
        Dig(1);
        Assert.True(Stage.b_pause);
        Play.Do("wait 1");
        Assert.NotNull(Play.Obj("ContinueScreen(Clone)"));
    }

    // The opponent removes a figure every 0.8-1.3 s and scores; at its target its tower collapses; passing the target shows "duel win".
    [Fact]
    public void Duel()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 0.5");
        // Steps single frames and watches the opponent's score. The first change only sets last;
        // each later one must come 48 to 79 frames after the previous, and the 300 frames must
        // hold 4 to 6 changes.
        int score = DuelStage.m_inst.GetScore(), last = -1, removals = 0;
        for (int i = 0; i < 300; i++)
        {
            UnityEngine.Engine.Frame();
            if (DuelStage.m_inst.GetScore() == score)
                continue;
            if (last >= 0)
                Assert.InRange(i - last, 48, 79);
            last = i;
            removals++;
            score = DuelStage.m_inst.GetScore();
        }
        Assert.InRange(removals, 4, 6);
        Assert.Equal(score.ToString(), Text("OpponentScore"));
        // Writes the private target score by reflection, one above the opponent's current score.
        // The opponent reaches it within the next 1.5 s, so the duel ends: the table goes and the
        // ended panel shows.
        typeof(DuelController).GetField("m_target_score", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DuelController.m_inst, score + 1);
        Play.Do("wait 1.5");
        Assert.Equal(DuelController.DuelState.ended, DuelController.m_inst.m_state);
        Assert.NotNull(Play.Obj("DuelEnded"));
        Assert.Null(Play.Obj("DuelTable"));
        Assert.Null(Play.Obj("MessageContainer"));
        // Digs until the player's score passes that target, at most 20 times, then expects the win
        // message.
        for (int i = 0; i < 20 && Stage.m_score <= score + 1; i++)
        {
            Dig(1);
            Play.Do("wait 0.5");
        }
        Play.Do("wait 0.5");
        Assert.Equal(Language.GetString("sDuelWin"), Play.Obj("MessageContainer").GetComponentInChildren<Text>().text);
    }

    // A fall offers one continue online; the video respawns; then the result screen, restart into a new round, and main menu.
    [Fact]
    public void Losing()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 2");
        // Two digs first, so the round has a score and a depth before the fall.
        Dig(2);
        Play.Do("wait 1");
        Fall();
        Play.Do("wait 1");
        // The fall pauses the round, moves the camera above y 150 and offers a continue. Watching
        // the video unpauses and puts the hero back above the camera.
        Assert.True(Stage.b_pause);
        Assert.True(Camera.main.transform.position.y > 150);
        Assert.NotNull(Play.Obj("ContinueScreen(Clone)"));
        Play.Do("click ContinueVideo", "wait 1");
        Assert.False(Stage.b_pause);
        Assert.True(Hero.m_inst.transform.position.y > Camera.main.transform.position.y);
        // A second fall offers no continue. After the missions screen, the result screen shows the
        // score, a record mark, the opponent's target and the loss text, and the daily and depth
        // params are saved.
        Fall();
        Play.Do("wait 1", "click MissionsClose", "wait 1");
        Assert.Null(Play.Obj("ContinueScreen(Clone)"));
        Assert.Equal(Stage.m_score.ToString(), Text("DuelScore"));
        Assert.NotNull(Play.Obj("DuelRecord"));
        Assert.Equal(DuelController.m_inst.GetTargetScore().ToString(), Text("DuelOpponentScore"));
        Assert.Equal(Language.GetString("sDuelLoose"), Text("DuelResult"));
        Assert.Equal(1, GameSave.GetParam(GameSave.Params.daily));
        Assert.Equal(depth_bar.m_inst.GetDepth(), GameSave.GetParam(GameSave.Params.depth));
        Assert.True(GameSave.GetParam(GameSave.Params.depth) > 0);
        // Restarting from the result screen raises the rate-me counter to 1, the video-ad counter
        // to 2 and the plays count to 2. It starts a fresh, unpaused round at score 0.
        Play.Do("click DuelRestart", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("rate_me_counter"));
        Assert.Equal(2, PlayerPrefs.GetInt("ad_video_n"));
        Assert.Equal(2, GameSave.GetParam(GameSave.Params.plays));
        Assert.False(Stage.b_pause);
        Assert.Equal(0, Stage.m_score);
        // Offline, a fall goes straight to the result screen with no continue, and the score of 0
        // sets no record.
        Play.Do("offline");
        Fall();
        Play.Do("wait 1", "click MissionsClose", "wait 1");
        Assert.Null(Play.Obj("ContinueScreen(Clone)"));
        Assert.Null(Play.Obj("DuelRecord"));
        Play.Do("click DuelMainMenu", "wait 1");
        Assert.NotNull(Play.Obj("Menu"));
        Assert.Null(Play.Obj("Stage"));
        // The SDK may report the close of a fully watched video before its end: still a reward.
        bool? watched = null;
        // WantShow's callback receives the outcome; the close event is raised by hand with true,
        // with no end event before it.
        Play.Do("online");
        appodeal_rewarded_video.WantShow(ok => watched = ok);
        Play.Find<appodeal_rewarded_video>().onRewardedVideoClosed(true);
        Play.Do("wait 1");
        Assert.True(watched);
        Assert.Equal(0, UnityEngine.Engine.Exceptions);
    }
}
