using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void Level1Wins()
    {
        StartGame();
        DrawToHome();
        Send(3);
        Host.Wait(3);
        Assert.NotNull(Window<WinView>());
    }
}
