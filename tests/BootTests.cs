/*
 * A fresh boot lands on the start screen showing Play.
 */
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootShowsTheStartScreen()
	{
		Assert.Equal("StartScreen", Screen);
		Assert.True(Shows("Play"));
	}
}
