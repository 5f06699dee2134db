using Xunit;
public class SmokeTests
{
    [Fact]
    public void Plays()
    {
        Play.Start();
        Play.Do("click PlayButton", "wait 2");
        Figure f = Play.UnderHero()[0];
        int before = Stage.m_score;
        Play.Tap(f);
        Assert.True(Stage.m_score > before);
        Assert.Equal(0, UnityEngine.Engine.Exceptions);
    }
}
