/*
 * Loads the "ExitScreen" resource once, marks it appeared on Start and calls its Delete method two
 * seconds later.
 */
using UnityEngine;

public class ExitScreen : screen_base
{
    public override void Start()
    {
        base.Start();
        Appeared();
        Invoke("Delete", 2f);
    }
    public static void Create()
    {
        Helper.CreateFromResourcesOnce<ExitScreen>("ExitScreen");
    }
}
