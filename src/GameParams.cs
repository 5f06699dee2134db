/*
 * On the first Awake only, parses the game params asset and feeds one XmlDocument to the parts,
 * color, shop and stage loaders. It then reloads the same document with the missions asset and
 * loads the saved game.
 */
using System.Xml;
using UnityEngine;

public class GameParams : MonoBehaviour
{
    public TextAsset game_params;
    public TextAsset mission_params;

    private XmlTextReader reader;
    static private bool b_loaded; //flag to make sure this code doesn't executes more than one time
    static public bool b_fresh_user;

    private void Awake()
    {
        if (b_loaded)
            return;
        b_loaded = true;

        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching external entities or DTDs.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(game_params.text);

        GamePartsData.Load(xmlDoc);
        ColorParams.Load(xmlDoc);
        ShopParams.Load(xmlDoc);
        XMLStageParams.Init(xmlDoc);

        // LoadXml replaces the document's content, so every loader of the first asset must run
        // before this line.
        xmlDoc.LoadXml(mission_params.text);
        MissionsData.Load(xmlDoc);

        GameSave.TryLoadAll();
    }
}
