using System.Linq;
using UnityEngine;
using Xunit;

namespace Devildom.Tests
{
	public class SoundTests
	{
		// The background source now holding that track (AudioManager keeps two: the normal one and the boss one).
		static AudioSource Track(string clip) {
			return AudioManager.Instance.GetComponents<AudioSource>().FirstOrDefault(a => a.clip != null && a.clip.name == "devildom/Audio/" + clip);
		}

		static int Played(string clip) {
			return Host.Sounds.Count(s => s == "devildom/Audio/" + clip);
		}

		// A save past the guide whose tower run starts on floor 5 (a boss floor).
		static void StartOnBossFloor() {
			Game.StartPastGuide(4, superGuideSeen: true);
			Game.Play("enter", "wait 1");
			Game.WalkToTower(1);
			Assert.Equal("第 5 层", Game.Text("Canvas/Level"));
		}

		// City track, tower track, pause and go on keep the tower track (resumed, not restarted), effects on events.
		[Fact]
		public void MusicFollowsThePlaceAndPauseKeepsTheTrack() {
			Game.Start();
			Game.EnterCity();
			Assert.True(Track("main").isPlaying);
			Assert.Equal(0.5f, Track("main").volume);

			Game.WalkToTower(1);
			Assert.True(Track("bgm1").isPlaying);
			Assert.Null(Track("main"));	// the same source took the tower track
			Assert.True(Played("ShowUp") > 0);

			Game.Play("click Canvas/PlayScene/Exit");
			Assert.False(Track("bgm1").isPlaying);
			Game.Play("click Canvas/Pause/GoOn", "wait 1");
			Assert.True(Track("bgm1").isPlaying);
			Assert.Equal(1, Played("bgm1"));

			Game.Play("click Canvas/PlayScene/Exit", "click Canvas/Pause/Exit");
			Assert.Equal(1, Played("finish"));
			Game.Play("click Canvas/Fail1/Exit", "click Canvas/Fail2/Exit", "wait 1");
			Assert.True(Track("main").isPlaying);
			Assert.Equal(0.75f, Track("main").volume);
		}

		// Boss floor: the boss track while the boss is in sight (the tower track waits paused), back when it is out of sight
		// or on the next floor; a pause during the boss track resumes the boss track.
		[Fact]
		public void BossTrackWhileTheBossIsInSight() {
			StartOnBossFloor();
			Assert.True(Track("bgm1").isPlaying);
			Assert.False(Track("bgm2").isPlaying);
			GameManager.Instance.torch = 30;	// sight over the whole floor
			Game.Play("left");
			Assert.True(Track("bgm2").isPlaying);
			Assert.False(Track("bgm1").isPlaying);

			Game.Play("click Canvas/PlayScene/Exit");
			Assert.False(Track("bgm2").isPlaying);
			Game.Play("click Canvas/Pause/GoOn");
			Assert.True(Track("bgm2").isPlaying);
			Assert.False(Track("bgm1").isPlaying);

			GameManager.Instance.torch = 0;
			Game.Play("right");
			Assert.False(Track("bgm2").isPlaying);
			Assert.True(Track("bgm1").isPlaying);
			Assert.Equal(1, Played("bgm1"));

			GameManager.Instance.torch = 30;
			Game.Play("left");
			Assert.True(Track("bgm2").isPlaying);
			GameManager.Instance.Win();	// the floor portal
			Host.Frames(10);
			Assert.Equal("第 6 层", Game.Text("Canvas/Level"));
			Assert.False(Track("bgm2").isPlaying);
			Assert.True(Track("bgm1").isPlaying);
		}

		// An effect sounds when its event happens: a gold-shop buy plays buySuccess; a refused buy (no gold) does not.
		[Fact]
		public void BuyEffectOnlyWhenTheBuyHappens() {
			string save = Game.Start();
			PlayerPrefs.SetInt("devildom_guide", 4);
			PlayerPrefs.SetInt("devildom_gold", 1000);
			PlayerPrefs.Save();
			Game.Start(1, save);
			Game.Play("enter", "wait 1", "left", "left", "left", "left", "left", "up", "left");
			Assert.True(Game.Active("Canvas/GoldShop"));
			Game.Play("click Canvas/GoldShop/Shop1/Buy");
			Assert.Equal(1, Played("buySuccess"));
			Game.Play("click Canvas/GoldShop/Shop1/Buy");
			Assert.True(Game.Active("Canvas/ShopUI"));
			Assert.Equal(1, Played("buySuccess"));
		}
	}
}
