/*
 * Boot state that touches the Facebook and analytics accessors to create them, reports the boot,
 * and switches to the main menu.
 */
using UnityEngine;

public class BootState : AGameState
{
    // Use this for initialization
    public override void Begin()
    {
        if(facebookLoginManger)
        {
            Debug.Log("Create Facebook");
        }
        if(googleAnalytics)
        {
            Debug.Log("Create Google");
        }
        GoogleAnalyticsTre.Boot();
        ChangeState<MainMenuState>();
    }
}
