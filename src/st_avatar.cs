/*
 * One shop avatar parsed from an XML element: its id, pack, image and unlock rule. GetPercent
 * turns the unlock rule into progress from GameSave values. A per-avatar PlayerPrefs key marks
 * avatars that need attention.
 */
using System.Xml;
using UnityEngine;

public class st_avatar
{
    public string id;
    public int pack_id;
    public string img;
    public ShopParams.ShopPackType unlock_type;
    public int unlock_param_int;
    public GameSave.Params unlock_achiev_type; //param_string

    public void Init(XmlElement node)
    {
        id = node.GetAttribute("id");
        // GetAttribute returns an empty string for a missing attribute, so pack_id and
        // unlock_param_int must be present or int.Parse throws.
        pack_id = int.Parse(node.GetAttribute("pack_id"));
        img = node.GetAttribute("img");
        unlock_type = Helper.ParseEnum<ShopParams.ShopPackType>(node.GetAttribute("unlock_type"));
        string _unlock_achiev_type = node.GetAttribute("unlock_param_string");
        // unlock_param_string is optional; when it is empty, unlock_achiev_type keeps the enum's
        // default value.
        if (_unlock_achiev_type.Length > 0)
            unlock_achiev_type = Helper.ParseEnum<GameSave.Params>(_unlock_achiev_type);
        unlock_param_int = int.Parse(node.GetAttribute("unlock_param_int"));
    }

    public int GetHaveParam()
    {
        if (unlock_type == ShopParams.ShopPackType.achievement)
            return GameSave.GetParam(unlock_achiev_type);
        if (unlock_type == ShopParams.ShopPackType.daily)
            return GameSave.GetParam(GameSave.Params.daily);
        if (unlock_type == ShopParams.ShopPackType.rewarded)
            return GameSave.GetRewardedForId(id);

        // Avatars of the none and coins types have no counted progress here; coins are handled in
        // GetPercent.
        return 0;
    }

    public float GetPercent()
    {
        if (unlock_type == ShopParams.ShopPackType.coins)
        {
            if (GameSave.IfBoughtForId(id))
                return 1f;
            else
                return 0f;
        }

        float have = GetHaveParam();
        float need = unlock_param_int;

        // Have 3 of 10 gives 0.3. The result is not clamped, so 12 of 10 gives 1.2, and a need of
        // 0 or less counts as complete.
        if (need > 0)
            return have / need;
        else
            return 1f;
    }

    public void SetNeedAttention(bool flag)
    {
        if (flag)
            PlayerPrefs.SetInt("attention_" + id, 1);
        else
            PlayerPrefs.SetInt("attention_" + id, 0);
    }

    public bool IfNeedAttention()
    {
        // A key never set reads as 0, so the avatar does not need attention.
        return PlayerPrefs.GetInt("attention_" + id) == 1;
    }
}
