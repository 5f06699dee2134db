/*
 * Runs a random-unlock animation over the pack's shop_avatar children. OpenRandom stores the
 * callback and starts LaunchBuyProcess. That method picks a random closed avatar (state 0), moves
 * the selector onto it and chains itself through ten timed steps. After the last step,
 * FinishBuyProcess buys and dresses the final pick, plays effects and invokes the callback.
 * OnDestroy also finishes a run in progress, but without the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class shop_pack : CallbackExtention {

    public Transform m_center_point;
    public int m_pack_id;
    
    public GameObject m_random_selector;
    public ParticleSystem m_parts;
    [HideInInspector]
    public shop_avatar[] m_objects;
    float[] m_deltas = new float[10];

    bool b_at_work = false;
    int m_current_delta;
    int m_selected_i;

    void Awake () {
        m_objects = gameObject.GetComponentsInChildren<shop_avatar>();
        for (int i = 0; i < m_objects.Length; i++){
            m_objects[i].Init(m_pack_id);
        }
        // Each entry is the wait before the selector jumps again, growing from about 0.017 to
        // 0.544 seconds so the selection slows down.
        m_deltas = new float[10]{0.017213259f,0.04868645f,0.08944272f,0.13770607f,0.19245009f,0.2529822f,0.318794f,0.3894916f,0.464758f,0.5443311f};
    }

    void Start () {
        if(m_random_selector) m_random_selector.SetActive(false);
    }

    public int GetClosedNum(){
        int ret = 0;
        for (int i = 0; i < m_objects.Length; i++){
            if(m_objects[i].GetState() == 0) ret++;
        }
        return ret;
    }

    public void OpenRandom(WhateverType callback){
        SetCallback(callback);
        LaunchBuyProcess(0);
        b_at_work = true;
    }

    void LaunchBuyProcess(int delta_i){
        if(delta_i >= m_deltas.Length){
            FinishBuyProcess(); return;
        }
        List<int> list = new List<int>();
        for (int i = 0; i < m_objects.Length; i++){
            if(m_objects[i].GetState() == 0) list.Add(i);
        }
        // Needs at least one closed avatar; with an empty list this index throws.
        m_selected_i = list[Random.Range(0, list.Count)];

        m_random_selector.SetActive(true);
        GameObject obj = m_objects[m_selected_i].gameObject;
        if(obj){
            m_random_selector.transform.position = obj.transform.position;
        }
        // A tween to the current position moves nothing and only acts as a timer before the next
        // step.
        transform.DOMove(transform.position,m_deltas[delta_i]).OnComplete(()=>{
            LaunchBuyProcess(delta_i+1);
        });
    }

    void FinishBuyProcess(bool from_destroy = false){
        // The flag turns a second call into a no-op, so a destroy after a normal finish does
        // nothing.
        if(!b_at_work) return;
        b_at_work = false;
        GameSave.SetBoughtForId(m_objects[m_selected_i].m_dta.id);
        m_objects[m_selected_i].Dress();
        SkinInfoController.UpdatePercents();
        m_parts.transform.position = m_objects[m_selected_i].transform.position;
        m_parts.Emit(40);
        MissionsController.ItemCollected(MissionsData.MissionType.open_skin_coins, 1);
        
        SoundManager.PlaySound("upgrade");
        m_random_selector.SetActive(false);
        if(!from_destroy) CallCallback();
    }

    void OnDestroy(){
        FinishBuyProcess(true);
    }
}
