// Runs MainMenu in the example's scene through the stand-in's frames. The tests share the
// engine's static state, so they all stay in this one class, which xunit runs one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	readonly MainMenu menu;

	/// <summary>
	/// Each test starts with no saved prefs file, an empty effect list and a freshly built scene.
	/// MainMenu's Start therefore runs on the test's first Host.Frame, reading prefs that start
	/// empty.
	/// </summary>
	public MainMenuTests()
	{
		File.Delete("playerprefs.txt");
		Host.Effects.Clear();
		menu = Program.BuildScene();
	}

	static AudioSource BgSound => GameObject.Find("BgSound").GetComponent<AudioSource>();
	static bool IsShown(string name) => Host.Drawn.Any(d => d.name == name);
	/// <summary>
	/// Rounds the duration to whole 0.02 s frames, so 3.1 s gives 155 frames and 0.04 s gives 2.
	/// </summary>
	static void Frames(float seconds) { for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Host.Frame(); }
	// The input is handled in the next frame, and the frame after it shows the result.
	static void Press(KeyCode key) { Host.Key = key; Frames(0.04f); }
	static void Click(float x, float y) { Host.Click = new Vector2(x, y); Frames(0.04f); }
	/// <summary>
	/// Clicks the centre of the single element drawn under this name in the last frame. Single
	/// throws if it was not drawn or was drawn twice.
	/// </summary>
	static void Click(string name)
	{
		var rect = Host.Drawn.Single(d => d.name == name).rect;
		Click(rect.x + rect.width / 2, rect.y + rect.height / 2);
	}
	/// <summary>
	/// The first frame draws btnSetting so it can be clicked. The 3 s wait lets btnHelp appear, and
	/// clearing effects leaves only what the test's own actions cause.
	/// </summary>
	static void OpenSettings() { Host.Frame(); Click("btnSetting"); Frames(3); Host.Effects.Clear(); }

	[Fact]
	public void FirstStart_SavesSoundAndMusicOn_AndShowsTheirOnIcons()
	{
		OpenSettings();
		Assert.Equal("ON", PlayerPrefs.GetString(Constants.SOUND));
		Assert.Equal("ON", PlayerPrefs.GetString(Constants.MUSIC));
		Assert.True(IsShown("soundOn") && IsShown("musicOn"));
		Assert.False(BgSound.mute);
	}

	[Theory]
	[InlineData(Constants.SOUND)]
	[InlineData(Constants.MUSIC)]
	public void Start_WithEitherKeyMissing_SetsBothOn(string savedKey)
	{
		// Only one key is saved before Start runs, and both must end up ON, so a lone saved OFF is
		// not kept.
		PlayerPrefs.SetString(savedKey, "OFF");
		Host.Frame();
		Assert.Equal("ON", PlayerPrefs.GetString(Constants.SOUND));
		Assert.Equal("ON", PlayerPrefs.GetString(Constants.MUSIC));
	}

	[Fact]
	public void Start_WithMusicSavedOff_MutesBgSound_AndShowsMusicOff()
	{
		PlayerPrefs.SetString(Constants.SOUND, "ON");
		PlayerPrefs.SetString(Constants.MUSIC, "OFF");
		OpenSettings();
		Assert.True(BgSound.mute);
		Assert.True(IsShown("musicOff"));
	}

	[Fact]
	public void SettingsButton_PlaysClick_SlidesPanelOpen_AndClosesOnSecondClick()
	{
		Host.Frame();
		Click("btnSetting");
		Assert.Equal(new[] { "played buttonClick" }, Host.Effects);
		Assert.True(IsShown("settingBg"));
		// A click at a fixed point while the panel is still sliding in must show neither btnHelp
		// nor the help texture. btnHelp appears only after 3 more seconds.
		Click(440, 68);
		Assert.False(IsShown("btnHelp") || IsShown("helpTex"));
		Frames(3);
		Assert.True(IsShown("btnHelp"));
		Click("btnSetting");
		Assert.False(IsShown("settingBg"));
	}

	[Fact]
	public void SoundToggle_FlipsSound_AndClicksOnlyWhenSwitchedBackOn()
	{
		OpenSettings();
		Click("soundOn");
		Assert.Equal("OFF", PlayerPrefs.GetString(Constants.SOUND));
		Assert.True(IsShown("soundOff"));
		Click("musicOn");
		// OpenSettings cleared the effects, so this also shows that switching sound off and then
		// clicking musicOn played no click.
		Assert.Empty(Host.Effects);
		Click("soundOff");
		Assert.Equal("ON", PlayerPrefs.GetString(Constants.SOUND));
		Assert.True(IsShown("soundOn"));
		Assert.Equal(new[] { "played buttonClick" }, Host.Effects);
	}

	[Fact]
	public void MusicToggle_MutesBgSound_AndSurvivesARestart()
	{
		OpenSettings();
		Click("musicOn");
		Assert.Equal("OFF", PlayerPrefs.GetString(Constants.MUSIC));
		Assert.True(IsShown("musicOff") && BgSound.mute);
		// Rebuilding clears Host.Scene and starts a new MainMenu while playerprefs.txt stays on
		// disk. The muted music must therefore come back from the saved OFF value.
		Program.BuildScene();
		OpenSettings();
		Assert.True(IsShown("musicOff") && BgSound.mute);
		Click("musicOff");
		Assert.Equal("ON", PlayerPrefs.GetString(Constants.MUSIC));
		Assert.True(IsShown("musicOn") && !BgSound.mute);
	}

	[Fact]
	public void Help_ShowsScrolledHelp_DisablesMenu_AndCloses()
	{
		OpenSettings();
		Click("btnHelp");
		Assert.Equal("1", PlayerPrefs.GetString("ShowUnityAd"));
		var help = Host.Drawn.Single(d => d.name == "help").rect;
		// Place clips every drawn rect to the open group or scroll view and to the 1280x800
		// screen, so the 1200x1600 help texture shows smaller.
		Assert.True(help.width < menu.help.width && help.height < menu.help.height);
		Click("btnTargetMode");
		Assert.False(IsShown("loadingBg"));
		// While help is open, the mode buttons are drawn with GUI.enabled off, so Pressed ignores
		// the click and no loading starts.
		Assert.False(Host.Drawn.Single(d => d.name == "btnTargetMode").enabled);
		Click("emptyStyle");
		Assert.False(IsShown("helpTex"));
		Assert.True(Host.Drawn.Single(d => d.name == "btnTargetMode").enabled);
	}

	[Theory]
	[InlineData("btnTargetMode", "TargetMode")]
	[InlineData("btnRandomMode", "RandomMode")]
	[InlineData("btnTimeAttack", "TimeAttackMode")]
	public void Mode_ShowsCyclingLoader_ThenLoadsGamePlayAfter3Seconds(string button, string mode)
	{
		Host.Frame();
		Click(button);
		Assert.Equal(mode, Constants.CURRENT_MODE);
		Assert.Equal("1", PlayerPrefs.GetString("ShowAdmob"));
		Assert.Equal(new[] { "played buttonClick" }, Host.Effects);
		// The query is lazy: the 12 frames run only when Order() enumerates it, and each takes the
		// name of the last element drawn. Sorted comparison checks that Loader/1 through Loader/12
		// each appear once, whatever the starting image.
		var loaderFrames = Enumerable.Range(0, 12).Select(_ => { Host.Frame(); return Host.Drawn.Last().name; });
		Assert.Equal(Enumerable.Range(1, 12).Select(i => "Loader/" + i).Order(), loaderFrames.Order());
		Assert.True(IsShown("loadingBg"));
		// Since the click, 2 + 12 + 125 frames of 0.02 s come to about 2.78 s, short of 3 s. The
		// next 15 frames bring it to about 3.08 s.
		Frames(2.5f);
		Assert.DoesNotContain("loaded Game Play", Host.Effects);
		Frames(0.3f);
		Assert.Contains("loaded Game Play", Host.Effects);
	}

	[Fact]
	public void QuitDialog_OpensOnEscape_ClosesOnBtnQuit2_AndQuitsOnBtnQuit()
	{
		// Input.GetKeyUp sees the key only during the next frame, and Press runs two frames so the
		// dialog is drawn by the second.
		Press(KeyCode.Escape);
		Assert.True(IsShown("quit_bg"));
		Assert.Equal(new[] { "played buttonClick" }, Host.Effects);
		Click("btnQuit2");
		Assert.False(IsShown("quit_bg"));
		Press(KeyCode.Escape);
		Click("btnQuit");
		Assert.Equal("quit", Host.Effects.Last());
	}

	[Fact]
	public void QuitDialog_PromotesAnotherGameEvery3Seconds_AndOpensItsLink()
	{
		Press(KeyCode.Escape);
		// The last element drawn is taken as the promoted game's icon. After 3.1 s a different
		// icon must be the last drawn.
		var promoted = Host.Drawn.Last().name;
		Frames(3.1f);
		Assert.NotEqual(promoted, Host.Drawn.Last().name);
		promoted = Host.Drawn.Last().name;
		Click(promoted);
		Assert.Equal("opened https://example.com/" + promoted, Host.Effects.Last());
	}

	[Fact]
	public void QuitDialog_WithOneGameIcon_KeepsPromotingIt()
	{
		// With one icon left, promotion after 3.1 s must still show game1.
		menu.gameIcons = menu.gameIcons.Take(1).ToArray();
		Press(KeyCode.Escape);
		Frames(3.1f);
		Assert.Equal("game1", Host.Drawn.Last().name);
	}

	[Fact]
	public void MoreGames_OpensTheDevelopersStorePage()
	{
		Host.Frame();
		Click("btnTryMe");
		// Single requires exactly one effect, the store page, with no click sound recorded.
		Assert.StartsWith("opened https://play.google.com/store/apps/developer?id=", Host.Effects.Single());
	}
}
