// The game's features, played as typed input through the scene that the example builds.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test restarts the scene. GameManager's
	/// table and the DCF accounts are static, though, and carry over between tests.
	/// </summary>
	public GameTests()
	{
		Host.Start();
		// The first frame wakes the scene and Player1 instantiates its HUD, which wakes in the
		// second. Both frames' output is discarded, so tests see only changes.
		Run("", "");
	}

	// what the lines print
	static string Run(params string[] lines)
	{
		// Debug.Log and Print both write to Console, and the assembly attribute keeps tests from
		// sharing this output.
		var output = new StringWriter();
		Console.SetOut(output);
		foreach (string line in lines) Host.Run(line);
		return output.ToString();
	}

	/// <summary>
	/// Checks substrings only, in any order.
	/// </summary>
	static void Shows(string output, params string[] expected)
	{
		foreach (string e in expected) Assert.Contains(e, output);
	}

	static Player P(int i) => GameManager.GetPlayer("Player" + i);

	/// <summary>
	/// Aiming up along (0,1,0) misses every player, since they stand along the z axis.
	/// </summary>
	static void AimUp() => Host.Find("Player1", "Camera").transform.rotation = Quaternion.LookRotation(new Vector3(0f, 1f, 0f));

	[Fact]
	public void Fire1ShootsThePlayerInFrontWithTheWeaponsDamage()
	{
		// The pistol's 25 damage leaves 75 of 100, and its 10 rounds drop to 9.
		Shows(Run("Fire1"), "MuzzleFlash plays", "HitEffects: 1", "Ammo: 9");
		Assert.Equal(0.75f, P(2).GetHealthPct());
		// The effect lasts nine more frames without a change, then is gone on the tenth, 1 s after
		// the shot at 0.1 s a frame.
		Assert.DoesNotContain("HitEffects", Run("9"));
		Shows(Run(""), "HitEffects: 0");
	}

	[Fact]
	public void AMissHitsNothingAndNoShotIsFiredWhilePaused()
	{
		AimUp();
		string miss = Run("Fire1", "");
		Assert.Contains("Ammo: 9", miss);
		Assert.DoesNotContain("HitEffects", miss);
		// Once Escape pauses, the shot changes no ammo, so no Ammo line is printed.
		Assert.DoesNotContain("Ammo", Run("Escape", "Fire1", ""));
	}

	[Fact]
	public void AnAutomaticWeaponFiresAtItsRateUntilReleaseOrPause()
	{
		// M equips the Rifle (damage 10), and three hits leave 0.7.
		Run("M", "", "3 Fire1", "3");
		Assert.Equal(0.7f, P(2).GetHealthPct(), 3);
		// Firing stops once Escape pauses, so only two more hits land, giving 0.5.
		Run("Fire1", "Fire1 Escape", "3 Fire1");
		Assert.Equal(0.5f, P(2).GetHealthPct(), 3);
	}

	[Fact]
	public void RReloadsAWeaponThatIsNotFullAfterItsReloadTime()
	{
		// A full weapon does not reload.
		Assert.DoesNotContain("Reloading", Run("R", ""));
		Run("Fire1", "");
		// No shot plays during the reload. Ammo is back to 10 only after the pistol's 1 s reload
		// time has passed.
		string reloading = Run("R", "Fire1", "7");
		Assert.DoesNotContain("plays", reloading);
		Shows(reloading, "Reloading.....");
		Shows(Run("3"), "Ammo: 10");
	}

	[Fact]
	public void AnEmptyWeaponReloadsByItselfAndTheSnipersAnimatorGetsReload()
	{
		AimUp();
		// Two presses go Pistol, Rifle, Sniper in table order, each needing a release frame
		// between.
		Run("M", "", "M", "");
		// Five shots upward empty the sniper's five rounds without hitting anyone.
		Shows(Run("Fire1", "", "Fire1", "", "Fire1", "", "Fire1", "", "Fire1", ""), "L96_Sniper_Rifle(Clone): Reload");
		// Thirty frames cover the sniper's 3 s reload.
		Shows(Run("30"), "Ammo: 5");
	}

	[Fact]
	public void MOrThreeKillsEquipTheNextWeaponFilledAtOnce()
	{
		Shows(Run("M", ""), "WeaponHolder: Rifle(Clone)", "Ammo: 30");
		// M changes only the local player's weapons.
		Assert.Null(Host.Find("Player2", "Camera", "WeaponHolder", "Rifle(Clone)"));
		Assert.False(Host.Find("Player1", "Camera", "WeaponHolder", "Pistol(Clone)").activeSelf);
		// The equipped weapon sits on layer 8, outside the shooting mask.
		Assert.Equal(LayerMask.NameToLayer("Weapon"), Host.Find("Player1", "Camera", "WeaponHolder", "Rifle(Clone)").layer);
		Run("M", "");
		// Each 100-damage sniper shot kills the front player, whose collider is then disabled. The
		// next shot reaches the one behind, and the third kill moves on to the Shotgun.
		Shows(Run("Fire1", "", "Fire1", "", "Fire1", ""), "WeaponHolder: Shotgun(Clone)");
	}

	[Fact]
	public void APlayerDiesAtZeroHealthAndIsNoLongerDamagedOrHit()
	{
		// 60 damage leaves 40 of 100.
		P(2).RpcTakeDamage(60, "Player1");
		Assert.Equal(0.4f, P(2).GetHealthPct(), 3);
		// The second hit clamps health to 0 and kills; the third returns early, so Deaths and
		// Kills stay at 1.
		P(2).RpcTakeDamage(60, "Player1");
		P(2).RpcTakeDamage(60, "Player1");
		Assert.True(P(2).isdead);
		Assert.Equal((1, 1, 0f), (P(2).Deaths, P(1).Kills, P(2).GetHealthPct()));
		// Player2's collider is off, so the shot passes to Player3 behind it.
		Run("Fire1");
		Assert.Equal(0.75f, P(3).GetHealthPct());
	}

	[Fact]
	public void EachKillShowsInTheKillFeed()
	{
		P(3).RpcTakeDamage(100, "Player1");
		// The kill feed item is added at once and shows on the next printout.
		Shows(Run(""), "Killfeed: <b>Player1</b> killed <i>Player3</i>");
	}

	[Fact]
	public void TheHudShowsHealthAndFuelThatBurnsWhileJumpIsHeld()
	{
		// 30 damage leaves Health 0.7.
		P(1).RpcTakeDamage(30, "Player2");
		// Five held frames burn 1 × 0.1 each: 1 − 0.5 = 0.5.
		Shows(Run("5 Jump"), "Health: 0.7", "Fuel: 0.5");
		// One released frame refills 0.3 × 0.1: 0.53.
		Shows(Run(""), "Fuel: 0.53");
	}

	[Fact]
	public void EscapeTogglesThePauseMenu()
	{
		Shows(Run("Escape"), "PauseMenu: shown");
		Assert.True(PauseMenu.isOn);
		// A released frame is needed so Escape reads as pressed again.
		Shows(Run("", "Escape"), "PauseMenu: hidden");
		Assert.False(PauseMenu.isOn);
	}

	[Fact]
	public void HoldingTabShowsARowAPlayerAndLettingGoClearsThem()
	{
		P(2).RpcTakeDamage(100, "Player1");
		// Rows follow GameManager's table, and the killed Player2 shows its death.
		Shows(Run("Tab"), "Scoreboard: Player1 Kills: 1 Deaths: 0 | Player2 Kills: 0 Deaths: 1 | Player3 Kills: 0 Deaths: 0 | Player4 Kills: 0 Deaths: 0");
		Shows(Run(""), "Scoreboard: hidden");
		// Letting go removes the rows from under the Scoreboard.
		Assert.Empty(Host.Find("PlayerUI(Clone)", "Scoreboard").transform);
	}

	[Fact]
	public void Fire2WithTheSniperScopesInAndOut()
	{
		// With the pistol, Fire2 neither scopes nor changes the camera.
		Assert.DoesNotContain("Scope", Run("Fire2", "2"));
		Run("M", "", "M", "");
		// The sniper's Animator prints its bool.
		Shows(Run("Fire2"), "isScoped = True");
		Shows(Run("2"), "Camera: 15", "WeaponCamera: hidden", "Scope: shown");
		// A second Fire2 scopes out, putting the view back to 60.
		Shows(Run("Fire2", "2"), "Camera: 60");
		Run("M", "");
		// After moving past the sniper, Fire2 changes no camera.
		Assert.DoesNotContain("Camera", Run("Fire2", "2"));
	}

	[Fact]
	public void AReloadDropsTheScopeForItsTimeAndDeathDropsIt()
	{
		AimUp();
		// Scoped with the sniper, one shot upward leaves the magazine short so R can reload.
		Run("M", "", "M", "", "Fire2", "2", "Fire1", "");
		Shows(Run("R", ""), "Camera: 60", "Scope: hidden");
		// Thirty-two frames cover the sniper's 3 s reload, after which the scope comes back.
		Shows(Run("32"), "Camera: 15");
		// Dying drops the scope as well.
		P(1).RpcTakeDamage(100, "Player2");
		Shows(Run("2"), "Camera: 60", "Scope: hidden");
	}

	[Fact]
	public void LogInLoadsTheLobbyAndLogOutTheMainMenu()
	{
		// DCF accounts persist between tests, so each test logs in under its own name.
		Shows(Run("UserAccountManager.LogIn alice secret"), "Scene: Lobby");
		Assert.True(UserAccountManager.IsLoggedIn);
		Shows(Run("UserAccountManager.LogOut"), "Scene: MainMenu");
		Assert.False(UserAccountManager.IsLoggedIn);
	}

	[Fact]
	public void SavingSendsTheDataOrLogsTheServicesRefusal()
	{
		Run("UserAccountManager.LogIn bob pw");
		Shows(Run("UserAccountManager.LoggedIn_SaveDataButtonPressed Kills=1/Deaths=0", ""), "Sent Data :)");
		// The same name with a different password is refused by DCF, which logs the failure.
		Run("UserAccountManager.LogIn bob wrong");
		Shows(Run("UserAccountManager.LoggedIn_SaveDataButtonPressed x", ""), "There is some problem with sending data!");
	}

	[Fact]
	public void TheLobbyShowsTheAccountsKillsAndDeathsOrLogsARefusedLoad()
	{
		// A name with no account gives "Error" from DCF, so the lobby logs that it found no data.
		Shows(Run("UserAccountManager.LogIn carol pw", "", ""), "Couldn't get the data!");
		Run("UserAccountManager.LoggedIn_SaveDataButtonPressed Kills=3/Deaths=1", "");
		// After the save, DataSplitter reads 3 and 1 from "Kills=3/Deaths=1" for Stats.
		Shows(Run("UserAccountManager.LogIn carol pw", "", ""), "Stats: 3 Kills 1 Deaths");
	}
}
