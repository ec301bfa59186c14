/*
 * Clicks through every main-menu button and checks which scene each one loads. Test
 * parallelization is disabled for the assembly, so tests that share one live scene run one at a
 * time.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    [Fact]
    public void EachMenuButtonLoadsItsLevel()
    {
        Host.Load("mainmenu");
        // The buttons are clicked in this order, returning to the main menu after each submenu and
        // starting the game last.
        foreach (var (button, level) in new[] { ("openlevels", "levels"), ("returntomenu", "mainmenu"),
            ("opencontrols", "controls"), ("returntomenu", "mainmenu"), ("opencredits", "credits"),
            ("returntomenu", "mainmenu"), ("run_game", "Photon_test") })
        {
            Host.Run("click " + button);
            Assert.Equal(level, Host.scene);
        }
    }
}
