// This script contains all the constants used in the game

using UnityEngine;

public class Constants
{
    static public string VERSION = "0.33";

    /// <summary>
    /// When false, rewarded videos are skipped and counted as watched.
    /// </summary>
    static public bool FOR_STORE = true;
    static public bool STRICT_MODE = true;
    static public string BASE_AVATAR = "avtr1";

    static public string TEST_CHANGES = "";

};
