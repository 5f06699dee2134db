/*
 * Captures a blurred snapshot of the screen into a UI Image on this object and fades it in. Start
 * finds or adds a Blur effect on the main camera and starts a coroutine. The coroutine turns the
 * blur on, waits for the end of the frame, reads the screen into a texture and turns the blur off
 * again. Show and Hide tween the image alpha through StepUpdate with iTween, and Hide disables the
 * Image when its tween finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class blur_screen : MonoBehaviour
{
    Image im;
    UnityStandardAssets.ImageEffects.Blur m_blur;

    bool b_inited;
    public Shader m_blur_shader;

    bool switcher_screen_visible = false;

	// Use this for initialization
	void Awake ()
    {
    }
	
	// Use this for initialization
	void Start ()
    {
        // An existing Blur on the main camera is reused as it is; only a newly added one gets two
        // iterations and m_blur_shader.
        m_blur = Camera.main.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
        if (!m_blur)
        {
            m_blur = Camera.main.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Blur>();
            m_blur.enabled = false;
            m_blur.iterations = 2;
            m_blur.blurShader = m_blur_shader;
        }
        // The blur stays off here and is only switched on by TakeScreenshot, for the single frame
        // that gets captured.
        m_blur.enabled = false;
        StartWork();
    }

	// Update is called once per frame
	void Update ()
    {
        if (!b_inited)
        {
            b_inited = true;
        }
	}
    public void StartWork()
    {
        // We should only read the screen after all rendering is complete
        StartCoroutine(TakeScreenshot());
    }

    IEnumerator TakeScreenshot()
    {
        m_blur.enabled = true;
        // The blur is enabled before this wait, so the frame rendered during the wait already has
        // it applied.
        yield return new WaitForEndOfFrame();

        CreateScreenImg();
    }
    void CreateScreenImg()
    {
        im = gameObject.AddComponent<Image>();
        // The screenshot reaches the Image as the main texture of a new UI/Default material, not
        // as a sprite.
        Material mt = new Material(Shader.Find("UI/Default"));
        mt.SetTexture("_MainTex", MakeScreenImage());
        im.material = mt;
        m_blur.enabled = false;
        ScreenReady();
    }
    Texture2D MakeScreenImage()
    {
        // The texture covers the whole screen, and ReadPixels copies from the screen's lower-left
        // corner into texel (0,0).
        Texture2D tex = new Texture2D(Screen.width, Screen.height);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply uploads the read pixels to the GPU; without it the material would not show the
        // captured frame.
        tex.Apply();
        return tex;
    }
    void ScreenReady()
    {
        Show();
    }
    public void Show()
    {
        // Show and Hide do nothing until CreateScreenImg has added the Image.
        if (!im)
        {
            return;
        }
        // Any running tween on this object is stopped first, so a fade-out in progress cannot
        // compete with the fade-in.
        iTween.Stop(gameObject);
        // Alpha goes from 0 to 1 over two seconds; Appeared runs at the end and is empty.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0,
                                    "to", 1,
                                    "time", 2f,
                                    "onUpdate", "StepUpdate",
                                    "easeType", "easeOutBack",
									"delay", 0.0,
                                    "oncomplete", "Appeared",
                                    "oncompletetarget", gameObject));
        // Alpha starts at 0, so the image does not flash fully opaque before the first StepUpdate.
        Color cl = im.color;
        cl.a = 0f;
        im.color = cl;
        im.enabled = true;
    }
    public void Hide()
    {
        if (!im)
        {
            return;
        }
        iTween.Stop(gameObject);
        // Fades out over one second; Hided then disables the Image, and a later Show enables it
        // again.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1,
                                    "to", 0,
                                    "time", 1f,
                                    "onUpdate", "StepUpdate",
                                    "easeType", "easeOutBack",
                                    "delay", 0.0,
                                    "oncomplete", "Hided",
                                    "oncompletetarget", gameObject));
    }
    void StepUpdate(float progress)
    {
        // With k at 1, tint is white, so the Lerp always gives white and only alpha changes.
        // easeOutBack briefly pushes the value past its end point.
        float k = 1f;
        Color tint = new Color(k, k, k);
        Color color = Color.Lerp(Color.white, tint, progress);
        // The tween value is used directly as alpha, e.g. a progress of 0.5 gives half-transparent
        // white.
        color.a = progress;
        im.color = color;
    }
    void Appeared()
    {
    }
    void Hided()
    {
        im.enabled = false;
    }
}
