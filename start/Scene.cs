// The main scene and the prefabs of the game, built in code as the inspector would hold them: the game's
// real components with their fields set. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene
{
    public const string MAIN = "main";
    /// <summary>
    /// Layers are used both on objects and as bits of physics masks; for example 1 &lt;&lt;
    /// LAYER_FIGURE is 512.
    /// </summary>
    public const int LAYER_HERO = 8, LAYER_FIGURE = 9, LAYER_PART = 10, LAYER_LOOSE_PART = 13;
    /// <summary>
    /// Side of one figure cell: blocks space figures this far apart and give each a square collider
    /// 0.2 smaller, 9.8 across.
    /// </summary>
    public const float FIGURE = 10f;

    /// <summary>
    /// Every prefab and loaded asset by resource path; Load answers from it first, so a path is
    /// built at most once.
    /// </summary>
    static Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
    /// <summary>
    /// Filled by BuildPrefabs and read by Build, so BuildPrefabs has to run first, as Install does.
    /// </summary>
    static GameObject s_hero, s_hero_oct, s_figure_coin, s_figure_move, s_sand, s_water, s_ice, s_rocket, s_teleport, s_score_popup;
    static GameObject[] s_blocks;

    // Settings of the project: physics, the scene builder and the resources it loads.
    public static void Install(string prefsPath)
    {
        Engine.Reset(prefsPath);
        // Gravity of -100 replaces Unity's default of -9.81 for the whole process.
        Physics2D.gravity = new Vector2(0, -100);
        // parts are debris: they fall past the pile and the hero, and the loose ones past each other
        foreach (int layer in new[] { LAYER_FIGURE, LAYER_HERO, LAYER_PART, LAYER_LOOSE_PART })
        {
            Physics2D.IgnoreLayerCollision(LAYER_PART, layer);
            Physics2D.IgnoreLayerCollision(LAYER_LOOSE_PART, layer);
        }
        // The loop also made parts ignore each other; this call turns that pair back on, so parts
        // stack on each other while loose parts still pass through every layer in the list. The
        // table keeps the default layer, which is not in the list, so both kinds still land on it.
        Physics2D.IgnoreLayerCollision(LAYER_PART, LAYER_PART, false);
        // Clearing first lets Install run again without keeping prefabs from an earlier run.
        s_prefabs.Clear();
        BuildPrefabs();
        // Build and Load are only registered here, not called; Build relies on the prefabs made
        // just above.
        Engine.SceneBuilder = Build;
        Engine.ResourceLoader = Load;
    }

    static Object Load(string path)
    {
        if (s_prefabs.TryGetValue(path, out Object o))
            return o;
        // The name is what follows the first slash: "Sounds/tap" gives "tap", and a path without a
        // slash gives the whole path, since IndexOf returns -1.
        string name = path.Substring(path.IndexOf('/') + 1);
        // Only hero visuals, hero textures, sounds and music are made on demand; any other unknown
        // path yields null, which is not cached, so a later request tries again.
        if (path.StartsWith("Hero_Visual/"))
        {
            GameObject visual = Engine.NewPrefab(name);
            visual.AddComponent<SpriteRenderer>();
            o = visual;
        }
        else if (path.StartsWith("Hero/"))
            o = new Texture2D(64, 64) { name = name };
        else if (path.StartsWith("Sounds/") || path.StartsWith("Music/"))
            o = new AudioClip { name = name };
        if (o)
            s_prefabs[path] = o;
        return o;
    }

    /// <summary>
    /// Data files are read from a Data folder beside the program; a missing file throws while the
    /// scene is built.
    /// </summary>
    static TextAsset Data(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));

    //------------------------------------------------------------------------ helpers
    static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // Parenting with worldPositionStays false, then setting localPosition, places the object
        // at (x, y, 0) relative to its parent, or in the world when there is none.
        if (parent)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Prefab(string name)
    {
        // Registering under its own name makes it a resource path: loading "MissionsScreen"
        // returns the object built here under that name.
        GameObject go = Engine.NewPrefab(name);
        s_prefabs[name] = go;
        return go;
    }

    static Text Label(GameObject parent, string name, float x, float y, string lang = null)
    {
        GameObject go = Go(name, parent, x, y);
        // Only labels given a language id get a LanguageString; the others are plain Text.
        if (lang != null)
            go.AddComponent<LanguageString>().m_id = lang;
        return go.AddComponent<Text>();
    }

    // A button with an image and a label; target and method wire a persistent listener, as the inspector does.
    static Button Btn(GameObject parent, string name, float x, float y, string lang = null, Object target = null, string method = null)
    {
        GameObject go = Go(name, parent, x, y);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        // A language id adds a child label named after the button, such as "ShopButtonLabel" for
        // "ShopButton".
        if (lang != null)
            Label(go, name + "Label", 0, 0, lang);
        // Without a target the button gets no persistent listener here.
        if (target)
            b.onClick.AddPersistentListener(target, method);
        return b;
    }

    static Image Img(GameObject parent, string name, float x = 0, float y = 0) => Go(name, parent, x, y).AddComponent<Image>();

    static GameObject Sprite(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = Go(name, parent, x, y);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static ParticleSystem Particles(GameObject parent, string name) => Go(name, parent).AddComponent<ParticleSystem>();

    // Makes go slide out to a point far below its place, for show_hide.
    static show_hide Slide(GameObject go)
    {
        // The marker is made as a sibling 3000 units below, so go must already have a parent; a
        // widget at (0, -40) gets its marker at (0, -3040).
        GameObject to = Go(go.name + "Out", go.transform.parent.gameObject, go.transform.localPosition.x, go.transform.localPosition.y - 3000);
        show_hide sh = go.AddComponent<show_hide>();
        sh.m_hide_to = to.transform;
        return sh;
    }

    /// <summary>
    /// Corners in order around the square; Square(4) is an 8 by 8 box centred on the object.
    /// </summary>
    static Vector2[] Square(float half) => new[] { new Vector2(-half, -half), new Vector2(-half, half), new Vector2(half, half), new Vector2(half, -half) };

    static Vector2[] Octagon(float r)
    {
        Vector2[] p = new Vector2[8];
        // Corners at 22.5 + 45·i degrees put flat sides on the axes; with r 4.5 the flat-to-flat
        // width is 2 · 4.5 · cos 22.5°, about 8.31.
        for (int i = 0; i < 8; i++)
            p[i] = new Vector2(Mathf.Cos((22.5f + 45 * i) * Mathf.Deg2Rad), Mathf.Sin((22.5f + 45 * i) * Mathf.Deg2Rad)) * r;
        return p;
    }

    static GameObject Body(GameObject go, int layer, Vector2[] points)
    {
        go.layer = layer;
        go.AddComponent<PolygonCollider2D>().points = points;
        // The body keeps the default dynamic type, so gravity acts on it.
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    // A screen prefab: a canvas root with its script and a Body child.
    static T Screen<T>(string name, out GameObject body) where T : Component
    {
        // Screen prefabs are registered by name like every prefab; callers place their widgets
        // under the returned Body.
        GameObject root = Prefab(name);
        root.AddComponent<Canvas>();
        T t = root.AddComponent<T>();
        body = Go("Body", root);
        return t;
    }

    //------------------------------------------------------------------------ prefabs
    static void BuildPrefabs()
    {
        // figures and blocks
        s_blocks = new[] { Block("block_1", 4, 2), Block("block_2", 4, 1), Block("block_3", 2, 2), Block("block_4", 3, 2) };
        s_figure_coin = Sprite(Prefab("figure_coin"), "coin");
        s_figure_move = Sprite(Prefab("figure_move"), "move");
        foreach (GameObject g in new[] { s_figure_coin, s_figure_move })
            Particles(g, "Trail");
        // Sand, ice and water parts are the same 1 by 1 body on the part layer; only water also
        // gets a PartEmitter.
        s_sand = Part("sand_part");
        s_ice = Part("ice_part");
        s_water = Part("water_part");
        PartEmitter emitter = s_water.AddComponent<PartEmitter>();
        emitter.m_part_prefab = Sprite(Prefab("drop"), "drop");
        emitter.m_delay = new Vector2(0.05f, 0.15f);
        s_rocket = Prefab("rocket");
        Rocket rocket = s_rocket.AddComponent<Rocket>();
        // The rocket's particles are its own child, handed to the Rocket component as a
        // GameObject.
        rocket.m_particles = Particles(s_rocket, "RocketParticles").gameObject;
        rocket.m_accelerate_time = 0.3f;
        rocket.m_accelerate_force = 0.5f;
        rocket.m_force = 0.02f;
        rocket.m_rotation_speed = 5;
        s_teleport = Prefab("teleport_effect");
        Particles(s_teleport, "TeleportParticles");
        // Both hero shapes sit on the hero layer: an 8 by 8 square and an octagon of radius 4.5.
        s_hero = Hero("hero", Square(4));
        s_hero_oct = Hero("hero_oct", Octagon(4.5f));
        s_score_popup = Prefab("score_popup");
        s_score_popup.AddComponent<Text>();

        // screens loaded by name
        ExitScreen exit = Screen<ExitScreen>("ExitScreen", out GameObject body);
        Label(body, "ExitText", 0, 0, "sExitQuestion");

        MessageBox box = Screen<MessageBox>("MessageBox", out body);
        Label(body, "Message", 0, 0);
        // The persistent listener calls Close on the box by method name when the button is
        // clicked.
        Btn(body, "MessageClose", 0, -200, "sOk", box, "Close");

        RateMeScreen rate = Screen<RateMeScreen>("RateMeScreen", out body);
        Label(body, "RateText", 0, 100, "sRateMe");
        // The rate buttons get no listener here; they are handed to RateMeScreen as fields.
        rate.m_btn_ok = Btn(body, "RateOk", -100, -200, "sOk");
        rate.m_btn_no = Btn(body, "RateNo", 100, -200, "sNo");

        continue_screen cont = Screen<continue_screen>("ContinueScreen", out body);
        Label(body, "ContinueText", 0, 100, "sContinue");
        cont.m_video_btn = Btn(body, "ContinueVideo", 0, 0, "sWatchVideo");
        cont.m_fill_circle = Img(body, "ContinueFill", 0, 0);

        // Lose and win screens share one layout; the prefix keeps their widget names apart, such
        // as LooseScore and WinScore.
        LooseScreen("LooseMenu", "Loose");
        LooseScreen("WinMenu", "Win");

        loose_menu_duel duel = Screen<loose_menu_duel>("LooseMenuDuel", out body);
        Label(body, "DuelScoreTitle", 0, 300, "sScore");
        duel.m_score = Label(body, "DuelScore", 0, 250);
        // The record label is passed as its GameObject, not as Text.
        duel.m_record = Label(body, "DuelRecord", 0, 200, "sRecord").gameObject;
        Label(body, "DuelOpponentTitle", 0, 150, "sOpponent");
        duel.m_opponent_score = Label(body, "DuelOpponentScore", 0, 100);
        duel.m_duel_result = Label(body, "DuelResult", 0, 0);
        Btn(body, "DuelRestart", -100, -200, "sRestart", duel, "Close");
        Btn(body, "DuelMainMenu", 100, -200, "sMainMenu", duel, "GoToMainMenu");

        Screen<personal_data_screen>("PersonalDataScreen", out body);
        Label(body, "PersonalTitle", 0, 100, "sPersonalTitle");
        Btn(body, "YesButton", -100, -200, "sYes");
        Btn(body, "NoButton", 100, -200, "sNo");

        Screen<loading_screen>("LoadingScreen", out body);
        Label(body, "LoadingText", 0, 0, "sLoading");

        // Both shops come from one builder and differ only in their script type.
        Shop<shop_screen>("ShopScreen");
        Shop<shop_screen_oct>("ShopScreenOct");

        // ShopInfo has a canvas but no Body child; its widgets sit on the root.
        shop_info info = Prefab("ShopInfo").AddComponent<shop_info>();
        GameObject ib = info.gameObject;
        ib.AddComponent<Canvas>();
        info.m_back = Img(ib, "InfoBack").gameObject;
        info.m_icon = Img(ib, "InfoIcon", 0, 100);
        info.m_icon_gray = Img(ib, "InfoIconGray", 0, 100);
        info.m_text1 = Label(ib, "InfoText1", 0, 0);
        info.m_text2 = Label(ib, "InfoText2", 0, -50);
        // The video and buy buttons share one place, (0, -150).
        info.m_rewarded_btn = Btn(ib, "InfoVideo", 0, -150, "sWatchVideo");
        info.m_buy_btn = Btn(ib, "InfoBuy", 0, -150, "sBuy");
        Btn(ib, "InfoClose", 200, 300, "sClose", info, "Close");

        // Both language files are read now, while the prefabs are built, not when a language is
        // chosen.
        Language lang = Prefab("LanguageObject").AddComponent<Language>();
        lang.asset_en = Data("lang_en.json");
        lang.asset_ru = Data("lang_ru.json");

        MissionsScreen missions = Screen<MissionsScreen>("MissionsScreen", out body);
        Label(body, "MissionsTitle", 0, 300, "sMissions");
        for (int i = 1; i <= 3; i++)
        {
            // Rows Mission1 to Mission3 sit at y 150, 50 and -50, and their children Text,
            // Progress and Done carry the names MissionsScreen looks up.
            GameObject row = Go("Mission" + i, body, 0, 250 - i * 100);
            Label(row, "Text", 0, 0);
            Label(row, "Progress", 300, 0);
            // Done is a bare object, since the screen only switches it on or off.
            Go("Done", row, 400, 0);
        }
        Btn(body, "MissionsClose", 0, -300, "sClose", missions, "Close");
    }

    static GameObject Block(string name, int columns, int rows)
    {
        GameObject block = Prefab(name);
        string[] types = Enum.GetNames(typeof(Figure_Base.FigureType));
        for (int c = 0; c < columns; c++)
            for (int r = 0; r < rows; r++)
            {
                // Cells are centred on the block: four columns give x -15, -5, 5 and 15, and two
                // rows give y -5 and 5.
                GameObject f = Body(Go("figure", block, (c - (columns - 1) / 2f) * FIGURE, (r - (rows - 1) / 2f) * FIGURE), LAYER_FIGURE, Square(FIGURE / 2 - 0.1f));
                f.AddComponent<Figure>();
                // Each figure type name except none and end gets a sprite child of that name with
                // StageColor, followed by freeze and target sprites.
                foreach (string t in types)
                    if (t != "none" && t != "end")
                        Sprite(f, t).AddComponent<StageColor>();
                Sprite(f, "freeze");
                Sprite(f, "target");
            }
        return block;
    }

    static GameObject Part(string name)
    {
        GameObject part = Body(Prefab(name), LAYER_PART, Square(0.5f));
        part.AddComponent<SpriteRenderer>();
        return part;
    }

    static GameObject Hero(string name, Vector2[] shape)
    {
        GameObject go = Body(Prefab(name), LAYER_HERO, shape);
        Hero hero = go.AddComponent<Hero>();
        hero.m_visual = Sprite(go, "Visual");
        hero.m_stable_dist = 1;
        hero.m_stable_time = 0.5f;
        hero.m_back_timer = 0.5f;
        hero.m_back_ease = Ease.OutQuad;
        Particles(go, "HeroParticles");
        Go("HeroTrail", go).AddComponent<TrailRenderer>();
        return go;
    }

    static void LooseScreen(string name, string prefix)
    {
        loose_menu m = Screen<loose_menu>(name, out GameObject body);
        Label(body, prefix + "ScoreTitle", 0, 300, "sScore");
        m.m_score = Label(body, prefix + "Score", 0, 250);
        m.m_record = Label(body, prefix + "Record", 0, 200, "sRecord").gameObject;
        m.m_video_btn = Btn(body, prefix + "Video", 0, 0, "sContinue");
        m.m_fill_circle = Img(body, prefix + "Fill");
        // Restart and main menu are wired by method name to the screen's Close and GoToMainMenu.
        m.m_restart_btn = Btn(body, prefix + "Restart", -100, -200, "sRestart", m, "Close").gameObject;
        m.main_menu_btn = Btn(body, prefix + "MainMenu", 100, -200, "sMainMenu", m, "GoToMainMenu").gameObject;
    }

    static void Shop<T>(string name) where T : shop_screen_base
    {
        GameObject root = Prefab(name);
        root.AddComponent<Canvas>();
        T shop = root.AddComponent<T>();
        GameObject panel = Go("ShopPanel", root);
        // The whole panel slides out 3000 units below, together with everything under it.
        Slide(panel);
        shop.m_hero_pos = Go("ShopHeroPos", panel, 0, 60).transform;
        shop_scroll scroll = panel.AddComponent<shop_scroll>();
        scroll.m_center_point = Go("ShopCenter", panel).transform;
        scroll.m_scroll_object = Go("ShopStrip", panel);
        scroll.m_speed = 240;
        scroll.m_ease = Ease.OutQuad;
        scroll.m_btn_left = Btn(panel, "ShopLeft", -50, 0);
        scroll.m_btn_right = Btn(panel, "ShopRight", 50, 0);
        scroll.m_tab_points = Tabs(panel, "ShopTabs", 4);
        for (int p = 1; p <= 4; p++)
        {
            // Packs sit 120 apart on the strip, at x 0, 120, 240 and 360.
            GameObject pg = Go("Pack" + p, scroll.m_scroll_object, (p - 1) * 120, 0);
            shop_pack pack = pg.AddComponent<shop_pack>();
            pack.m_pack_id = p;
            pack.m_center_point = Go("PackCenter", pg).transform;
            pack.m_random_selector = Go("RandomSelector", pg);
            pack.m_parts = Particles(pg, "PackParticles");
            for (int i = 1; i <= 4; i++)
            {
                // Avatars sit at x -30, -10, 10 and 30 within their pack.
                GameObject a = Go("avatar_" + i, pg, (i - 2.5f) * 20, 0);
                shop_avatar sa = a.AddComponent<shop_avatar>();
                a.AddComponent<Image>();
                sa.m_btn = a.AddComponent<Button>();
                sa.m_icon = Img(a, "Icon");
                sa.m_icon_gray = Img(a, "IconGray");
                sa.m_mark = Go("Mark", a);
                sa.m_attention = Go("Attention", a);
            }
            // Only the fourth pack gets the buy-random button, and that button is tied to this
            // pack.
            if (p == 4)
            {
                btn_buy_random buy = Btn(pg, "BuyRandom", 0, -30, "sBuyRandom").gameObject.AddComponent<btn_buy_random>();
                buy.m_price_text = Label(buy.gameObject, "BuyRandomPrice", 0, -10);
                buy.m_pack = pack;
            }
        }
        Btn(panel, "ShopClose", 50, 90, "sClose", shop, "Close");
    }

    static tab_points Tabs(GameObject parent, string name, int n)
    {
        GameObject go = Go(name, parent, 0, -80);
        for (int i = 0; i < n; i++)
        {
            // Points sit 5 units apart, each with On and Off children.
            tab_point p = Go(name + (i + 1), go, i * 5, 0).AddComponent<tab_point>();
            p.m_on = Go("On", p.gameObject);
            p.m_off = Go("Off", p.gameObject);
        }
        return go.AddComponent<tab_points>();
    }

    //------------------------------------------------------------------------ the main scene
    public static void Build(string name)
    {
        // the game's services and parameters
        GameObject game = Go("Game");
        // Game, mission and duel parameters are read from the Data folder each time the scene is
        // built.
        GameParams gp = game.AddComponent<GameParams>();
        gp.game_params = Data("game_params.xml");
        gp.mission_params = Data("mission_params.xml");
        game.AddComponent<DuelParams>().duel_params = Data("duel_params.xml");
        game.AddComponent<GameSave>();
        game.AddComponent<MissionsController>();
        game.AddComponent<SkinInfoController>();
        game.AddComponent<InitPurchases>();
        game.AddComponent<Appodeal_Init>();
        game.AddComponent<appmetrica_global>();
        game.AddComponent<DisableUnityAds>();
        game.AddComponent<ExitApplicationAnalitics>();
        StageParams sp = game.AddComponent<StageParams>();
        sp.m_sand_scale_to = 0.3f;
        sp.m_sand_explose_force = 2000;
        sp.m_sand_life_time = new Vector2(0.5f, 1f);
        sp.m_sand_non_collision_percent = 0.3f;
        sp.m_water_explose_force = 2000;
        sp.m_water_life_time = new Vector2(0.8f, 1.2f);
        sp.m_water_non_collision_percent = 0.3f;
        sp.m_water_emitter_life = 0.5f;
        sp.m_water_emitter_proc = 0.3f;
        sp.b_ice_generate_parts = true;
        sp.m_ice_parts_life_time = new Vector2(0.5f, 1f);
        sp.m_ice_r = 12;
        sp.m_ice_freeze_time = 3;
        // The ice and hole queries see only figures, while the explosion also reaches parts.
        sp.m_ice_mask = 1 << LAYER_FIGURE;
        sp.m_explosion_r = 20;
        sp.m_explosion_force = 300;
        sp.m_explosion_mask = (1 << LAYER_FIGURE) | (1 << LAYER_PART);
        // BlackHole uses both pairs: figures within 12 are scored and swallowed, then parts and
        // loose parts within 20 are pulled in as well.
        sp.m_hole_r = 12;
        sp.m_hole_mask = 1 << LAYER_FIGURE;
        sp.m_hole_particles_r = 20;
        sp.m_hole_particles_mask = (1 << LAYER_PART) | (1 << LAYER_LOOSE_PART);
        sp.m_rocket_time = 1;
        sp.m_teleport_time = 0.5f;
        sp.m_scroll_tex_speed = 0.1f;
        sp.m_scroll_tex_blend = 0.5f;
        StagePrefabs pf = game.AddComponent<StagePrefabs>();
        pf.m_sand_part = s_sand;
        pf.m_water_part = s_water;
        pf.m_ice_part = s_ice;
        pf.m_rocket = s_rocket;
        pf.m_hero = s_hero;
        pf.m_hero_oct = s_hero_oct;
        pf.m_teleport_effect = s_teleport;
        pf.m_figure_coin = s_figure_coin;
        pf.m_figure_move = s_figure_move;

        // the main camera, with the stage's points and the screen's widgets moving with it
        GameObject camera = Go("Main Camera");
        camera.tag = "MainCamera";
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        // Orthographic size 100 shows 200 units of height, from 100 above the camera to 100 below.
        cam.orthographicSize = 100;
        CameraMove cm = camera.AddComponent<CameraMove>();
        cm.m_min_step = 5;
        cm.m_move_camera_ease = Ease.OutQuad;
        cm.m_move_camera_time = 0.5f;
        // CameraMove keeps the camera 19 below the hero and ignores hero moves of 5 units or less.
        cm.m_dy = -19;
        camera.AddComponent<BackButtonController>();

        // The duel camera and the duel table both sit at x 1000, far from the main stage.
        GameObject duelCamera = Go("DuelCamera", null, 1000, 0);
        duelCamera.AddComponent<Camera>().orthographic = true;
        DuelCameraMove dcm = duelCamera.AddComponent<DuelCameraMove>();
        dcm.m_min_step = 5;
        dcm.m_move_camera_ease = Ease.OutQuad;
        dcm.m_move_camera_time = 0.5f;
        dcm.m_dy = -19;

        // the stage: the table, the particles and the blocks
        GameObject stageGo = Go("Stage");
        Stage stage = stageGo.AddComponent<Stage>();
        stage.m_death_particles = Particles(stageGo, "DeathParticles").gameObject;
        stage.m_explosion_particles = Particles(stageGo, "ExplosionParticles").gameObject;
        stage.m_figure_water = Particles(stageGo, "WaterParticles").gameObject;
        stage.m_figure_sand = Particles(stageGo, "SandParticles").gameObject;
        stage.m_figure_ice = Particles(stageGo, "IceParticles").gameObject;
        stage.m_figure_bomb = Particles(stageGo, "BombParticles").gameObject;
        stage.m_figure_hole = Particles(stageGo, "HoleParticles").gameObject;
        stage.m_figure_rocket = Particles(stageGo, "RocketParticles").gameObject;
        stage.m_figure_move = Particles(stageGo, "MoveParticles").gameObject;
        stage.m_hit_sparcles = Go("HitSparcles", stageGo);
        Particles(stage.m_hit_sparcles, "Sparcles");
        stage.m_table = Go("Table", stageGo, 0, 10);
        // The table is a collider 60 wide and 10 high, 10 above the stage origin, with no
        // rigidbody, so it stays put.
        stage.m_table.AddComponent<BoxCollider2D>().size = new Vector2(60, 10);
        stage.m_block_prefabs = s_blocks;
        // These points are camera children and move with it: top and bottom at the view's edges,
        // respawn halfway up, and the kill points 10 and 50 below the bottom edge for hero and
        // figures.
        stage.m_top_point = Go("TopPoint", camera, 0, 100).transform;
        stage.m_bottom_point = Go("BottomPoint", camera, 0, -100).transform;
        stage.m_respawn_point = Go("RespawnPoint", camera, 0, 50).transform;
        stage.m_kill_point_hero = Go("KillPointHero", camera, 0, -110).transform;
        stage.m_kill_point_figure = Go("KillPointFigure", camera, 0, -150).transform;

        // the duel: the opponent's tower far to the right, its camera and its widget
        GameObject duelGo = Go("DuelStage");
        DuelStage ds = duelGo.AddComponent<DuelStage>();
        DuelController dc = duelGo.AddComponent<DuelController>();
        ds.m_table = Go("DuelTable", duelGo, 1000, 10);
        ds.m_table.AddComponent<BoxCollider2D>().size = new Vector2(60, 10);
        ds.m_camera_move = dcm;
        ds.m_delete_left_point = Go("DuelDeleteLeft", duelGo, 900, 0).transform;

        // the backgrounds of the modes, in GameMode order
        SpriteFadeInOut[] backs = new SpriteFadeInOut[3];
        string[] modes = { "Octagon", "Simple", "Moves" };
        for (int i = 0; i < 3; i++)
            backs[i] = Sprite(camera, "Back" + modes[i]).AddComponent<SpriteFadeInOut>();

        // the menu
        GameObject menuGo = Go("Menu", camera);
        gui_menu menu = menuGo.AddComponent<gui_menu>();
        menu.m_hide_container = Go("MenuContainer", menuGo);
        menu.m_hero_point = Go("HeroPoint", menuGo, 0, -20).transform;
        GameObject mc = menu.m_hide_container;
        // Play has no language label; its TapToPlay label, made just below, is handed to
        // gui_select_game.
        GameObject play = Btn(mc, "PlayButton", 0, -40).gameObject;
        Slide(play);
        play.AddComponent<btn_play>();
        Text tapToPlay = Label(play, "TapToPlay", 0, 0, "sPlay");
        GameObject shopBtn = Btn(mc, "ShopButton", -40, -80, "sShop").gameObject;
        Slide(shopBtn);
        shopBtn.AddComponent<btn_shop>().m_attention = Go("ShopAttention", shopBtn);
        // Slide returns the show_hide it added, so .gameObject gets back to the button to add its
        // script.
        Slide(Btn(mc, "LeaderboardButton", -20, -80, "sLeaderboard").gameObject).gameObject.AddComponent<btn_gp_leaderboard>();
        Slide(Btn(mc, "NoAdsButton", 0, -80, "sNoAds").gameObject).gameObject.AddComponent<btn_no_ads>();
        Slide(Btn(mc, "PolicyButton", 20, -80, "sPolicy").gameObject).gameObject.AddComponent<btn_policy_link>();
        GameObject missionsBtn = Btn(mc, "MissionsButton", 40, -80, "sMissions").gameObject;
        Slide(missionsBtn);
        menu.m_btn_missions = missionsBtn.AddComponent<btn_missions>();
        GameObject music = Go("Music", mc, 40, 80);
        Slide(music);
        gui_music gm = music.AddComponent<gui_music>();
        gm.m_btn_on = Btn(music, "MusicOn", 0, 0).gameObject;
        gm.m_btn_off = Btn(music, "MusicOff", 0, 0).gameObject;
        GameObject strict = Go("StrictMode", mc, -40, 80);
        Slide(strict);
        strict.AddComponent<Image>();
        Toggle toggle = strict.AddComponent<Toggle>();
        // The toggle calls toggle_strict_mode.Switch through a persistent listener, so both a
        // click and an isOn change reach it.
        toggle.onValueChanged.AddPersistentListener(strict.AddComponent<toggle_strict_mode>(), "Switch");
        Label(strict, "StrictModeLabel", 0, 0, "sStrictMode");
        GameObject best = Go("BestScore", mc, 0, 70);
        Slide(best);
        Label(best, "BestLabel", 0, 10, "sBest");
        Label(best, "Best", 0, 0).gameObject.AddComponent<best_scores_text>();
        Label(best, "Rank", 0, -10).gameObject.AddComponent<rank_text>();
        Label(mc, "Version", 40, -95).gameObject.AddComponent<version_text>();

        // the mode carousel
        GameObject modesGo = Go("ModesScroll", mc, 0, 20);
        Slide(modesGo);
        modes_scroll ms = modesGo.AddComponent<modes_scroll>();
        ms.m_center_point = Go("ModesCenter", modesGo).transform;
        ms.m_scroll_object = Go("ModesStrip", modesGo);
        ms.m_speed = 120;
        ms.m_ease = Ease.OutQuad;
        ms.m_btn_left = Btn(modesGo, "ModeLeft", -45, 0);
        ms.m_btn_right = Btn(modesGo, "ModeRight", 45, 0);
        ms.m_tab_points = Tabs(modesGo, "ModeTabs", 3);
        for (int i = 0; i < 3; i++)
        {
            // Mode cards sit at x -60, 0 and 60; index i cast to Stage.GameMode gives each card
            // its mode, so the modes array must follow the enum's order.
            GameObject card = Go("Mode" + modes[i], ms.m_scroll_object, (i - 1) * 60, 0);
            gui_mode md = card.AddComponent<gui_mode>();
            md.m_mode = (Stage.GameMode)i;
            Label(card, modes[i] + "Title", 0, 25, "sMode" + modes[i]);
            md.m_center_point = Go(modes[i] + "Center", card).transform;
            md.m_visual = Sprite(card, modes[i] + "Visual");
            md.m_opened = Go(modes[i] + "Opened", card);
            md.m_locked = Go(modes[i] + "Locked", card);
            // The simple mode gets no price or buy button; the others get both under their Locked
            // object.
            if (md.m_mode != Stage.GameMode.simple)
            {
                md.m_price_text = Label(md.m_locked, modes[i] + "Price", 0, -10);
                md.m_buy_btn = Btn(md.m_locked, "Buy" + modes[i], 0, -20, "sBuy");
            }
        }
        gui_select_game sg = Go("SelectGame", menuGo).AddComponent<gui_select_game>();
        sg.m_modes_scroll = ms;
        sg.m_tap_to_play = tapToPlay;
        // gui_select_game gets the carousel, the play label and the backgrounds, all indexed by
        // the same mode order.
        sg.m_backs = backs;

        // the game's HUD
        GameObject hudGo = Go("Hud", camera);
        gui_game hud = hudGo.AddComponent<gui_game>();
        hud.m_hide_container = Go("HudContainer", hudGo);
        GameObject hc = hud.m_hide_container;
        hud.m_scores = Label(hc, "Score", 0, 90);
        Slide(hud.m_scores.gameObject);
        Slide(Btn(hc, "PauseButton", 45, 90, "sPause").gameObject).gameObject.AddComponent<btn_pause>();
        GameObject moves = Go("Moves", hc, -45, 90);
        Slide(moves);
        gui_moves gmv = moves.AddComponent<gui_moves>();
        gmv.m_anim = moves.AddComponent<Animation>();
        gmv.m_text = Label(moves, "MovesText", 0, 0);
        GameObject duelGui = Go("DuelGui", hc, 45, 70);
        Slide(duelGui);
        DuelGuiObject dg = duelGui.AddComponent<DuelGuiObject>();
        dg.m_scores_text = Label(duelGui, "OpponentScore", 0, 0);
        dg.m_pause = Go("DuelPause", duelGui);
        dg.m_attack = Go("DuelAttack", duelGui);
        dg.m_ended = Go("DuelEnded", duelGui);
        // DuelController reaches the HUD's duel widget through this field.
        dc.m_gui_object = dg;
        hud.m_score_prefab = s_score_popup;
        // The two corners span 112.5 by 200 units around the HUD object.
        hud.m_left_top = Go("LeftTop", hudGo, -56.25f, 100).transform;
        hud.m_right_bottom = Go("RightBottom", hudGo, 56.25f, -100).transform;
        hud.m_teleport_point = Go("TeleportPoint", hudGo, 0, 60).transform;
        hud.m_move_arrive_point = Go("MoveArrivePoint", hudGo, -45, 90).transform;

        GameObject depthGo = Go("DepthBar", camera, 50, 0);
        depth_bar db = depthGo.AddComponent<depth_bar>();
        db.m_container = Go("DepthContainer", depthGo).transform;
        db.m_parts = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Depth parts are stacked 600 apart downward, at y 0, -600, -1200 and -1800.
            db.m_parts[i] = Go("Part" + (i + 1), db.m_container.gameObject, 0, -600 * i).transform;
            Label(db.m_parts[i].gameObject, "Text", 0, 0);
        }
        db.m_coeff = 6;
        db.m_step = 100;

        // the coins, the short messages and the new-skin notice
        GameObject infoGo = Go("Info", camera);
        infoGo.AddComponent<gui_info>();
        GameObject infoCoins = Go("InfoCoins", infoGo, -40, 95);
        Slide(infoCoins);
        Label(infoCoins, "InfoCoinsText", 0, 0).gameObject.AddComponent<coins_text>();

        GameObject resGo = Go("Resources", camera);
        gui_resources res = resGo.AddComponent<gui_resources>();
        res.m_coins = Go("CoinsCounter", resGo);
        GameObject counter = Go("CoinsPanel", res.m_coins, -40, 85);
        Slide(counter);
        Label(counter, "CoinsLabel", 0, 5, "sCoins");
        Label(counter, "Coins", 0, 0).gameObject.AddComponent<coins_text>();
        res.m_coin_point = Go("CoinPoint", resGo, -40, 85).transform;

        GameObject msgGo = Go("ShortMessage", camera);
        gui_short_message msg = msgGo.AddComponent<gui_short_message>();
        msg.m_container = Go("MessageContainer", msgGo, 0, 30);
        Label(msg.m_container, "Text", 0, 0);
        // The message's from and hide points lie 100 to the left and right of its container, at
        // the same height 30.
        msg.m_hide_point = Go("MessageHide", msgGo, 100, 30).transform;
        msg.m_from_point = Go("MessageFrom", msgGo, -100, 30).transform;
        msg.m_show_time = 1.5f;
        msg.m_appear_time = 0.3f;
        msg.m_ease_in = Ease.OutQuad;
        msg.m_ease_out = Ease.InQuad;

        GameObject skinGo = Go("NewSkinInfo", camera);
        gui_new_skin_info skin = skinGo.AddComponent<gui_new_skin_info>();
        skin.m_container = Go("NewSkin", skinGo, 0, -60);
        Label(skin.m_container, "NewSkinLabel", 0, 10, "sNewSkin");
        skin.m_skin = Img(skin.m_container, "NewSkinImage");
        // The hide point is 90 below the shown place of the new-skin notice.
        skin.m_hide_point = Go("NewSkinHide", skinGo, 0, -150).transform;
        skin.m_show_time = 1.5f;
        skin.m_appear_time = 0.3f;
        skin.m_ease_in = Ease.OutQuad;
        skin.m_ease_out = Ease.InQuad;

        // the hero, after the menu, whose Start picks the mode it wears
        Object.Instantiate(s_hero, new Vector3(0, 50, 0), Quaternion.identity);
    }
}
