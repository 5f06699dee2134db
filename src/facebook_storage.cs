/// <summary>
/// Facebook state kept across scenes: b_init_called is set once gui_menu has called FB.Init.
/// </summary>
public static class facebook_storage
{
    public static bool b_init_called;
}
