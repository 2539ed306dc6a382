/*
 * Tests voice announcements and the anti-aircraft radar in a battle started with a chosen
 * language. Line reports the voice clip now set on the shared 2D voice source, so tests set that
 * clip to null before an action to tell whether it played a new line. Plane creates an enemy or
 * friendly plane at an exact straight-line distance from the player's ship, and the radar tests
 * then check flak sound, the tracked-enemy count and aim of the secondary guns.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class VoiceRadarTests
{
	private static Ship Player { get { return GamePlayShipsManager.Instance.GetPlayerShip(); } }
	private static Ship Enemy(int i) { return GamePlayShipsManager.Instance.GetEnemyTeamShip(i); }
	private static AudioSource Voice { get { return EngineHost.Get<AudioSource>(Sound2DManager.Instance, "mVoice"); } }
	/// <summary>
	/// Trailing '1' and '2' characters are trimmed so variants compare equal, e.g. "Flooding2"
	/// reads as "Flooding"; no clip reads as "".
	/// </summary>
	private static string Line { get { return Voice.clip == null ? "" : Voice.clip.name.TrimEnd('1', '2'); } }
	private static AudioSource Flak { get { return EngineHost.Get<AudioSource>(Player.GetShipSounds(), "mFlakFire"); } }
	private static AirSpaceRadar Radar { get { return Player.GetComponent<AirSpaceRadar>(); } }

	private static void Battle(Language language)
	{
		TestScenes.Reset();
		SavedData.Instance.SetInt(SaveKeys.GetLanguage(), (int)language);
		Program.StartBattle();
		EngineHost.RunFrames(3);
	}

	/// <summary>
	/// Deals the given share of total HP from the first enemy, truncated to int.
	/// </summary>
	private static void Hurt(float share) { Player.OnHit(Enemy(0), ShipWeaponType.MainGun, (int)(Player.GetTotalHP() * share), Vector3.zero); }
	private static void Kill(Ship ship, Ship by) { ship.OnHit(by, ShipWeaponType.MainGun, 1000000, Vector3.zero); }

	/// <summary>An enemy plane at the given distance from the player's ship, at the given height above the sea.</summary>
	private static InAirWarplaneInstance Plane(InAirWarplaneType type, ShipTeam team, float distance, float height = 300f)
	{
		GameObject go = new GameObject("Plane");
		// Kept inactive while type and team are set, so the component sees them once it is
		// activated.
		go.SetActive(false);
		InAirWarplaneInstance plane = go.AddComponent<InAirWarplaneInstance>();
		EngineHost.Set(plane, "mType", type);
		EngineHost.Set(plane, "mTeam", team);
		Vector3 ship = Player.transform.position;
		// Uses the horizontal leg so the straight-line distance is exact: distance 500 at height
		// 300 over a ship at y 0 gives an x offset of 400. Distance must be at least the height
		// difference.
		go.transform.position = new Vector3(ship.x + Mathf.Sqrt(distance * distance - (height - ship.y) * (height - ship.y)), height, ship.z);
		go.SetActive(true);
		return plane;
	}

	[Theory]
	[InlineData(Language.RU, "EnemyDestroyed")]
	[InlineData(Language.EN, "")]
	public void KillByPlayer_PlaysLineOnlyInRussian(Language language, string line)
	{
		Battle(language);
		// Russian plays "BattleBegin" at start; English plays nothing, so the clip stays null.
		Assert.Equal(line == "" ? "" : "BattleBegin", Line);
		Kill(Enemy(0), Player);
		Assert.Equal(line, Line);
	}

	[Fact]
	public void NameWithoutClip_IsDroppedAndAnotherTried()
	{
		Battle(Language.RU);
		GamePlayVoiceManager voice = GamePlayVoiceManager.Instance;
		EngineHost.Set(voice, "mFlooding", new List<string> { "NoClip", "Flooding", "NoClip" });
		EngineHost.Set(voice, "mBoosterSpeed", new List<string> { "NoClip" });
		// Names with no clip are dropped as they are met, so every call still plays "Flooding" and
		// afterwards only it remains in the list and dictionary.
		for (int i = 0; i < 6; i++)
		{
			voice.OnFlooding();
			Assert.Equal("Flooding", Line);
		}
		Assert.Equal(new[] { "Flooding" }, EngineHost.Get<List<string>>(voice, "mFlooding"));
		Assert.Equal(new[] { "Flooding" }, EngineHost.Get<Dictionary<string, AudioClip>>(voice, "mDicFlooding").Keys);
		Voice.clip = null;
		voice.OnBoosterSpeed();
		// With only clip-less names left, the list is emptied and nothing plays.
		Assert.Equal("", Line);
		Assert.Empty(EngineHost.Get<List<string>>(voice, "mBoosterSpeed"));
	}

	[Fact]
	public void ThirtyPercentInOneSecond_AnnouncesOnce()
	{
		Battle(Language.RU);
		// Two hits of 15% one second apart make 30%; the clip is then cleared and 3 more seconds
		// pass silently, proving a single announcement.
		Hurt(0.15f);
		EngineHost.RunFrames(10, 0.1f);
		Hurt(0.15f);
		EngineHost.RunFrames(2, 0.1f);
		Assert.Equal("CriticalDamage", Line);
		Voice.clip = null;
		EngineHost.RunFrames(30, 0.1f);
		Assert.Equal("", Line);
	}

	[Theory]
	[InlineData(0.2f, 25, 0.1f, "")]
	[InlineData(0.3f, 5, 0.2f, "")]
	[InlineData(0.3f, 5, 0.25f, "CriticalDamage")]
	public void CriticalDamage_StartsOverFromCurrentHP(float first, int frames, float second, string line)
	{
		Battle(Language.RU);
		// With 70% HP left after the first case-two or case-three hit, 0.2 of total is about 29%
		// of current HP and 0.25 about 36%, so only the latter crosses 30% when counting starts
		// over.
		Hurt(first);
		EngineHost.RunFrames(frames, 0.1f);
		Voice.clip = null;
		Hurt(second);
		EngineHost.RunFrames(3, 0.1f);
		Assert.Equal(line, Line);
	}

	[Theory]
	[InlineData(InAirWarplaneType.Bomber, 700f, ShipTeam.EnemyTeam, 300f, true)]
	[InlineData(InAirWarplaneType.Bomber, 900f, ShipTeam.EnemyTeam, 300f, false)]
	[InlineData(InAirWarplaneType.DiveBomber, 450f, ShipTeam.EnemyTeam, 300f, true)]
	[InlineData(InAirWarplaneType.DiveBomber, 550f, ShipTeam.EnemyTeam, 300f, false)]
	[InlineData(InAirWarplaneType.Interceptor, 850f, ShipTeam.EnemyTeam, 300f, true)]
	[InlineData(InAirWarplaneType.Interceptor, 950f, ShipTeam.EnemyTeam, 300f, false)]
	[InlineData(InAirWarplaneType.Bomber, 100f, ShipTeam.PlayerTeam, 50f, false)]
	[InlineData(InAirWarplaneType.Bomber, 100f, ShipTeam.EnemyTeam, 0f, false)]
	public void PlaneInRange_PlaysFlakAndTurnsGuns(InAirWarplaneType type, float distance, ShipTeam team, float height, bool inRange)
	{
		Battle(Language.EN);
		Transform plane = Plane(type, team, distance, height).transform;
		EngineHost.RunFrames(7, 0.1f);
		// Ranges expected: bomber 700 in, 900 out; dive bomber 450/550; interceptor 850/950;
		// own-team planes and a plane at sea level are never tracked.
		Assert.Equal(inRange, Flak.isPlaying);
		Assert.Equal(inRange ? 1 : 0, Radar.EnemiesInRange());
		ShipWeaponClassOptions guns = Player.GetShipData().GetWeaponClassOptions(ShipWeaponType.SecondGun, 0);
		for (int i = 0; i < guns.SpotsCount(); i++)
		{
			Transform gun = guns.GetSpot(i).GetCurretWeapon().transform;
			// Every secondary gun must point within 1 degree of the plane when it is tracked, and
			// away from it otherwise.
			Assert.Equal(inRange, Vector3.Angle(gun.forward, plane.position - gun.position) < 1f);
		}
	}

	[Theory]
	[InlineData("leave")]
	[InlineData("die")]
	[InlineData("win")]
	public void PlaneGoneShipDeadOrBattleOver_ClearsList(string how)
	{
		Battle(Language.EN);
		InAirWarplaneInstance plane = Plane(InAirWarplaneType.Bomber, ShipTeam.EnemyTeam, 500f);
		EngineHost.RunFrames(7, 0.1f);
		Assert.Equal(1, Radar.EnemiesInRange());
		if (how == "leave") plane.transform.position += Vector3.right * 2000f;
		if (how == "die") Kill(Player, Enemy(0));
		// Winning means sinking every enemy ship, from index 0 to EnemyTeamShipsCount.
		if (how == "win") for (int i = 0; i < GamePlayShipsManager.Instance.EnemyTeamShipsCount(); i++) Kill(Enemy(i), Player);
		EngineHost.RunFrames(6, 0.1f);
		Assert.Equal(0, Radar.EnemiesInRange());
		// Only the leaving plane checks that flak stops; the other two cases check just the
		// emptied list.
		if (how == "leave") Assert.False(Flak.isPlaying);
	}
}
