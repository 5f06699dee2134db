/*
 * Flies a spawned object, such as a coin or move icon, to a target point on a sideways arc, then
 * runs a callback and removes the object. LaunchResource creates a controller under the main
 * camera, moves the object under it and adds this component. LaunchResourceLocal tweens the object
 * and, on completion, calls the callback and destroys both the controller and the object.
 * LaunchCoin and LaunchMoves credit coins or moves only on arrival.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.SceneManagement;

public class gui_launch_resources : CallbackExtention
{
    // Use this for initialization
    void Start()
    {
    }
    //------------------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
    }
    //------------------------------------------------------------------------
    public void LaunchResourceLocal(GameObject obj, Vector3 end_point, WhateverType callback)
    {
        SetCallback(callback);
        // Each launch gets a random duration from 1.0 to 1.05 seconds.
        float resource_jump_time = 1.0f * (1 + Random.value * 0.05f);
        // The arc bulges 8 to 48 units to a random side. Example: a random value of 0.5 gives (50
        // + 20) · 0.4 = 28.
        float resource_jump_height = (Random.value * 100 + 20) * (Random.value > 0.5f ? -1 : 1) * 0.4f;
        Vector3 d = end_point - obj.transform.position;
        Vector3 pos1 = obj.transform.localPosition;
        Vector3 pos2 = pos1 + d;
        Tweener t = obj.transform.DOLocalMove(obj.transform.localPosition + d, resource_jump_time).SetEase(Ease.InSine).SetDelay(0.08f);
        t.OnUpdate(() =>
        {
            // Replaces the tween's position each update with a straight line by elapsed fraction
            // progress plus an x offset of sin(π·progress)·height. That offset is 0 at both ends and
            // full height at progress = 0.5.
            float progress = t.ElapsedPercentage();
            float offset_x = Mathf.Sin(Mathf.PI * progress) * resource_jump_height;
            obj.transform.localPosition = (pos2 - pos1) * progress + pos1 + new Vector3(offset_x, 0, 0);
        }).OnComplete(() =>
        {
            // The callback runs first. Destroy is deferred to the end of the frame, so
            // DetachParticles can still act on obj.
            Delete();
            Helper.DetachParticles(obj);
            Destroy(obj);

        });
    }
    //------------------------------------------------------------------------
    void Delete()
    {
        CallCallback();
        Destroy(gameObject);
    }
    //------------------------------------------------------------------------
    public static void LaunchResource(GameObject obj, Vector3 end_point, WhateverType callback)
    {
        GameObject launch_controller = new GameObject("launch_controller");
        // The controller and the object under it move with the camera during the flight.
        launch_controller.transform.SetParent(Camera.main.transform);
        obj.transform.SetParent(launch_controller.transform);
        gui_launch_resources launcher = launch_controller.AddComponent<gui_launch_resources>();
        launcher.LaunchResourceLocal(obj, end_point, callback);
    }
    //------------------------------------------------------------------------
    public static void LaunchCoin(Vector3 start_pos, int num)
    {
        GameObject coin = Instantiate(StagePrefabs.m_inst.m_figure_coin, start_pos, default(Quaternion));
        Vector3 coin_point = gui_resources.GetCoinPoint();
        gui_resources.m_inst.ShowCoins(1.5f);
        LaunchResource(coin, coin_point, () =>
        {
            // Coins are credited when the coin arrives, not at launch.
            GameSave.ChangeParam(GameSave.Params.coin, num);
        });
    }
    //------------------------------------------------------------------------
    public static void LaunchMoves(Vector3 start_pos, int num)
    {
        GameObject move = Instantiate(StagePrefabs.m_inst.m_figure_move, start_pos, default(Quaternion));
        Vector3 move_point = gui_game.m_inst.GetMoveArrivePoint();
        LaunchResource(move, move_point, () =>
        {
            // Moves are added on arrival, and the counter's animation plays at the same moment.
            Stage.m_inst.ChangeMoves(num);
            gui_moves.m_inst.MoveArrived();
        });
    }
}
