using Xunit;

public class LoadingTests {
	[Fact]
	public void StartLoadsTheFirstCell() {
		ScenarioManager sm = Play.NewGame();
		Assert.Equal(56, sm.current_cell);
		Assert.False(MainActivity.getInstance().b_ini_menu);
	}
}
