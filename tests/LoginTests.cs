using Xunit;

public class LoginTests
{
	[Fact]
	public void LogInLoadsTheGameAndOpensTheMenu()
	{
		using(Game g = Game.Menu())
		{
			Assert.Equal(100, g.manager.gold);
			Assert.Empty(g.Errors);
		}
	}
}
