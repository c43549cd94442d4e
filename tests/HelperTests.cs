/*
 * Tests check the helper components that lay out and drive the scene: camera aiming and fitting,
 * the viewport following its corner objects, the ball resting on the table, menu and label layout,
 * ad placement sizes, the tablet banner, translation, platform-specific removals, screenshot mode
 * and child removal. Each test launches through Launch and reads positions, sizes or flags after
 * frames have run. The screen is 1280 by 720 unless a test changes it, and the tablet test puts
 * those values back in a finally block because Screen is static and shared by every later test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests {
	/// <summary>
	/// Projects the component's world position through the scene camera into screen pixels.
	/// </summary>
	static Vector3 screenPoint(Scene scene, Component c) {
		return scene.cam.WorldToScreenPoint(c.transform.position);
	}

	[Fact]
	public void TheCameraAimsFitsMovesOnAWinAndTheViewportFollowsItsCorners() {
		var scene = Launch.Play();
		var focus = scene.Get<CamFocus>();
		Vector3 aim = screenPoint(scene, focus.lookAt.transform);
		// The look-at point lands at the centre of a 1280 by 720 screen, (640, 360), within one
		// pixel.
		Assert.InRange(aim.x, 639f, 641f);
		Assert.InRange(aim.y, 359f, 361f);
		// The farthest object from the centre is between 600 and 640 pixels out horizontally:
		// inside the half width of 640 but filling most of it.
		float widest = focus.gs.Max(g => Math.Abs(screenPoint(scene, g.transform).x - 640));
		Assert.InRange(widest, 600f, 640f);

		Vector3 start = scene.cam.transform.position, target = focus.lookAt.transform.position;
		scene.Tap(Launch.BallCup(scene));
		scene.Run("wait 1");
		// After a win, the camera ends at least 15% closer to the look-at point than it started.
		Assert.True((scene.cam.transform.position - target).magnitude < (start - target).magnitude * 0.85f);
		scene.Run("Game.onNext");
		scene.Run("wait 1");
		Assert.Equal(start, scene.cam.transform.position);

		var viewport = scene.Get<UIViewport>();
		Rect before = viewport.GetComponent<Camera>().rect;
		// Moving the top-left corner 0.3 to the left must widen the camera rect and lower its x,
		// to the corner's screen x divided by the screen width.
		viewport.topLeft.localPosition += new Vector3(-0.3f, 0, 0);
		Host.Frame();
		Rect after = viewport.GetComponent<Camera>().rect;
		Assert.True(after.x < before.x && after.width > before.width);
		Assert.Equal(scene.cam.WorldToScreenPoint(viewport.topLeft.position).x / Screen.width, after.x, 4);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheBallRestsOnTheTable() {
		var scene = Launch.Play();
		var ball = scene.game.b.transform;
		// Lifted by 0.7, the ball is back at height 0 (to 3 places) after a single frame.
		ball.localPosition += Vector3.up * 0.7f;
		Host.Frame();
		Assert.Equal(0, ball.position.y, 3);
	}

	[Fact]
	public void TheInterfaceLaysItselfOut() {
		var scene = Launch.Start();
		scene.Run("wait 1");
		var menu = scene.Get<AlignedLeft>().transform;
		// The four menu entries are spaced 180 apart and centred on 0.
		Assert.Equal(new[] { 270f, 90f, -90f, -270f }, Enumerable.Range(0, 4).Select(i => menu.GetChild(i).localPosition.y));
		Assert.Equal(new Vector3(1280, 720, 1), scene.Get<FullScreen>().transform.localScale);

		scene.Run("GameFlow.OnclickSettings");
		scene.Run("wait 1");
		scene.Run("GameFlow.OnClickAbout");
		scene.Run("wait 1");
		var about = scene.Get<TextW>().GetComponent<UILabel>();
		Assert.Equal(UILabel.Overflow.ResizeHeight, about.overflowMethod);

		scene.Run("key Escape");
		scene.Run("wait 1");
		scene.Run("key Escape");
		scene.Run("wait 1");
		scene.Run("GameFlow.OnPlay");
		scene.Run("wait 1");
		scene.Run("facebookUI.onYes");
		scene.Run("wait 1");
		var drag = scene.Get<StopDragIfNeeded>();
		Assert.True(drag.uid.enabled);
		// Hiding the scroll bar (alpha 0) disables the drag on the next frame.
		drag.scrollBar.alpha = 0;
		Host.Frame();
		Assert.False(drag.uid.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AdPlacesAndTheGameOverTitleFitTheScreen() {
		// Level 3 with one life saved: the game continues, and one wrong pick later the game over
		// square ad is shown.
		var scene = Launch.Continued(Launch.Prefs("{\"currentlvl\":3,\"currentlifes\":1}"));
		var banner = scene.All<AdSize>()[0].GetComponent<UISprite>();
		Assert.Equal(110, banner.height);
		Assert.Equal(1280, banner.width);

		Launch.Pick(scene, false);
		scene.Run("wait 6");
		var square = scene.All<AdSize>()[1].GetComponent<UISprite>();
		Assert.Equal(600, square.height);
		Assert.Equal(0.5f, scene.Get<SquareSize>().GetComponent<UIStretch>().relativeSize.x, 3);
		Assert.InRange(scene.Get<ScaleToOne>().transform.localScale.x, 1f, 1.01f);
	}

	[Fact]
	public void OnATabletTheBannerBecomesASmartBanner() {
		Screen.width = 1920;
		Screen.height = 1200;
		try {
			var scene = Launch.Play();
			var banner = scene.All<AdSize>()[0];
			Assert.Equal(PluginProps.AdType.SMARTBANNER, banner.adType);
			// On a 1920 by 1200 screen the banner becomes a smart banner 108 high.
			Assert.Equal(108, banner.GetComponent<UISprite>().height);
			Assert.True(ELLEDEX.Common.isTablet());
		} finally {
			Screen.width = 1280;
			Screen.height = 720;
		}
		Assert.False(ELLEDEX.Common.isTablet());
	}

	[Fact]
	public void LabelsAreTranslatedOnTheFirstFrame() {
		var scene = Launch.Start();
		var labels = scene.Get<TranslationCCText>();
		// After the first frame the translator has disabled itself and the label already holds its
		// text.
		Assert.False(labels.enabled);
		Assert.Equal("Find the Ball", labels.labels[0].lbl.text);
	}

	[Fact]
	public void PlatformObjectsAreRemovedWhereListed() {
		var scene = Launch.Start();
		scene.Run("wait 1");
		Assert.Null(scene.Get<plateformSpecific>());
		var googlePlay = scene.Get<AmazonKiller>();
		Assert.Null(googlePlay);
		Assert.Contains(scene.Get<AlignedLeft>().transform.Cast<Transform>(), t => t.name == "Google Play button");

		// The static flag is reset in finally so that later launches are not seen as Amazon
		// builds.
		AndroidPlugin.Core.amazon = true;
		try {
			scene = Launch.Start();
			scene.Run("wait 1");
			Assert.DoesNotContain(scene.Get<AlignedLeft>().transform.Cast<Transform>(), t => t.name == "Google Play button");
			Assert.False(PluginScript.Instance.signedIn);
		} finally {
			AndroidPlugin.Core.amazon = false;
		}
	}

	[Fact]
	public void ScreenshotModeTakesOneScreenshotPerBallAfterTheFirst() {
		string was = Directory.GetCurrentDirectory();
		// Screenshots are written to the current directory, so a fresh temporary directory is used
		// and only its .jpg files are counted.
		Directory.SetCurrentDirectory(Path.GetDirectoryName(Launch.NewPrefs()));
		try {
			Launch.Start(screenshot: true);
			Host.Run(10);
			var shots = Directory.GetFiles(".", "*.jpg").Select(Path.GetFileName).OrderBy(f => f);
			// Ten seconds of screenshot mode give one shot per ball after the first: two files.
			Assert.Equal(new[] { "achievment_ball1.jpg", "achievment_ball2.jpg" }, shots);
		} finally {
			Directory.SetCurrentDirectory(was);
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void KillingAnObjectsChildrenRemovesThemAll() {
		var scene = Launch.Start();
		var menu = scene.Get<AlignedLeft>().gameObject;
		ELLEDEX.Common.killGameObjectChildren(menu);
		Assert.Equal(0, menu.transform.childCount);
	}
}
