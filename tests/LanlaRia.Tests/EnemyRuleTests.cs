/*
 * Checks rules that apply across enemy kinds: damage leads to the Hurt or Die state, a death pays
 * coins and counts one kill, culling switches off only enemies that are unseen and far enough
 * back, a dead enemy stays off when enabled again, and a portal stops at its cap. Each test gets a
 * freshly booted level through the player field. It then steps frames with UnityHost.Run and fires
 * animation events by hand with SendMessage.
 */
using LanlaRia.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LanlaRia.Tests
{
	/// <summary>
	/// The rules the enemies rest on.
	/// </summary>
	public class EnemyRuleTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts on a new level with the
		/// kill counter zeroed by Enemies.Level.
		/// </summary>
		readonly PlayerStatus player = Enemies.Level ();

		[Fact]
		public void HurtOnlyOnAHitThatLeavesHpAndNothingOnceDead ()
		{
			// Worked case: the larva has 50 HP. A hit of 20 leaves 30, so it must show Hurt. The
			// next 30 leaves 0, so it must show Die. The third hit lands on a dead larva and must
			// not lower HP, pay coins or count a kill again.
			Larval larva = Game.Enemy (20, 1.5f, 50);
			larva.GetComponent<Animator> ().Play ("Idle");
			larva.RecieveDamage (new Hit (20));
			Assert.True (Enemies.IsIn (larva, "Hurt"));
			int coins = Game.Coins;
			larva.RecieveDamage (new Hit (30));
			Assert.True (Enemies.IsIn (larva, "Die"));
			larva.RecieveDamage (new Hit (30));
			Assert.Equal (0, larva.GetHP ());
			Assert.Equal (coins + larva.KillReward, Game.Coins);
			Assert.Equal (1, Enemies.kills);
		}

		[Fact]
		public void AnEnemyDyingWithHpLeftPaysOnce ()
		{
			ScorpionTest scorpion = Enemies.Scorpion (20, 0.5f);
			int coins = Game.Coins;
			// Turned upside down about z, the scorpion is expected to die by itself within two
			// frames. Its HP must be forced to 0 and its reward paid once, although the test deals
			// no hit.
			scorpion.transform.rotation = Quaternion.Euler (0, 0, 180);
			UnityHost.Run (2);
			Assert.Equal (0, scorpion.GetHP ());
			Assert.Equal (coins + scorpion.KillReward, Game.Coins);
			Assert.Equal (1, Enemies.kills);
		}

		[Fact]
		public void HuntersTurnWhenThePlayerGetsPastThemAndStepBackOnTheirOwnSide ()
		{
			// All four hunters spawn at the same point, so one window fits them all. The locals
			// carry each weapon from the parts callback into the fields callback.
			NPCWeapon leg = null, hand = null, oldLeg = null;
			HunterBase[] hunters = {
				Enemies.Scorpion (3.5f, 0.5f),
				Enemies.Make<SpiderTest> ("Spider", 3.5f, 0.5f, go => leg = Enemies.Weapon<NPCWeapon> (go, "Leg"), s => s.Leg = leg),
				Enemies.Make<Scorpion> ("OldScorpion", 3.5f, 0.5f, go => {
					Enemies.WeakSpot (go);
					hand = Enemies.Weapon<NPCWeapon> (go, "Hand");
				}, s => s.Hand = s.Tail = hand),
				Enemies.Make<Spider> ("OldSpider", 3.5f, 0.5f, go => {
					Enemies.WeakSpot (go);
					oldLeg = Enemies.Weapon<NPCWeapon> (go, "Leg");
				}, s => s.Leg = oldLeg),
			};
			foreach (HunterBase hunter in hunters) {
				// Only the hunter under test stays active, so the others cannot block it.
				foreach (HunterBase other in hunters) other.gameObject.SetActive (other == hunter);
				Objects.Stand (player, 0, 1);
				UnityHost.Run (2);
				hunter.GetComponent<Animator> ().Play ("Run");
				UnityHost.Run (5);
				float x = hunter.transform.position.x;
				// The player is put 2.8 ahead of where the hunter ran to. For example, x = 3.0
				// puts the player at 5.8, and after 40 frames the hunter must stand between 3.8
				// and 4.3, having closed in and stopped short.
				Objects.Stand (player, x + 2.8f, 1);
				UnityHost.Run (40);
				Assert.InRange (hunter.transform.position.x, x + 0.8f, x + 1.3f);

				// After its attack is ended by hand and it is sent running again, the hunter must
				// end up left of its recorded x within 120 frames.
				hunter.gameObject.SendMessage ("OnAttackAnimationEnded");
				hunter.GetComponent<Animator> ().Play ("Run");
				UnityHost.Run (120);
				Assert.True (hunter.transform.position.x < x, hunter.name);
			}
		}

		[Fact]
		public void AnEnemyIsCulledOnlyWhenUnseenAndTenBehind ()
		{
			GameObject handed = null;
			Camera.main.GetComponent<SmoothFollow> ().enabled = false;
			Camera.main.transform.position = new Vector3 (-5, 2, -10);
			// Records the object the cull announces, so the test can check that it is the far one.
			EventManager<GameObject>.AddListener ("EnemyDisabled", go => handed = go);
			// The camera is fixed at x -5. Near is hidden but less far back. Seen is as far back
			// as far but keeps its renderer. Only far is both hidden and far enough back to be
			// culled.
			ScorpionTest near = Enemies.Scorpion (-9, 0.5f), seen = Enemies.Scorpion (-11, 0.5f), far = Enemies.Scorpion (-11, 0.5f);
			near.GetComponent<Renderer> ().enabled = false;
			far.GetComponent<Renderer> ().enabled = false;
			UnityHost.Run (2);
			Assert.True (near.gameObject.activeSelf);
			Assert.True (seen.gameObject.activeSelf);
			Assert.False (far.gameObject.activeSelf);
			Assert.Same (far.gameObject, handed);
		}

		[Fact]
		public void ADeadHunterEnabledAgainSwitchesItselfOff ()
		{
			Larval larva = Game.Enemy (20, 1.5f);
			larva.RecieveDamage (new Hit (1000));
			larva.gameObject.SetActive (false);
			larva.gameObject.SetActive (true);
			// Right after it is enabled again, the dead larva's tag must read Untagged, and one
			// more frame must switch it off.
			Assert.Equal ("Untagged", larva.tag);
			UnityHost.Step ();
			Assert.False (larva.gameObject.activeSelf);
		}

		[Fact]
		public void APortalStopsAtItsMaximum ()
		{
			GameObject prefab = UnityHost.BuildPrefab (null, () => {
				GameObject go = Scenes.Object ("Larval", null, 0, 0, Layers.Enemy);
				go.AddComponent<Animator> ();
				Larval larva = go.AddComponent<Larval> ();
				larva.TotalHP = 30;
				larva.InitCurve ();
				return go;
			});
			// The test expects exactly 4 larvae after 120 frames, matching maxEnemyRespawn rather
			// than enemySpawnCount.
			Objects.Make<EnemyPortal> ("Portal", 20, 3, 0, null, p => {
				p.enemyPrefabs = new[] { prefab };
				p.spawnFXPrefab = UnityHost.BuildPrefab (null, () => Scenes.Effect ("SpawnFX"));
				p.interval = 0.2f;
				p.enemySpawnCount = 3;
				p.maxEnemyRespawn = 4;
			});
			UnityHost.Run (120);
			Assert.Equal (4, Object.FindObjectsOfType<Larval> ().Length);
		}
	}
}
