/*
 * Shows a modal panel with one avatar's unlock progress and lets the player unlock it with a
 * rewarded video or with coins. Create instantiates the panel from resources, and Init fills the
 * icon, gray overlay, text and buttons from the avatar data. The click handlers record progress in
 * GameSave, then call Init again to redraw. Start pauses the stage GUI; Close lifts the pause,
 * destroys the panel and fires the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class shop_info : CallbackExtention {

    public GameObject m_back;
    public Image m_icon_gray;
    public Image m_icon;

    public Text m_text1;
    public Text m_text2;

    public Button m_rewarded_btn;
    public Button m_buy_btn;
    

    st_avatar m_dta;

    void Start () {
        Stage.b_gui_pause = true;
        show_hide.Init(gameObject);
        show_hide.ShowChildrens(gameObject);

        if(m_rewarded_btn) 
            m_rewarded_btn.onClick.AddListener(() =>{
                RewardedClick();
        });
        if(m_buy_btn) 
            m_buy_btn.onClick.AddListener(() =>{
                BuyClick();
        });
    }

    void Init(st_avatar dta){
        m_dta = dta;
        Helper.ReplaceImage(m_icon, Resources.Load<Texture2D>("Hero/"+dta.img));

        float percent = dta.GetPercent();
        if(percent >= 1){
            percent = 1;
            // An avatar already at 100% closes the panel at once, but Init still fills the
            // remaining fields before the delayed destroy.
            Close();
        }

        // The gray overlay covers the unopened share; e.g. a percent of 0.3 leaves a fill of 0.7.
        m_icon_gray.fillAmount = 1-percent;

        m_rewarded_btn.gameObject.SetActive(false);
        m_buy_btn.gameObject.SetActive(false);

        string text = string.Empty;
        if(m_dta.unlock_type == ShopParams.ShopPackType.achievement){
            text = Language.GetString("sInfo_" + dta.unlock_achiev_type);
        }else if(dta.unlock_type == ShopParams.ShopPackType.daily){
            text = Language.GetString("sInfo_daily");
        }else if(dta.unlock_type == ShopParams.ShopPackType.rewarded){
            text = Language.GetString("sInfo_rewarded");
            if(percent < 1) m_rewarded_btn.gameObject.SetActive(true);
        }else if(dta.unlock_type == ShopParams.ShopPackType.coins){
            text = Language.GetString("sInfo_coins");
            // The buy button appears only when the player's coins reach the price held in
            // unlock_param_int.
            if(percent < 1 && GameSave.GetParam(GameSave.Params.coin) >= m_dta.unlock_param_int) m_buy_btn.gameObject.SetActive(true);
        }
        // Any %s placeholder in the localized text is replaced with unlock_param_int, the target
        // count or price.
        text = text.Replace("%s",dta.unlock_param_int.ToString());
        m_text1.text = text;

        if(m_dta.unlock_type == ShopParams.ShopPackType.coins){
            m_text2.text = dta.unlock_param_int.ToString();
        }else{
            // Types other than coins show progress as have / needed, e.g. "3 / 10".
            m_text2.text = dta.GetHaveParam().ToString() + " / " +dta.unlock_param_int.ToString();
        }
    }

    public void Close(){
        Destroy(m_back);
        show_hide.HideChildrens(gameObject);
        Destroy(gameObject, 0.5f);
        Stage.b_gui_pause = false;
        CallCallback();
    }

    void RewardedClick(){
        appodeal_rewarded_video.WantShow(RewardedCallback);
    }

    void RewardedCallback(bool flag){
        if(flag){
            GameSave.AddRewardedForId(m_dta.id);
            Init(m_dta);
            if(m_dta.GetPercent() >= 1) MissionsController.ItemCollected(MissionsData.MissionType.open_skin_ad, 1);
        }
    }

    void BuyClick(){
        GameSave.ChangeParam(GameSave.Params.coin, -m_dta.unlock_param_int);
        GameSave.SetBoughtForId(m_dta.id);
        Init(m_dta);
    }

    static public void Create(st_avatar dta, WhateverType callback){
        shop_info info = Helper.CreateFromResourcesOnce<shop_info>("ShopInfo");
        if(info){
            info.Init(dta);
            info.SetCallback(callback);
        }
        return;
    } 

}
