using UnityEngine;

/// <summary>
/// Plays sounds (Resources Sounds/id) and looped music (Resources Music/id) at the volumes kept in
/// PlayerPrefs (1 when never set). Both sources live on one object kept across scene loads.
/// </summary>
public static class SoundManager
{
    static AudioSource m_sound;
    static AudioSource m_music;
    //-------------------------------------------
    static void Init()
    {
        if (m_sound)
        {
            return;
        }
        GameObject obj = new GameObject("SoundManager");
        Object.DontDestroyOnLoad(obj);
        m_sound = obj.AddComponent<AudioSource>();
        m_music = obj.AddComponent<AudioSource>();
        m_music.loop = true;
    }
    //-------------------------------------------
    public static void PlaySound(string id)
    {
        Init();
        m_sound.volume = PlayerPrefs.GetFloat("sound_volume", 1f);
        Helper.trace("sound: " + id + " (volume " + m_sound.volume + ")");
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + id);
        if (clip)
        {
            m_sound.PlayOneShot(clip);
        }
    }
    //-------------------------------------------
    public static void PlayMusic(string id)
    {
        Init();
        m_music.volume = GetMusicVolume();
        Helper.trace("music: " + id + " (volume " + m_music.volume + ")");
        AudioClip clip = Resources.Load<AudioClip>("Music/" + id);
        // The same music goes on playing across a scene reload instead of starting over.
        if (clip && clip != m_music.clip)
        {
            m_music.clip = clip;
            m_music.Play();
        }
    }
    //-------------------------------------------
    public static float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("music_volume", 1f);
    }
    //-------------------------------------------
    public static void SetMusicVolume(float v)
    {
        Init();
        PlayerPrefs.SetFloat("music_volume", v);
        m_music.volume = v;
    }
    //-------------------------------------------
    public static void SetSoundVolume(float v)
    {
        Init();
        PlayerPrefs.SetFloat("sound_volume", v);
        m_sound.volume = v;
    }
}
