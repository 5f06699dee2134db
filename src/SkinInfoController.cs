/*
 * Polls every avatar's unlock percent about once per second and reacts when an avatar moves from
 * below 1 to 1 or more. Start snapshots each percent in the same order as ShopParams.m_avatars,
 * and Update drives ReCheck on a timer. ReCheck flags a newly opened avatar as new, refreshes the
 * shop attention markers and reports the mission and analytics event. UpdatePercentsLocal
 * refreshes the snapshot at once and makes only the mission and analytics reports, so a later
 * ReCheck does not repeat them.
 */
using UnityEngine;

public class SkinInfoController : MonoBehaviour {

    float[] m_old_percents;
    float m_timer;
    float m_check_interval = 1;
    int m_opened_num;

    void Start () {
        m_old_percents = new float[ShopParams.m_avatars.Count];
        for (int i = 0; i < m_old_percents.Length; i++){
            m_old_percents[i] = ShopParams.m_avatars[i].GetPercent();
            if(m_old_percents[i] >= 1) m_opened_num++;
        }
    }
    
    void Update () {
        m_timer+=Time.deltaTime;
        // With the default interval of 1, a check runs on the first frame after more than one
        // second has built up. The timer then resets to 0, dropping the overshoot.
        if(m_timer > m_check_interval){
            m_timer = 0;
            ReCheck();
        }    
    }

    void ReCheck(){
        for (int i = 0; i < m_old_percents.Length; i++){
            // Avatars already at 1 or more are skipped, so each unlock is reported once.
            if(m_old_percents[i] < 1){
                float percent = ShopParams.m_avatars[i].GetPercent();
                if(percent >= 1){
                    gui_new_skin_info.Add(ShopParams.m_avatars[i].id);
                    ShopParams.m_avatars[i].SetNeedAttention(true);
                    shop_avatar.UpdateAllStatus();
                    btn_shop.UpdateAttentionAll();
                    MissionsController.ItemCollected(MissionsData.MissionType.open_skin,1);
                    Analitics.LogEvent("open_skin", ShopParams.m_avatars[i].id, 0);
                }
                m_old_percents[i] = percent;
            }
        }
    }

    public void UpdatePercentsLocal(){
        for (int i = 0; i < m_old_percents.Length; i++){
            if(m_old_percents[i] < 1){
                float percent = ShopParams.m_avatars[i].GetPercent();
                m_old_percents[i] = percent;
                if(percent >= 1){
                    MissionsController.ItemCollected(MissionsData.MissionType.open_skin,1);
                    Analitics.LogEvent("open_skin", ShopParams.m_avatars[i].id, 0);
                }
            }
        }
    }

    static public void UpdatePercents(){
        SkinInfoController controller = GameObject.FindObjectOfType<SkinInfoController>();
        if(controller) controller.UpdatePercentsLocal();
    }

}
