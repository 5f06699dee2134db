/*
 * Manages a stack of UI screens kept in the static m_screens list, with each screen sliding its
 * Body in and out with iTween. Start caches the Body's resting position and registers the screen
 * through AddScreen. AddScreen either slides the current top screen aside or force-closes the
 * non-VIP, non-full-screen screens above the new one. Every animation drives StepUpdate with a
 * 0..1 value, then calls Appeared, Delete or SetDeactive by name when it finishes. Closing a
 * screen removes it from the stack and slides the new top back in, and OnDestroy keeps the list
 * and the counter in step when the GameObject is finally destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class screen_base : CallbackExtention
{
    /// <summary>
    /// Incremented in Start and decremented in OnDestroy, so it counts started screens that are not
    /// yet destroyed, whether or not they are still in m_screens.
    /// </summary>
    public static int m_screens_num = 0;
    /// <summary>
    /// Screens in opening order; the last element is the top screen that AddScreen, DeleteScreen
    /// and GetTopScreen work on.
    /// </summary>
    public static List<screen_base> m_screens = new List<screen_base>();

    /// <summary>
    /// Endpoints of the current slide, read by StepUpdate on every animation step.
    /// </summary>
    Vector3 m_from_pos, m_to_pos;
    /// <summary>
    /// Resting local position of the Body, captured in Start; every animation offset is measured
    /// from it.
    /// </summary>
    Vector3 m_start_pos;

    /// <summary>
    /// Invoked with no arguments by CallResourcesArrivedCallback; nothing happens when it is null.
    /// </summary>
    WhateverType m_resources_arrived_callback;

    //заполняется в дочерних классах через инспектор
    public GameObject m_body;

    [HideInInspector]
    public bool b_save_prev;

    [HideInInspector]
    public bool b_vip;

    [HideInInspector]
    public bool b_full_screen;

    [HideInInspector]
    public bool b_pause;

    [HideInInspector]
    public bool b_deleted;

    bool b_hided;

    [HideInInspector]
    public bool b_appeared = false;
   
    /// <summary>
    /// Slide distance in local units; screens enter from h to the left and leave h to the right.
    /// </summary>
    float h = 1000f;
    float m_animation_time = 0.5f;


    #region public functions

    public virtual void Start()
    {
        //потому что у блюра окна панель обертка
        if (m_body == null)
            m_body = Helper.getChildGameObject(gameObject, "Body", true);

        Canvas canv = m_body.GetComponentInParent<Canvas>();
        if (canv != null && canv.renderMode == RenderMode.ScreenSpaceOverlay)
            h = 1000f;
        else
        {
            var v1 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
            var v2 = Camera.main.ScreenToWorldPoint(new Vector3(h, 0, 0));
            h = Vector3.Distance(v2, v1);
        }

        h = 1000f;


        // Must run before any animation, because every animation and Hide place the Body relative
        // to this value.
        m_start_pos = m_body.transform.localPosition;

        Pause();

        m_screens_num++;
        // Registration happens only once Start has run, so a screen that is not yet started is not
        // in m_screens.
        AddScreen(this);
    }

    public void SetResourcesArrivedCallback(WhateverType callback)
    {
        m_resources_arrived_callback = callback;
    }


    //использовать эту функцию после окончательной подготовки и заполнения окна
    public virtual void CallResourcesArrivedCallback()
    {
        if (m_resources_arrived_callback != null)
            m_resources_arrived_callback();
    }

    public void Pause()
    {
    }

    public void UnPause()
    {
        if (m_screens_num > 1)
            return;



    }

    void Empty()
    {

    }

    public virtual void Close()
    {
        // While an animation is running, b_pause is true and Close does nothing; Appeared clears
        // the flag after the slide-in ends.
        if (b_pause)
            return;

        AnimateDisappear();
    }

    public void Hide()
    {
        // Moves the Body 2h above its resting position (2000 units with h = 1000); b_hided then
        // makes AnimateDisappear delete the screen at once, without sliding.
        m_from_pos = m_start_pos + new Vector3(0, h * 2, 0);
        m_body.transform.localPosition = m_from_pos;
        b_hided = true;
    }

    public void AnimateAppear()
    {
        show_hide.Init(gameObject);
        show_hide.HideChildrens(gameObject, true);
        show_hide.ShowChildrens(gameObject, false);

        // Stays true until the Appeared callback runs at the end of the slide-in.
        b_pause = true;
        // With h = 1000 the Body starts 1000 units left of its resting position and eases to it
        // over 0.5 s.
        m_from_pos = m_start_pos + new Vector3(-h, 0, 0);
        m_to_pos = m_start_pos;
        m_body.transform.localPosition = m_from_pos;

        //анимация
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", m_animation_time, "onUpdate", "StepUpdate", "easeType", "easeOutQuad", "delay", 0d, "oncomplete", "Appeared", "oncompletetarget", gameObject));


        //блюр и лоадер
        blur_screen blur = gameObject.GetComponentInChildren<blur_screen>();
        if (blur)
            blur.Show();
    }

    public virtual bool AnimateDisappear(bool forced = false)
    {
        show_hide.HideChildrens(gameObject, false);

        // Not cleared afterwards, so a closing screen ignores further Close calls.
        b_pause = true;
        if (m_body == null)
        {
            Delete();
            return true;
        }

        if (b_hided)
        {
            Delete();
            return true;
        }

        m_from_pos = m_start_pos;
        // Slides the Body from rest to h units right; Delete runs when the slide finishes.
        m_to_pos = m_start_pos + new Vector3(h, 0, 0);
        m_body.transform.localPosition = m_from_pos;

        //анимация
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", m_animation_time, "onUpdate", "StepUpdate", "easeType", "easeInQuad", "delay", 0d, "oncomplete", "Delete", "oncompletetarget", gameObject));

        // A forced call comes from AddScreen, which removes the screen from the list itself.
        // Otherwise DeleteScreen removes it and slides the screen below it back in.
        if (!forced)
            DeleteScreen(this);

        //блюр и лоадер
        blur_screen blur = gameObject.GetComponentInChildren<blur_screen>();
        if (blur)
            blur.Hide();

        return true;
    }

    //используется когда окно остается на экране, но сменяет другое окно-полноэкранник (все также анимация)
    public void AnimateShow()
    {
        // The GameObject may have been deactivated by an earlier AnimateHide, so it is reactivated
        // before the slide-in starts.
        SetActive();
        m_from_pos = m_start_pos + new Vector3(-h, 0, 0);
        m_to_pos = m_start_pos;
        m_body.transform.localPosition = m_from_pos;

        //анимация
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", m_animation_time, "onUpdate", "StepUpdate", "easeType", "easeOutQuad", "delay", 0d, "oncomplete", "Appeared", "oncompletetarget", gameObject));


        //блюр и лоадер
        blur_screen blur = gameObject.GetComponentInChildren<blur_screen>();
        if (blur)
            blur.Show();
    }

    //используется когда окно остается на экране, но сменяется другим окно-полноэкранником (все также анимация)
    public virtual void AnimateHide()
    {
        // The slide-out ends in SetDeactive instead of Delete, so the screen stays in m_screens
        // and can come back through AnimateShow.
        b_pause = true;
        if (m_body == null)
        {
            Delete();
            return;
        }

        m_from_pos = m_start_pos;
        m_to_pos = m_start_pos + new Vector3(h, 0, 0);
        m_body.transform.localPosition = m_from_pos;

        //анимация
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", m_animation_time, "onUpdate", "StepUpdate", "easeType", "easeInQuad", "delay", 0d, "oncomplete", "SetDeactive", "oncompletetarget", gameObject));



        //блюр и лоадер
        blur_screen blur = gameObject.GetComponentInChildren<blur_screen>();
        if (blur)
            blur.Hide();
    }

    #endregion

    void SetActive()
    {
        gameObject.SetActive(true);
    }

    void SetDeactive()
    {
        gameObject.SetActive(false);
    }

    void StepUpdate(float progress)
    {
        // Linear blend between m_from_pos and m_to_pos, with iTween easing the 0..1 value. When appearing
        // with h = 1000 and eased value 0.5, the body sits 500 units left of m_start_pos.
        Vector3 v = m_from_pos + (m_to_pos - m_from_pos) * progress;
        m_body.transform.localPosition = v;
    }

    #region functions AFTER ANIMATION

    public virtual void Appeared()
    {
        b_appeared = true;
        b_pause = false;
    }

    /// <summary>
    /// Runs either directly or as the oncomplete target of the disappear animation.
    /// </summary>
    public virtual void Delete()
    {
        //уничтожаем обертку, или хотя бы канвас
        Canvas canv = m_body == null ? gameObject.GetComponent<Canvas>() : m_body.GetComponentInParent<Canvas>();
        if (canv != null)
            Destroy(canv.gameObject);

        //уничтожаем скрипт
        if (gameObject != null)
            Destroy(gameObject);

        // Unity defers Destroy to the end of the frame, so the callback and the flag below still
        // run on a live object.
        CallCallback();
        b_deleted = true;
    }

    public virtual void OnDestroy()
    {
        UnPause();

        m_screens_num--;
        // Removing again is harmless when AnimateDisappear already removed the screen.
        m_screens.Remove(this);
    }

    #endregion

    #region static functions

    static void AddScreen(screen_base scr)
    {
        // The existing stack is kept when the new screen asks to keep the previous one or the top
        // screen is VIP. The previous top slides out with AnimateHide only when it is not
        // full-screen.
        if (scr.b_save_prev || (m_screens.Count > 0 && m_screens[m_screens.Count - 1].b_vip))
        {
            //если последний в списке это полноэктранник, то мы его сворачиваем
            if (m_screens.Count > 0 && !m_screens[m_screens.Count - 1].b_full_screen)
                m_screens[m_screens.Count - 1].AnimateHide();
        }
        else
        {
            //убиваем все окна, пока есть какие-то окна, и последнее окно не вип, и последнее окно не полноэкранник, 
            //такого прикола быть не должно, потому что выше уже проверка на вип окна выполняется, но все равно оставил
            while (m_screens.Count > 0)
            {
                // Walks down from the top, force-closing screens until it reaches a VIP or
                // full-screen screen or the list is empty.
                screen_base top_screen = m_screens[m_screens.Count - 1];
                if (top_screen.b_vip)
                    break;

                if (!top_screen.b_full_screen)
                {
                    if (top_screen.AnimateDisappear(true))
                        m_screens.Remove(top_screen);
                    else
                        break;
                }
                else
                    break;
            }
        }

        m_screens.Add(scr);
    }

    static void DeleteScreen(screen_base scr)
    {
        // Does nothing to the list if the screen is absent, but the new top is still examined
        // below.
        m_screens.Remove(scr);

        if (m_screens.Count == 0)
            return;

        // A full-screen top was never slid away by AddScreen, so only a non-full-screen top is
        // brought back with AnimateShow.
        if (!m_screens[m_screens.Count - 1].b_full_screen)
            m_screens[m_screens.Count - 1].AnimateShow();
    }

    /// <summary>
    /// Returns the position counted from the oldest screen (0) upward, or -1 when the screen is not
    /// registered.
    /// </summary>
    public static int GetScreenId(screen_base screen)
    {
        for (int i = 0; i < m_screens.Count; i++)
            if (screen == m_screens[i])
                return i;

        return -1;
    }

    public static screen_base GetTopScreen()
    {
        if (m_screens.Count == 0)
            return null;

        return m_screens[m_screens.Count - 1];
    }

    /// <summary>
    /// True when any registered screen is of type T or derives from it.
    /// </summary>
    public static bool IfScreenOpened<T>() where T : MonoBehaviour
    {
        for (int i = 0; i < m_screens.Count; i++)
            if (m_screens[i] is T)
                return true;

        return false;
    }

    #endregion
}
