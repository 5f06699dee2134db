/*
 * Reloads the scene named by Helper.GetSceneName when its button is clicked, after the tap sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Events;

public class btn_restart : MonoBehaviour
{
    static UnityAction rm;
    //------------------------------------------------------------------------
    void Start()
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(() => { SoundManager.PlaySound("tap"); RestartStage(); });
        }
    }
    //------------------------------------------------------------------------
    public static void RestartStage()
    {
        // LoadScene in its default single mode unloads the current scene's objects, so their
        // OnDestroy handlers run; a GameSave in that scene saves there.
        SceneManager.LoadScene(Helper.GetSceneName());
    }
    //------------------------------------------------------------------------
    public static void Restart()
    {
    }
}
