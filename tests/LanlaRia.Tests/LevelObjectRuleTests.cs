/*
 * Tests single rules of level objects on a fresh level from Game.Level. Objects are built with
 * Objects.Make, frames are advanced with UnityHost.Run, and respawns are set off by EventManager
 * broadcasts.
 */
using LanlaRia.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LanlaRia.Tests
{
	/// <summary>
	/// The rules the level objects rest on.
	/// </summary>
	public class LevelObjectRuleTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own freshly loaded level
		/// and player.
		/// </summary>
		readonly PlayerStatus player = Game.Level ();

		[Fact]
		public void ARequiredToRideVehicleGoesHomeBeforeRespawn ()
		{
			// The raft starts at x -5 and heads for x 5. After 60 frames it must be past -3, and
			// after the respawn broadcast and 60 more frames it must be back below -4.
			Boat boat = Objects.Make<Boat> ("Raft", -5, 0.5f, Layers.Vehicle, go => Scenes.Box (go, 2, 1), b => {
				b.mode = LanlaRia.Vehicle.VehicleMode.RequiredToRide;
				b.endPoint = new Vector3 (5, 0.5f, 0);
				b.waterSplashPrefab = UnityHost.BuildPrefab (null, () => Scenes.Effect ("Splash"));
			});
			boat.Move ();
			UnityHost.Run (60);
			Assert.True (boat.transform.position.x > -3);
			Game.OffAndOn ("Raft");
			EventManager<Transform>.Broadcast ("BeforeRespawn", player.transform);
			UnityHost.Run (60);
			Assert.True (boat.transform.position.x < -4);
		}

		[Fact]
		public void AnElevatorThatNeedsRidingRunsOneLegPerLanding ()
		{
			// The lift sits at y 2, its last point, and stays there without a rider. Standing on
			// it at y 3.3 sends it up one leg, past y 4, where it then waits.
			Elevator lift = Objects.Make<Elevator> ("Lift", -5, 2, Layers.Ground, go => Scenes.Box (go, 2, 0.5f), e => {
				e.requiredToRide = true;
				e.elevatorPoints = new[] { new Vector3 (-5, 6, 0), new Vector3 (-5, 2, 0) };
				e.speed = 2;
			});
			UnityHost.Run (60);
			Assert.Equal (2f, lift.transform.position.y);
			Objects.Stand (player, -5, 3.3f);
			UnityHost.Run (120);
			float top = lift.transform.position.y;
			Assert.True (top > 4);
			UnityHost.Run (120);
			Assert.Equal (top, lift.transform.position.y);

			// No frame runs between the broadcast and the check, so the lift must be back at y 2
			// as soon as the broadcast returns.
			Game.OffAndOn ("Lift");
			EventManager.Broadcast ("Respawn");
			Assert.Equal (2f, lift.transform.position.y);
		}

		[Fact]
		public void ACheckpointIsCheckedOnlyWhileStoodInAndGivesTheRespawnPoint ()
		{
			// The box at x 10 must be checked only while the player stands inside it, and
			// unchecked again once the player moves to x 20.
			Checkpoints lone = Objects.Make<Checkpoints> ("Lone", 10, 1, Layers.NoCollideProjectile, go => Scenes.Box (go, 2, 2));
			Assert.False (lone._checked);
			Objects.Stand (player, 10, 1);
			UnityHost.Run (5);
			Assert.True (lone._checked);
			Objects.Stand (player, 20, 1);
			UnityHost.Run (5);
			Assert.False (lone._checked);

			// The scene's first checkpoint stays checked, and respawn puts the player at x 0.
			Checkpoints first = GameObject.Find ("Checkpoint1").GetComponent<Checkpoints> ();
			Assert.True (first._checked);
			EventManager<Transform>.Broadcast ("BeforeRespawn", player.transform);
			Assert.Equal (0f, player.transform.position.x);
		}

		[Fact]
		public void WindOverwritesOnlyItsAxis ()
		{
			Objects.Make<WindArea> ("Wind", 0, 1, 0, go => Scenes.Box (go, 6, 2, true), w => {
				w.windDirection = WindArea.WindDirections.Left;
				w.windForce = 4;
			});
			UnityHost.Run (2);
			// A left wind of force 4 turns an x velocity of 9 into -4 after one step, while y, set
			// to 3, stays above 2.
			player.rigidbody2D.velocity = new Vector2 (9, 3);
			UnityHost.Step ();
			Assert.Equal (-4f, player.rigidbody2D.velocity.x, 3);
			Assert.True (player.rigidbody2D.velocity.y > 2);
		}

		[Fact]
		public void TheShieldDeflectsALightningStrike ()
		{
			LightningBolt bolt = Objects.Make<LightningBolt> ("Bolt", 0, 6, 0, go => Scenes.Object ("Beam", go.transform).AddComponent<ParticleSystemRenderer> ());
			dfHost.Click (dfHost.Find ("ShieldButton"));
			bolt.Activate (new Vector3 (0, 0, 0));
			Assert.Equal (40, player.GetHP ());
			Assert.True (player.upperAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Deflect"));
		}
	}
}
