/*
 * Checks that the start screen offers startBtn2 and one ok press reaches the main screen with
 * CastleBtn chosen.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartSceneLeadsByKeysToTheMainScreen()
    {
        Game.Start();
        Assert.Contains("[startBtn2]", Game.Screen);
        Assert.Equal("startBtn2", Game.Chosen);
        Game.Press("ok");
        Assert.Contains("[ShopBtn]", Game.Screen);
        Assert.Equal("CastleBtn", Game.Chosen);
        Assert.Empty(PlayerLoop.Errors);
    }
}
