/*
 * A menu screen: confirming quits the application, and cancelling returns to the main menu.
 */
using UnityEngine;

public class ExitFromGameController : MenuScreen
{
    public override void Confirm()
    {
        Application.Quit();
    }

    public override void Cancel()
    {
        Close();
        The.gameUI.OpenMainMenu();
    }
}
