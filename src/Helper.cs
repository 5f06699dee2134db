/*
 * Static helpers for a Unity scene: finding and toggling children, spawning prefabs from
 * Resources, blocking raycasts on UI buttons, mapping screen points onto a canvas, setting text
 * and sprites, and small time and random utilities. Most methods stand alone. The only shared
 * state is locked_elements, which a LockButtons lock call fills and the next unlock call restores,
 * so those calls are meant to be paired. CreateFromResources is the spawning path behind
 * CreateFromResourcesOnce and CreateChildObject, and getChildGameObject backs IfObjectActive and
 * the name-based SetText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Helper : MonoBehaviour
{
    void Start ()
    {
    }
    void Update ()
    {
    }
    //-------------------------------------------
    public static GameObject getChildGameObject(GameObject fromGameObject, string withName, bool find_hided=true)
    {
        // The array includes the root's own Transform, so the root matches if it carries withName.
        // With find_hided false, inactive children are skipped. The first match in hierarchy order
        // wins, and null is returned when nothing matches.
        Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>(find_hided);
        foreach (Transform t in ts)
        {
            if (t.gameObject.name == withName)
                return t.gameObject;
        }
        return null;
    }
    //-------------------------------------------
    public static bool IfObjectActive(GameObject fromGameObject, string withName)
    {
        GameObject obj = getChildGameObject(fromGameObject, withName);
        // Unity's bool conversion treats a destroyed object as missing. activeInHierarchy is false
        // whenever any ancestor is inactive.
        if (obj && obj.activeInHierarchy)
            return true;
        return false;
    }
    //---------------------------------------------
    public static T getChildComponent<T>(GameObject fromGameObject)
    {
        // Passing true searches inactive objects too, starting with the root itself.
        return fromGameObject.transform.GetComponentInChildren<T>(true);
    }
    //----------------------------------------
    public static void SetInvisible(GameObject Target)
    {
        Renderer TargetRenderer;
        // This overload excludes inactive children, so renderers on inactive objects keep their
        // enabled state.
        foreach (Component comp in Target.GetComponentsInChildren(typeof(Renderer)))
        {
            TargetRenderer = (Renderer)comp;
            TargetRenderer.enabled = false;
        }
    }
    //----------------------------------------
    public static void trace(string str, bool error = false)
    {
        if (error)
            Debug.LogError(str);
        else
            Debug.Log(str);
    }
    //-------------------------------------------
    public static GameObject CreateFromResources(string str)
    {
        // The path is relative to a Resources folder and has no extension. A missing asset is
        // logged as a normal message, not an error, and null is returned.
        Object obj = Resources.Load(str);
        if (!obj)
        {
            trace("can't find object in resources:" + str);
            return null;
        }

        GameObject ret = Instantiate(obj as GameObject);
        Canvas cv = ret.GetComponent<Canvas>();
        // A canvas prefab gets Camera.main as its camera, so it renders through the camera of the
        // scene it is spawned into.
        if (cv)
            cv.worldCamera = Camera.main;

        return ret;
    }
    //------------------------------------------------
    public static T CreateFromResourcesOnce<T>(string str) where T : MonoBehaviour
    {
        // Null is returned both when an instance already exists and when spawning fails; the
        // existing instance itself is not handed back.
        T obj = (T)FindObjectOfType(typeof(T));           
        if(obj != null)
            return null;
        
        GameObject ret = CreateFromResources(str);
        if (ret)
            return ret.GetComponent<T>();
        else
            return null;
    }
    //------------------------------------------------
    public static string GetSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }
    //------------------------------------------------
    public static T ParseEnum<T>(string str)
    {
        // Matching is case-sensitive, and an unknown name throws.
        return (T)System.Enum.Parse(typeof(T), str);
    }
    //-------------------------------------------------
    static List<MaskableGraphic> locked_elements = new List<MaskableGraphic>();
    //-------------------------------------------------
    public static void LockButtons(GameObject target, bool flag)
    {
        // Each lock starts a fresh list, so elements recorded by an earlier lock that was never
        // unlocked are not restored by the next unlock.
        if (flag) locked_elements = new List<MaskableGraphic>();

        Button[] btns;
        if (target)
            btns = target.GetComponentsInChildren<Button>(true);
        else
            btns = FindObjectsOfType<Button>();         
        
        if (flag)
        {
            for (int i = 0; i < btns.Length; i++)
            {
                // A button named PauseButton stays clickable during a lock.
                if(btns[i].gameObject.name == "PauseButton") continue;

                Image img = btns[i].gameObject.GetComponent<Image>();
                if (img && img.raycastTarget)
                {
                    locked_elements.Add(img); img.raycastTarget = false;
                }

                // This search also returns the button's own Image, but that Image was already
                // switched off above, so it is not recorded twice.
                MaskableGraphic[] graphics = btns[i].gameObject.GetComponentsInChildren<MaskableGraphic>();
                for (int k = 0; k < graphics.Length; k++)
                {
                    if (graphics[k].raycastTarget)
                    {
                        locked_elements.Add(graphics[k]); graphics[k].raycastTarget = false;
                    }
                }
            } //for
        }
        // The list is not cleared here, so a repeated unlock simply re-enables the same elements.
        if (!flag) 
        {
            for (int i = 0; i < locked_elements.Count; i++)
                locked_elements[i].raycastTarget = true;
        }     
    }
    //-------------------------------------------------
    public static void LockButtonsSimple(GameObject target, bool flag)
    {
        Button[] btns;
        if (target)
            btns = target.GetComponentsInChildren<Button>(true);
        else
            btns = FindObjectsOfType<Button>();

        // Sets every graphic to !flag without recording anything, so unlocking also turns on
        // graphics that were non-raycast before the lock.
        for (int i = 0; i < btns.Length; i++)
        {
            Image img = btns[i].gameObject.GetComponent<Image>();
            if (img)
                img.raycastTarget = !flag;

            MaskableGraphic[] graphics = btns[i].gameObject.GetComponentsInChildren<MaskableGraphic>();
            foreach(MaskableGraphic m in graphics)
                m.raycastTarget = !flag;
        } //for
    }
    //-------------------------------------------------------
    public static GameObject CreateChildObject(string obj_name, GameObject parent, int dx=0, int dy=0, float scale=1)
    {
        GameObject obj = Helper.CreateFromResources(obj_name);
        Transform tr = obj.GetComponent<Transform>();
        tr.SetParent(parent.transform);

        // The object is placed at the parent's world position shifted by dx and dy. For example, a
        // parent at (5,2,0) with dx=3 and dy=-1 gives (8,1,0).
        Vector3 pos = parent.transform.position;
        pos.x += dx;
        pos.y += dy;
        obj.transform.position = pos;
        // localScale is applied after parenting, so the object's world size also depends on the
        // parent's scale.
        obj.transform.localScale = new Vector3(scale, scale, scale);

        obj.transform.rotation = parent.transform.rotation;

        return obj;
    }
    //-------------------------------------------------------
    public static long GetSeconds()
    {
        long ticks = System.DateTime.Now.Ticks;
        // Ticks are 100 ns units. Dividing by 10,000 gives milliseconds, and dividing by 1000
        // truncates to whole seconds, so 1,234,567 ms becomes 1,234 s.
        return (ticks / System.TimeSpan.TicksPerMillisecond) / 1000;
    }
    public static long GetMilliseconds()
    {
        long ticks = System.DateTime.Now.Ticks;
        // This reads the local clock, so a change to the system time shifts the result.
        return (ticks / System.TimeSpan.TicksPerMillisecond);
    }
    //-------------------------------------------------
    public static bool CheckInternetConnection()
    {
        // Only Unity's reachability flag is checked; it is logged with a localized message when no
        // network is reachable.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log(Language.GetString("sCheckInternet"));
            return false;
        }
        return true;
    }
    //-------------------------------------------------
    public static void AddSortingOrder(GameObject parent, int layer)
    {
        // Adds layer to the sortingOrder of active sprite and mesh renderers, the parent's own
        // included. Calling it twice adds layer twice, and a negative layer moves renderers back.
        SpriteRenderer[] prs = parent.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < prs.Length; i++)
        {
            int order = prs[i].sortingOrder;
            prs[i].sortingOrder = order + layer;
        }

        MeshRenderer[] mrs = parent.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < mrs.Length; i++)
        {
            int order = mrs[i].sortingOrder;
            mrs[i].sortingOrder = order + layer;
        }
    }
    //-------------------------------------------------
    public static Vector3 GetGlobalLocal(GameObject obj)
    {
        // Sums local positions up to the root and ignores ancestor rotation and scale. A child at
        // (1,0,0) under a root at (2,3,0) gives (3,3,0).
        Vector3 loc_pos = obj.transform.localPosition;
        while (obj.transform.parent)
        {
            obj = obj.transform.parent.gameObject;
            loc_pos += obj.transform.localPosition;
        }
        return loc_pos;
    }
    //---------------------------------------------------
    public static Vector3 GetGuiMousePos()
    {
        Vector3 ret;

        // Uses whichever Canvas FindObjectOfType returns first. The mouse position is projected
        // into that canvas's local plane, then converted back to a world point lying on the
        // canvas.
        Canvas canvas = FindObjectOfType<Canvas>();
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out localPos);
        ret = canvas.transform.TransformPoint(localPos);

        return ret;
    }
    //---------------------------------------------------
    public static Vector3 TransformPointToGui(Vector3 point)
    {
        Vector3 ret;

        Canvas canvas = FindObjectOfType<Canvas>();
        Vector2 localPos;
        // Same projection as GetGuiMousePos, but point must already be in screen coordinates.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, point, canvas.worldCamera, out localPos);
        ret = canvas.transform.TransformPoint(localPos);

        return ret;
    }
    //-----------------------------------------------------
    public static void SetText(GameObject obj, string text)
    {
        if (obj)
        {
            // Prefers a UI Text and falls back to a TextMesh. If obj is null or has neither
            // component, nothing happens.
            Text txt = obj.GetComponent<Text>();
            if (txt)
            { txt.text = text; }
            else
            {
                TextMesh tm = obj.GetComponent<TextMesh>();
                if (tm) tm.text = text;
            }
        }
    }
    public static void SetText(GameObject parent, string child_name, string text)
    {
        // The lookup includes inactive children and the parent itself.
        GameObject obj = Helper.getChildGameObject(parent, child_name);
        Helper.SetText(obj, text);
    }
    //------------------------------------------------------------
    public static void ReplaceImage(GameObject place, Texture2D tex, bool save_size=false)
    {
        // If place has no Image, the overload below does nothing.
        Image img = place.GetComponent<Image>();
        Helper.ReplaceImage(img, tex, save_size);
    }
    public static void ReplaceImage(Image img, Texture2D tex, bool save_size=false)
    {
        if (tex && img)
        {
            float w = tex.width;
            float h = tex.height;
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            // SetNativeSize then resizes the RectTransform to the texture's pixel size unless
            // save_size is set.
            img.sprite = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2());
            if(!save_size)
                img.SetNativeSize();
        }
    }
    //---------------------------------------------------
    public static void RemoveObjectFromAnimator(GameObject gameObject, Animator animator, string current_anim=null)
    {
        Transform parent = gameObject.transform.parent;
        // The object is detached before Rebind so the animator stops binding to it. Afterwards the
        // playback point is restored either by replaying current_anim on layer 0 at the saved
        // normalized time or by resetting playbackTime.
        gameObject.transform.parent = null;
        float playbackTime = animator.playbackTime;
        float time = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        animator.Rebind();
        if (current_anim != null)
            animator.Play(current_anim, 0, time);
        else
            animator.playbackTime = playbackTime;
        gameObject.transform.parent = parent;
    }
    //-------------------------------------------------
    public static Vector2 RandomVector(float p1, float p2)
    {
        // The x and y components are drawn independently from the same range.
        return new Vector2(Random.Range(p1, p2), Random.Range(p1, p2));
    }
    //--------------------------------------------------
    public static void DetachParticles(GameObject obj)
    {
        ParticleSystem particles = obj.GetComponentInChildren<ParticleSystem>();
        Vector3 scale = particles.transform.localScale;
        // The first particle system is moved under the stage's trash container, keeping its local
        // scale value, so it outlives obj. Stop lets live particles finish, and the object is
        // destroyed after 3 seconds.
        particles.transform.parent = Stage.m_inst.m_trash_container.transform;
        particles.transform.localScale = scale;
        particles.Stop();
        Destroy(particles.gameObject, 3f);
    }

    //-----------------------------------------------------
    public static void QuitApplication()
    {
        // In the Unity editor this call is ignored.
        Application.Quit();
    }
}
