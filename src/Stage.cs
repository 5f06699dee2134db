using UnityEngine;
using System.Linq;
using System.IO;
using DG.Tweening;

public class Stage : MonoBehaviour
{
    [Header("частички")]
    public GameObject m_death_particles; //на случай некорректной или неизвестной фигуры
    public GameObject m_explosion_particles; //взрыв у взрывного блоки
    public GameObject m_figure_water; //вода
    public GameObject m_figure_sand; //песок
    public GameObject m_figure_ice; //лед
    public GameObject m_figure_bomb; //бомба
    public GameObject m_figure_hole; //дыра
    public GameObject m_figure_rocket; //ракета
    public GameObject m_figure_move; //перемещения
    public GameObject m_hit_sparcles; //искорки при попадании
    [Header("настройки игры")]
    public GameObject m_table; //2д стол для блоков
    public GameObject[] m_block_prefabs; //префабы блоков, случайно выбираются
    public Transform m_top_point, m_bottom_point; //верхняя и нижнаяя точки на игровом поле, блоки выгружаются и создаются относительно их
    public Transform m_respawn_point; //точка возраждения
    public Transform m_kill_point_hero, m_kill_point_figure; //скрытые позиции в игровом поле, убивают торчащие за пределы фигуры и героя
    private float m_table_height; //высота блока
    private Vector3 m_start_table_pos; //начальная позиция стола
    private Color m_color1, m_color2; //для рассчета перекраски
    private float m_recolor_timer, m_recolor_time_float; //перекраска
    private float m_next_recolor_depth; //перекраска
    [HideInInspector]
    public GameObject m_trash_container; //корзина фигур для удаления
    [HideInInspector]
    public float m_depth; //глубина
    [HideInInspector]
    public Color m_stage_color = Color.white; //перекраска
    private int m_moves; //кол-во ходов
    public static bool b_pause = true; //пауза
    public static int m_score_coeff = 1; //коэф очков
    private bool b_duelwinned;
    [HideInInspector]
    public bool b_need_replay;
    public static bool b_gui_pause;

    //сссылка, есть 1 экземпляр игры
    public static Stage m_inst;

    //статические параметры для оптимизации
    public static float m_screen_height; //высота игрового экрана
    public static int m_score; //счет игры
    public static int m_resurrects_num; //сколько раз игрок возрождался
    public static bool b_first_play; //если пользователь впервые начинает игру и с подготовленным полем и фигурами
    public static int m_blocks_num, m_figures_num; //сколько блоков вставляется и фигур сгенерировано

    //Awake
    void Awake ()
    {
        m_inst = this;
    }

    //Start
    void Start ()
    {
        //если пользователь запустил игру первый раз
        b_first_play = GameSave.GetParam(GameSave.Params.plays) == 0;
        m_blocks_num = m_figures_num = 0;

        BoxCollider2D box = m_table.GetComponent<BoxCollider2D>();
        m_table_height = box.bounds.size.y;
        m_start_table_pos = m_table.transform.position;

        //высота игрового поля по времени
        m_screen_height = m_top_point.transform.position.y - m_bottom_point.transform.position.y;

        m_score = 0;
        m_score_coeff = 1;
        m_resurrects_num = 0;
        Stage.b_pause = true;

        GamePartsData.Prepare(); //фигуры в блоках

        Hide(); // скрываем все

        //корзина удаленных фигур до конца уровня
        ReplaceTrashContainer();

        //текущий цвет окружения
        m_stage_color = m_color1 = ColorParams.GetFirstColor();
        m_color2 = ColorParams.GetRandomColor();

        SetNewTimers();
    }

    //генерируем новые параметры перекраски уровня
    private void SetNewTimers()
    {
        m_next_recolor_depth += UnityEngine.Random.Range(ColorParams.m_recolor_depth1, ColorParams.m_recolor_depth2);
        m_recolor_time_float = UnityEngine.Random.Range(ColorParams.m_recolor_time1, ColorParams.m_recolor_time2);

        m_recolor_timer = 0f;
    }

    //Update
    void Update() //The Update function is called every frame.
    {
        //если пауза, то нечего делать
        if (Stage.b_pause)
            return;

        if(!b_duelwinned && DuelController.m_inst.m_state == DuelController.DuelState.ended &&
            m_score > DuelController.m_inst.GetTargetScore())
        {
            b_duelwinned = true;
            gui_short_message.Show(Language.GetString("sDuelWin"));
        }

        //если table ниже секции, то добавляем блок
        if (m_table.transform.position.y > m_bottom_point.position.y) //проверяем относительно нижней точки на сцене
            InsertNewBlock();

        //скроллинг текстур фигур
        Figure_Base.m_tex_scroll += Time.deltaTime * StageParams.m_inst.m_scroll_tex_speed;

        Figure.CalculateTop(); //вычисляем верхние грани фигур
        Figure.m_time_between_delete += Time.deltaTime; //для определения фигуры подыкающей к определению цепочек в разделении их горизонтальных и вертиикальных цепочек


        GamePartsData.Update(); //фигуры в блоках


        //узнать глубину
        m_depth = Mathf.Max(0, depth_bar.m_inst.GetDepth());
        Recolor();

        int coeff = (int)m_depth / 100 + 1;
        if (m_score_coeff < coeff)
            m_score_coeff = coeff;

#if UNITY_EDITOR
        if(Input.GetKeyDown(KeyCode.Alpha0))
        {
            CreateExplosion(0.5f, 1000f);
        }
#endif

        for (int i = 0, n = Input.touchCount; i < n; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                TouchPoint(touch.position);
            }
        }

       
    }

    //перекраска
    public void Recolor()
    {
        if (m_depth > m_next_recolor_depth)
        {
            if (m_recolor_timer < m_recolor_time_float)
            {
                m_recolor_timer += Time.deltaTime;

                float t = m_recolor_timer / m_recolor_time_float;
                m_stage_color = Color.Lerp(m_color1, m_color2, t);
            }
            else
            {
                m_color1 = m_color2;
                m_color2 = ColorParams.GetRandomColor();
                SetNewTimers();
            }
        }
    }

    private void TouchPoint(Vector2 point)
    {
        Ray ray = Camera.main.ScreenPointToRay(point);
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

        if (hit.collider != null && hit.collider.gameObject.layer == 9)
        {
            Figure figure = hit.collider.transform.GetComponent<Figure>();
            if (figure)
            {
                figure.Touch(point);
            }
        }
    }

    public void ReplaceTrashContainer()
    {
        if (m_trash_container)
            Destroy(m_trash_container);
        m_trash_container = new GameObject("TrashContainer");
        m_trash_container.transform.SetParent(gameObject.transform);
    }

    //вставка нового блока столкновением
    public void InsertNewBlock()
    {
        GameObject prefab = null;

        //в самом начале вставляем гарантированные блоки, если фигуры в них также гарантированы
        if (b_first_play && m_blocks_num < GamePartsData.m_first_play_blocks.Count)
        {
            string prefab_name = GamePartsData.m_first_play_blocks[m_blocks_num];
            for (int i = 0; i < m_inst.m_block_prefabs.Length; i++)
            {
                if (m_inst.m_block_prefabs[i].name == prefab_name)
                {
                    prefab = m_inst.m_block_prefabs[i];
                    m_blocks_num++;
                    break;
                }
            }
        }
        
        //не нашли подходящего блока, берем рандомный случайный из массива
        if(!prefab) //(if not found in game data )
        {
            //вставляем блоки рандомно вместо определенных
            int random_id = Random.Range(0, m_block_prefabs.Length);
            prefab = m_block_prefabs[random_id];
        }
        
        //создали клон объекта блока
        GameObject block = Instantiate(prefab, m_trash_container.transform);
        block.SetActive(true);
        block.transform.position = prefab.transform.position;

        //вычислили его высоту
        PolygonCollider2D[] colliders = block.GetComponentsInChildren<PolygonCollider2D>();
        float min_line = 10000f, max_line = -10000f;
        for (int i = 0; i < colliders.Length; i++)
        {
            if (min_line > colliders[i].bounds.min.y) min_line = colliders[i].bounds.min.y;
            if (max_line < colliders[i].bounds.max.y) max_line = colliders[i].bounds.max.y;
        }
        float block_height = max_line - min_line;

        //сдвинули стол на расчитанное высоту
        Vector3 table_pos = m_table.transform.position;
        table_pos.y -= block_height;
        m_table.transform.position = table_pos;

        //позиция нового блока на столе
        Vector3 pos = block.transform.position;
        float center = m_table.transform.position.y + block_height / 2f; //позиция центра таблицы
        float shift = center - (min_line + (max_line - min_line) / 2f); //позиция центра нового блока
        pos.y += shift + m_table_height / 2f; //новая позиция блока
        block.transform.position = pos;
    }




    public void PlayParticlesCommon(GameObject part_obj, Vector3 point)
    {
        if (!part_obj) //частички установлены
            return;

        part_obj.SetActive(true);
        ParticleSystem[] systems = part_obj.GetComponentsInChildren<ParticleSystem>();

        point.z = part_obj.transform.position.z;
        part_obj.transform.position = point;

        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].Play();
        }
    }

    public void PlaySparcles(Vector3 point, int n)
    {
        m_hit_sparcles.SetActive(true);

        point.z = m_hit_sparcles.transform.position.z;
        m_hit_sparcles.transform.position = point;

        ParticleSystem system = m_hit_sparcles.GetComponentInChildren<ParticleSystem>();
        system.Emit(n);
    }

    public void PlayDeathParticles(Vector3 point)
    {
        PlayParticlesCommon(m_death_particles, point);
    }

    public void PlayExplosionParticles(Vector3 point)
    {
        PlayParticlesCommon(m_explosion_particles, point);
    }

    public void PlayFigureParticles(Figure_Base.FigureType type, Vector3 point)
    {
        if(type == Figure_Base.FigureType.explosive)
        {
            PlayParticlesCommon(m_figure_bomb, point);
        }
        else if (type == Figure_Base.FigureType.hole)
        {
            PlayParticlesCommon(m_figure_hole, point);
        }
        else if (type == Figure_Base.FigureType.ice)
        {
            PlayParticlesCommon(m_figure_ice, point);
        }
        else if (type == Figure_Base.FigureType.rocket)
        {
            PlayParticlesCommon(m_figure_rocket, point);
        }
        else if (type == Figure_Base.FigureType.sand)
        {
            PlayParticlesCommon(m_figure_sand, point);
        }
        else if (type == Figure_Base.FigureType.water)
        {
            PlayParticlesCommon(m_figure_water, point);
        }
        else if (type == Figure_Base.FigureType.move)
        {
            PlayParticlesCommon(m_figure_move, point);
        }
        else
        {
            PlayDeathParticles(point);
        }
    }

    

    public void Respawn()
    {
        Helper.trace("call respawn");

        SoundManager.PlaySound("respawn");

        if (GameParams.b_fresh_user)
            Analitics.LogEvent("game", "resurrect", m_score);
        else
            Analitics.LogEvent("game", "resurrect_" + gui_select_game.m_inst.m_mode, m_score);

        float height = 200f;
        Camera.main.transform.DOMoveY(Camera.main.transform.position.y - height, .5f).OnComplete(delegate () //враще на старую позицию
        {
            Hero.m_inst.Respawn(m_respawn_point.position);
            b_pause = false;
        });

        ReplaceTrashContainer();

        Vector3 table_pos = m_table.transform.position;
        table_pos.y += height - 100f;
        m_table.transform.position = table_pos;
        InsertNewBlock();

        InsertNewBlock(); //смена реса дважды за event

        gui_game.m_inst.Show(false);

        m_resurrects_num += 1;

        m_moves = XMLStageParams.m_start_moves; //восстановить ходы
    }

    //**************ФИГУРЫ ИНТЕРАКЦИЯ*************
    //блок проверяет, является ли точка фигуры слишком далеко, чтобы удалить героя/фигуру
    public bool IfNeedKillHero(Vector3 p)
    {
        return p.y < m_kill_point_hero.position.y;
    }
    public bool IfNeedKillFigure(Vector3 p)
    {
        return p.y < m_kill_point_figure.position.y;
    }
    //**********************************

    //пользователь нажал играть
    public static void Play()
    {
        m_inst.RestoreForReplay();

        MissionsController.m_inst.GameStarted();

        //hero
        Hero.m_inst.Enable();

        gui_game.m_inst.Show(false);
        gui_menu.m_inst.Hide();

        //go
        Stage.b_pause = false;

        GameSave.ChangeParam(GameSave.Params.plays, 1);
        Analitics.OneImportantEvent("GameStartedFirst");
        if (GameParams.b_fresh_user)
            Analitics.LogEvent("game", "started", 0);
        else
            Analitics.LogEvent("game", "started_" + gui_select_game.m_inst.m_mode, 0);

        m_inst.Show();
    }

    public void RestoreForReplay()
    {
        //корзина удаленных фигур до конца уровня
        ReplaceTrashContainer();

        //перемещаем table в начальные позиции
        m_table.transform.position = m_start_table_pos;
        m_moves = XMLStageParams.m_start_moves;
        m_score = 0;
        m_score_coeff = 1;
        m_resurrects_num = 0;
        b_duelwinned = false;

        GamePartsData.Prepare(); //фигуры в блоках

        if (DuelController.b_enabled)
            DuelStage.m_inst.RestoreForReplay();
    }

    //пользователь нажал на паузу
    public static void Pause()
    {
        Stage.b_pause = true;
        m_inst.Hide();
        CameraMove.m_inst.RestorePos();

        DuelCameraMove.m_inst.RestorePos();

        Hero.m_inst.Disable(true);

        gui_game.m_inst.Hide(false);
        gui_menu.m_inst.Show(false);

        //зануляем позицию таймера
        depth_bar.m_inst.ReInit();
    }


    //реплей
    public static void RePlay()
    {
        CameraMove.m_inst.RestorePos();

        DuelCameraMove.m_inst.RestorePos();

        Hero.m_inst.Disable(true);

        m_inst.b_need_replay = true;
    }

    void LateUpdate()
    {
        //реплей
        if (b_need_replay)
        {
            b_need_replay = false;

            depth_bar.m_inst.ReInit();
            m_inst.RestoreForReplay();
            MissionsController.m_inst.GameStarted();
            Hero.m_inst.Enable();
            GameSave.ChangeParam(GameSave.Params.plays, 1);
            Analitics.OneImportantEvent("GameStartedFirst");
            if (GameParams.b_fresh_user)
                Analitics.LogEvent("game", "started", 0);
            else
                Analitics.LogEvent("game", "started_" + gui_select_game.m_inst.m_mode, 0);


            gui_game.m_inst.Show(false);
            m_inst.Show();
            Stage.b_pause = false;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    //событие проигрыша и после отображения всех параметров, флаг позволяет перезапустить игру
    static CallbackExtention.WhateverType m_after_continue_callback;
    public void Loose()
    {
        if (Constants.STRICT_MODE)
        {
            SoundManager.PlaySound("death");

            Helper.trace("call loose");

            //камера
            Camera.main.transform.DOMoveY(Camera.main.transform.position.y + 200f, .5f);

            gui_game.m_inst.Hide(false);

            Analitics.OneImportantEvent("GameLoosedFirst");
            if (GameParams.b_fresh_user)
                Analitics.LogEvent("game", "loosed", m_score);
            else
                Analitics.LogEvent("game", "loosed_" + gui_select_game.m_inst.m_mode, m_score);


            b_pause = true;

            gui_short_message.ForceHide();


            //после закрытия окна продолжить
            if (m_after_continue_callback == null)
                m_after_continue_callback = delegate ()
                {
                    Helper.trace("after continue screen");
                    loose_menu_duel.CreateLoose(null);
                };
            continue_screen.Create(m_after_continue_callback); 
        }
        else //нестрогий режим, простая реанимация
        {
            Hero.m_inst.Respawn(m_respawn_point.position);
        }
    }


    //добавить очков
    public void AddScore(int dscore, Vector3 p)
    {
        dscore *= m_score_coeff;

        m_score += dscore;

        if (gui_select_game.m_inst.m_mode != GameMode.moves)
        {
            //показывать только для обычного режима
            gui_game.m_inst.ShowScoreVisual(dscore, p);
        }
    }

    //взрыв на экране
    private void CreateExplosion(float radius, float power)
    {
        Vector2 point_on_screen = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D[] colliders = Physics2D.OverlapCircleAll(point_on_screen, radius, (int)StageParams.m_inst.m_explosion_mask);

        Vector2 distVec;
        float force, k;
        foreach (Collider2D hit in colliders)
        {
            if (hit.attachedRigidbody != null)
            {
                if (!(hit is PolygonCollider2D))
                    continue; //пропускаем грани фигур

                //толкаем каждую точку границы фигур
                PolygonCollider2D pc = (PolygonCollider2D)hit;
                force = power / pc.points.Length * hit.attachedRigidbody.mass;

                for (int i = 0; i < pc.points.Length; i++)
                {
                    Vector2 polygon_point = pc.transform.TransformPoint(pc.points[i]);
                    distVec = polygon_point - point_on_screen;
                    if (distVec.magnitude > radius)
                        continue;
                    k = 1f - distVec.magnitude / radius;
                    hit.attachedRigidbody.AddForceAtPosition(distVec.normalized * force * k, polygon_point, ForceMode2D.Impulse);
                }
            }
        }
    }

    //Destroy
    void OnDestroy()
    {
        m_inst = null; //если текущий - останавливаем работу игры
    }

    public int GetMoves()
    {
        return m_moves;
    }

    public void ChangeMoves(int dmoves)
    {
        if (gui_select_game.m_inst.m_mode != GameMode.moves)
            return;

        m_moves += dmoves;

        if(m_moves <= 0)
        {
            if (Hero.m_inst)
                Hero.m_inst.EnableParticles(false);
            Loose();
        }
    }


    //положить в корзину среди объектов сцены
    public static void AddToTrash(GameObject obj)
    {
        obj.transform.SetParent(m_inst.m_trash_container.transform);
    }

    //режим игры
    public enum GameMode
    {
        octagon = 0,
        simple = 1,
        moves = 2,
    }
}
