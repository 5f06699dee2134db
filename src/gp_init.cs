/*
 * Signs the player into Play Games and reports the outcome to one callback, then destroys itself.
 * Work reuses an existing gp_init or adds one to a new GameObject, and hands it the callback
 * immediately. Start later activates the platform and calls LogIn, which authenticates if needed
 * and always ends in Delete. This order means the callback is already set when the result arrives.
 */
using UnityEngine;

using GooglePlayGames;

public class gp_init : CallbackExtentionBool
{
    bool mWaitingForAuth = false;
    //------------------------------------------------------------------------
    void Start()
    {
        PlayGamesPlatform.Activate();
        LogIn();
    }
    //------------------------------------------------------------------------
    public void LogIn()
    {
        if (!Social.localUser.authenticated)
        {
            // we're going to ask the user to log in.
            mWaitingForAuth = true;

            Helper.trace("Authenticating...");
            // The result arrives asynchronously, and both outcomes go through Delete.
            Social.localUser.Authenticate((bool success) => {
                mWaitingForAuth = false;
                if (success)
                {
                    Helper.trace("Welcome " + Social.localUser.userName);

                    Delete(true);
                }
                else
                {
                    Helper.trace("Authentication failed.");

                    Delete(false);
                }
            });
        }
        else
        {
            // Already signed in: reports success without calling the platform.
            Delete(true);
        }
    }
    //------------------------------------------------------------------------
    public void LogOut()
    {
        if (Social.localUser.authenticated)
        {
            Helper.trace("Signing out.");
            ((PlayGamesPlatform)Social.Active).SignOut();
        }
    }
    //------------------------------------------------------------------------
    public void Init(WhateverType callback)
    {
        SetCallback(callback);
    }
    ///------------------------------------------------------------------------
    public void Delete(bool flag)
    {
        CallCallback(flag);
        // Each instance serves a single sign-in. A later Work with none present creates a fresh
        // one.
        Destroy(gameObject);
    }
    //------------------------------------------------------------------------
    public static void Work(WhateverType callback)
    {
        gp_init init = FindObjectOfType<gp_init>();
        // A pending instance is reused, so a second request during sign-in does not start a second
        // authentication.
        if (init)
        {
            init.Init(callback);
            return;
        }
        init = new GameObject("gp_init").AddComponent<gp_init>();
        init.Init(callback);
    }
}
