/*
 * Exercises the game's audio master against a scene built by hand: eight channel objects, each
 * holding an AudioSource with a one-second clip, under an object with the master's name. Each test
 * builds that tree through Master, then calls methods on the component, advances frames with the
 * base class's Frames helper and reads back playing flags and AudioSource volumes found by object
 * name. Several volumes are checked only after a frame passes, so the order of calls and Frames
 * steps within a test matters.
 */
using System.Linq;
using System.Reflection;
using LocalSystem;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
	/// <summary>
	/// At 1000 samples per second, a clip of s seconds needs s*1000 samples, so Clip(1) is 1000
	/// samples and Clip(10) is 10000.
	/// </summary>
	static AudioClip Clip(float s)
	{
		return AudioClip.Create("c", (int)(s * 1000), 1, 1000, false);
	}

	static AppAudioMasterComponent Master()
	{
		GameObject root = new GameObject(AppAudioMasterComponent.AppAudioMasterName);
		// The channel objects are named "Audio" plus the channel name, and Src finds sources by
		// these full names, such as AudioBGM00. That gives three SE channels, one jingle, two BGM
		// and two ambience channels.
		foreach (string n in new[] { "SE00", "SE01", "SE02", "JNG00", "BGM00", "BGM01", "AMB00", "AMB01" }) {
			GameObject c = new GameObject("Audio" + n);
			c.transform.parent = root.transform;
			c.AddComponent<AudioSource>().clip = Clip(1);
		}
		root.AddComponent<AppAudioMasterComponent>();
		Frames(1);
		return AppAudioMasterComponent.TryLoad();
	}

	static AudioSource Src(string name)
	{
		return GameObject.Find(name).GetComponent<AudioSource>();
	}

	static UserData Ud(bool on)
	{
		// Only SoundOnFlg is set; the config tests expect every source at volume 1 when it is on
		// and 0 when it is off.
		UserData ud = new UserData();
		ud.SoundOnFlg = on;
		return ud;
	}

	[Fact]
	public void PlayBgmStopsOthersAndChangeRestores()
	{
		AppAudioMasterComponent m = Master();
		m.PlayBGM(0);
		m.PlayBGM(1);
		Assert.False(m.IsPlayingBGM(0));
		Assert.True(m.IsPlayingBGM(1));
		// ChangeMapBGM is expected to switch from BGM 1 to channel 0 as the map music, and
		// RestoreBGM to bring back BGM 1, which was playing before.
		m.ChangeMapBGM(Ud(true));
		Assert.True(m.IsPlayingBGM(0) && m.IsPlayingMapBGM());
		Assert.False(m.IsPlayingBGM(1));
		m.RestoreBGM();
		Assert.True(m.IsPlayingBGM(1));
		Assert.False(m.IsPlayingBGM(0));
	}

	[Fact]
	public void FadeOutBgmReachesSilenceAndLaterBgmHasConfigVolume()
	{
		AppAudioMasterComponent m = Master();
		m.PlayBGM(0);
		m.FadeOutBGM(0);
		// After 21 frames the fade is expected to be at zero. A later PlayBGM must set the volume
		// back to the configured 1 within two frames, not keep the faded value.
		Frames(21);
		Assert.Equal(0f, Src("AudioBGM00").volume);
		m.PlayBGM(0);
		Frames(2);
		Assert.Equal(1f, Src("AudioBGM00").volume);
	}

	[Fact]
	public void FadedOutBgmStaysStoppedAndSilentThroughAJingle()
	{
		AppAudioMasterComponent m = Master();
		m.PlayBGM(0);
		m.FadeOutBGM(0);
		Frames(25);
		Assert.False(m.IsPlayingBGM(0));
		// A jingle that holds the BGM down must not restart a BGM that was faded out before it,
		// neither while the jingle plays (5 frames in) nor long after (75 frames in).
		m.PlayJNGStopBgm(0);
		foreach (int frames in new[] { 5, 70 }) {
			Frames(frames);
			Assert.False(m.IsPlayingBGM(0));
			Assert.Equal(0f, Src("AudioBGM00").volume);
		}
	}

	[Fact]
	public void PauseDuringJngStopBgmGivesBgmFullVolumeAfterIt()
	{
		AppAudioMasterComponent m = Master();
		m.PlayBGM(0);
		m.PlayJNGStopBgm(0);
		Frames(3);
		// The pause falls while the jingle holds the BGM down. After the cancel, the test expects
		// full volume both on this channel and on the next BGM started.
		m.PauseBGM();
		Frames(70);
		m.CancelPauseBGM();
		Frames(1);
		Assert.True(m.IsPlayingBGM(0));
		Assert.Equal(1f, Src("AudioBGM00").volume);
		m.PlayBGM(1);
		Frames(1);
		Assert.Equal(1f, Src("AudioBGM01").volume);
	}

	[Fact]
	public void PauseStopsAndCancelResumesBgmAndAmbience()
	{
		AppAudioMasterComponent m = Master();
		m.PlayAMB(0);
		// Starting ambience 1 stops ambience 0, as with BGM. Pause and cancel must stop and then
		// resume both the BGM and the current ambience.
		m.PlayAMB(1);
		Assert.False(m.IsPlayingAMB(0));
		m.PlayBGM(1);
		m.PauseBGM();
		Assert.False(m.IsPlayingBGM(1) || m.IsPlayingAMB(1));
		m.CancelPauseBGM();
		Assert.True(m.IsPlayingBGM(1) && m.IsPlayingAMB(1));
		Assert.Equal(1, m.GetCurrentAMB());
		m.StopAmb(1);
		Assert.False(m.IsPlayingAMB(1));
	}

	[Fact]
	public void IndexesOutOfRangeDoNothing()
	{
		AppAudioMasterComponent m = Master();
		m.PlayBGM(0);
		m.PlayAMB(0);
		// -1 and 9 lie outside every channel list built by Master. Each call must do nothing and
		// must not throw, leaving BGM 0 and AMB 0 playing at volume 1.
		foreach (int i in new[] { -1, 9 }) {
			m.PlayBGM(i);
			m.StopBGM(i);
			m.FadeOutBGM(i);
			m.PlayAMB(i);
			m.StopAmb(i);
			m.PlaySE(i);
			m.PlaySEUwagaki(i);
			m.PlayJNG(i);
			m.PlayJNGStopBgm(i);
			m.FadeOutJNG(i);
			m.PlayAddSE(i);
			Assert.False(m.IsPlayingBGM(i) || m.IsPlayingAMB(i));
		}
		Frames(1);
		Assert.True(m.IsPlayingBGM(0) && m.IsPlayingAMB(0));
		Assert.Equal(1f, Src("AudioBGM00").volume);
	}

	[Fact]
	public void SePlaysItsClipAndUwagakiRestarts()
	{
		AppAudioMasterComponent m = Master();
		m.PlaySE(0);
		Assert.True(m.IsSePlaying(0));
		Assert.False(m.IsSePlaying(1));
		Frames(20);
		// The restart comes 20 frames into the one-second clip. The clip is still playing 20
		// frames after the restart and has ended 31 frames after it.
		m.PlaySEUwagaki(0);
		Frames(20);
		Assert.True(m.IsSePlaying(0));
		Frames(11);
		Assert.False(m.IsSePlaying(0));
	}

	[Fact]
	public void JngStopBgmHalvesBgmUntilASecondAfterIt()
	{
		AppAudioMasterComponent m = Master();
		m.PlayBGM(0);
		// The BGM volume is halved at once. The jingle has ended 51 frames in, yet the half volume
		// still holds then and returns to 1 only by frame 66.
		m.PlayJNGStopBgm(0);
		Frames(1);
		Assert.True(m.IsJngPlaying(0));
		Assert.Equal(0.5f, Src("AudioBGM00").volume);
		Frames(50);
		Assert.False(m.IsJngPlaying(0));
		Assert.Equal(0.5f, Src("AudioBGM00").volume);
		Frames(15);
		Assert.Equal(1f, Src("AudioBGM00").volume);
	}

	[Fact]
	public void FadeOutJngStopsInSilenceAndPlayJngRestoresVolume()
	{
		AppAudioMasterComponent m = Master();
		// With a ten-second jingle, only the fade, not the clip's end, can stop it within the 103
		// frames.
		Src("AudioJNG00").clip = Clip(10);
		m.PlayJNG(0);
		m.FadeOutJNG(0);
		Frames(103);
		Assert.Equal(0f, Src("AudioJNG00").volume);
		Assert.False(m.IsJngPlaying(0));
		m.PlayJNG(0);
		Frames(2);
		Assert.True(m.IsJngPlaying(0));
		Assert.Equal(1f, Src("AudioJNG00").volume);
	}

	[Fact]
	public void AddSeLoadsAtSeVolumeAndPlays()
	{
		AppAudioMasterComponent m = Master();
		// With sound off, the AddSE slot loaded afterwards must take the SE volume of 0, not 1.
		// Slot 1 is never loaded, so its PlayAddSE must not throw or keep slot 2 from playing.
		m.SetVolumeFromConfig(Ud(false));
		Frames(1);
		m.LoadAddSe(2, Clip(1));
		m.PlayAddSE(1);
		m.PlayAddSE(2);
		Assert.True(Src("AddSE02").isPlaying);
		Assert.Equal(0f, Src("AddSE02").volume);
	}

	[Fact]
	public void ShortcutsPlayTheirIndexZeroOrOne()
	{
		AppAudioMasterComponent m = Master();
		m.LoadAddSe(0, Clip(1));
		m.PlaySe00();
		m.PlaySe01();
		m.PlayJingle00();
		m.PlayAddTestSe();
		m.PlayBgm00();
		Assert.True(m.IsSePlaying(0) && m.IsSePlaying(1) && m.IsJngPlaying(0) && Src("AddSE00").isPlaying);
		Assert.True(m.IsPlayingBgm00());
		m.FadeOutBgm00();
		// One FadeOutBgm00 call is expected to take a single step of 0.05 at once, from 1 to 0.95,
		// compared to three decimal places.
		Assert.Equal(0.95f, Src("AudioBGM00").volume, 3);
		m.StopBgm00();
		Assert.False(m.IsPlayingBgm00());
	}

	[Fact]
	public void JumpSePlaysAtMostFourUntilTheyEnd()
	{
		AppAudioMasterComponent m = Master();
		// aciJump is private, so reflection reads the jump sound's pool: playingList holds the
		// sounds in use and stockList the free ones.
		AudioClipInfo aci = (AudioClipInfo)typeof(AppAudioMasterComponent).GetField("aciJump", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);
		// Five calls go against a pool of four: by the fifth call stockList is empty, so
		// playingList stays at four.
		for (int i = 0; i < 5; i++) {
			m.PlayJumpSE();
		}
		Assert.True(m.IsSePlaying(1));
		Assert.Equal(4, aci.playingList.Count);
		Assert.Empty(aci.stockList);
		// After 31 frames the one-second clips have ended and all four are back in stockList, so a
		// new call plays again.
		Frames(31);
		Assert.False(m.IsSePlaying(1));
		Assert.Empty(aci.playingList);
		Assert.Equal(4, aci.stockList.Count);
		m.PlayJumpSE();
		Assert.True(m.IsSePlaying(1));
	}

	[Fact]
	public void StopSeAllStopsEverySe()
	{
		AppAudioMasterComponent m = Master();
		for (int i = 0; i < 3; i++) {
			m.PlaySE(i);
		}
		m.PlayJumpSE();
		m.StopSeAll();
		for (int i = 0; i < 3; i++) {
			Assert.False(m.IsSePlaying(i));
		}
	}

	[Fact]
	public void SoundConfigSetsEverySourceFromNextFrameAndSetVolBgmLasts()
	{
		AppAudioMasterComponent m = Master();
		m.LoadAddSe(0, Clip(1));
		AudioSource[] all = m.GetComponentsInChildren<AudioSource>();
		// Nine sources: the eight channels plus AddSE00, made by LoadAddSe.
		Assert.Equal(9, all.Length);
		// The test goes off, then on: each setting must reach every source by the next frame.
		foreach (bool on in new[] { false, true }) {
			m.SetVolumeFromConfig(Ud(on));
			Frames(1);
			Assert.All(all, s => Assert.Equal(on ? 1f : 0f, s.volume));
		}
		m.PlayBGM(1);
		// The 0.3 set on the playing BGM must survive the config two frames later. Once the
		// channel is stopped, a new SetVolBgm leaves it at 0.3.
		m.SetVolBgm(Ud(true), 0.3f);
		Frames(2);
		Assert.True(m.IsPlayingBGM(1));
		Assert.Equal(0.3f, Src("AudioBGM01").volume);
		m.StopBGM(1);
		m.SetVolBgm(Ud(true), 0.5f);
		Assert.Equal(0.3f, Src("AudioBGM01").volume);
	}
}
