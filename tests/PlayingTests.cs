using System.Linq;
using UnityEngine;
using Xunit;

public class PlayingTests {
	[Fact]
	public void FindingTheBallGoesToTheNextLevel() {
		var scene = Launch.Play();
		var hud = scene.flow.ingameHud;
		Assert.Equal(GameFlow.Screen.Ingame, scene.flow.currentstate);
		Assert.Equal("Level: 1", hud.currentScore.text);
		Assert.All(new[] { hud.life1, hud.life2, hud.life3 }, d => Assert.Equal("SPR_ingame_hud_greendot", d.spriteName));

		scene.Tap(Launch.BallCup(scene));
		scene.Run("wait 1");
		Assert.Equal("Level: 2", hud.currentScore.text);
		Assert.True(hud.playButton.enabled);
		Assert.True(Gobelet.hasBall.transform.localPosition.y > 0.5f);

		scene.Run("Game.onNext");
		Assert.True(scene.game.locked);
		Launch.Shuffled(scene);
		Assert.Equal(1, scene.game.lvl);
		Assert.Empty(Host.errors);
	}
}
