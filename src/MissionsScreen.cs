/*
 * Fills the mission rows when the screen opens and, on close, stores the shown progress as seen,
 * which is what lets MissionsController.Init drop a finished mission afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the active missions in rows Mission1..Mission3, each with Text, Progress and a Done mark.
/// </summary>
public class MissionsScreen : screen_base
{
    public override void Start()
    {
        base.Start();
        AnimateAppear();
        Init();
    }
    //------------------------------------------------------------------------
    void Init()
    {
        List<st_mission> list = MissionsController.m_inst.GetActive();
        for (int i = 0; i < MissionsController.ACTIVE_NUM; i++)
        {
            GameObject row = Helper.getChildGameObject(gameObject, "Mission" + (i + 1));
            // Rows past the list are hidden: with two active missions Mission3 is switched off,
            // and the loop still runs to its end.
            row.SetActive(i < list.Count);
            if (i >= list.Count)
                continue;
            st_mission m = list[i];
            // "%s" in the text becomes the amount the mission needs.
            Helper.SetText(row, "Text", Language.GetString("sMission_" + m.type).Replace("%s", m.need.ToString()));
            Helper.SetText(row, "Progress", MissionsController.GetProgress(m) + " / " + m.need);
            Helper.getChildGameObject(row, "Done").SetActive(MissionsController.IfFinished(m));
        }
    }
    //------------------------------------------------------------------------
    public override void Close()
    {
        if (b_pause)
            return;
        // MarkSeen comes first; after it IfSomethingChanged is false until new progress arrives.
        MissionsController.m_inst.MarkSeen();
        base.Close();
    }
    //------------------------------------------------------------------------
    public static bool Create(CallbackExtention.WhateverType callback)
    {
        MissionsScreen screen = Helper.CreateFromResourcesOnce<MissionsScreen>("MissionsScreen");
        // False when no screen is made, so callers can tell that the screen did not open.
        if (!screen)
            return false;
        screen.SetCallback(callback);
        return true;
    }
}
