using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests {
	[Fact]
	public void AFalseSettingIsStoredAsTwoAndSettingTheSameValueWritesNothing() {
		Host.Reset();
		PlayerPrefs.path = Launch.NewPrefs();
		var music = SettingsManager.settingsMusic;
		Assert.True(music.val);

		music.val = false;
		Assert.Equal(2, PlayerPrefs.GetInt("Music"));
		Assert.False(music.val);

		int changes = 0;
		music.onChange += b => changes++;
		File.Delete(PlayerPrefs.path);
		music.val = false;
		Assert.Equal(0, changes);
		Assert.False(File.Exists(PlayerPrefs.path));
	}
}
