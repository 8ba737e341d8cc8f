/*
 * Drives ghost behaviour in the simulated scene: each test builds objects with the Scene helpers,
 * advances time with Run, RunUntil or Host.Step, and checks positions, current Spine animations,
 * spawned clones and saved values. GhostControllerScript is called directly, while the chase,
 * linear, teleport and pattern scripts run on their own against players, walls and rally points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GhostTests : Scene
{
	/// <summary>
	/// Names the animation playing on track 0, which is what every animation assert compares.
	/// </summary>
	static string Playing(Component ghost) { return ghost.GetComponent<SkeletonAnimation>().state.GetCurrent(0).ToString(); }

	[Fact]
	public void GhostControllerPicksSectorsSteersAttacksAndDies()
	{
		MainCamera();
		var ghost = Ghost<GhostControllerScript>("ghost", 0, 0);
		var key = Ghost<GhostControllerScript>("ghost_key", 2, 0);
		Spine.Skeleton skeleton = ghost.GetComponent<SkeletonAnimation>().skeleton;
		Run(0.1f);
		// Eight directions 45 degrees apart, each with its expected animation and flip; mirrored
		// pairs such as (1, 1) and (-1, 1) share move3 and differ only in flipX.
		var sectors = new (float x, float y, string animation, bool flipX)[] { (1, 0, "move2", true), (1, 1, "move3", true), (0, 1, "move4", true), (-1, 1, "move3", false), (-1, 0, "move2", false), (-1, -1, "move1", false), (0, -1, "move0", false), (1, -1, "move1", true) };
		foreach (var s in sectors)
		{
			ghost.setDirection(new Vector3(s.x, s.y));
			Assert.Equal((s.animation, s.flipX), (Playing(ghost), skeleton.flipX));
		}
		ghost.setDestination(true);
		Assert.Equal("chase1", Playing(ghost));

		(ghost.speed, ghost.mass) = (2, 4);
		ghost.Move(new Vector2(1, 0));
		// From the origin, one Move by a unit vector with speed 2 and mass 4 must put x at 0.5 *
		// 0.02 = 0.01.
		Assert.Equal(0.5f * 0.02f, ghost.position.x, 5);
		ghost.Attack();
		Assert.Equal("attack1", Playing(ghost));
		Host.Step();
		Assert.Equal("chase1", Playing(ghost));

		ghost.Die();
		key.Die();
		Assert.Equal("die", Playing(ghost));
		Host.Step();
		Assert.True(ghost == null && key == null);
		Assert.Equal((1, 1), (Find("SmokeEffect(Clone)").Length, Find("KeySmokeEffect(Clone)").Length));
	}

	GhostAiChaseScript Chase(float x)
	{
		MainCamera();
		Add<PolyNav2D>("Nav");
		var chase = Ghost<GhostAiChaseScript>("ghost", x, 0);
		chase.checkLayer = Layer("Player");
		chase.GetComponent<GhostControllerScript>().initDirection = 360;
		return chase;
	}

	static int Links() { return Find("chaseLink0(Clone)").Length + Find("chaseLink1(Clone)").Length; }

	[Fact]
	public void ChasingGhostGoesAroundWallsLaysLinksAndPullsThePlayerBack()
	{
		var wall = Add<BoxCollider2D>("Wall", 1.5f, 0);
		wall.size = new Vector2(0.5f, 2);
		wall.gameObject.layer = LayerMask.NameToLayer("Wall");
		PlayerMoveScript player = Player(3, 0);
		GhostAiChaseScript chase = Chase(-1);
		chase.maxDistance = 3;
		float farthest = 0, links = 0;
		// Each step records the widest vertical stray and the most links seen; a zero-length Wall
		// raycast proves the ghost never stands inside the wall.
		for (int i = 0; i < 100; i++)
		{
			Host.Step();
			farthest = System.Math.Max(farthest, System.Math.Abs(chase.transform.position.y));
			links = System.Math.Max(links, Links());
			Assert.Null(Physics2D.Raycast(chase.transform.position, Vector2.zero, 0, Layer("Wall")).collider);
		}
		// The wall at x 1.5 is 2 high and reaches y 1, so straying past 1 means going round it;
		// links peak at 15, then settle between 1 and 5, and the player is pulled back from x 3.
		Assert.True(farthest > 1);
		Assert.Equal(15, links);
		Assert.InRange(Links(), 1, 5);
		Assert.True(player.transform.position.x < 2.9f);
	}

	[Fact]
	public void GhostInTorchLightStopsChasingAndLetsGo()
	{
		Player(3, 0);
		GhostAiChaseScript chase = Chase(0);
		Run(1);
		Assert.True(chase.transform.position.x > 0.1f && Links() > 0);

		var torch = Add<Light2D>("Torch", chase.transform.position.x, 1);
		torch.gameObject.tag = "TorchLight";
		// Once the torch takes effect the ghost stays frozen for a full second, its links vanish
		// and it drops its destination.
		Run(0.1f);
		Vector3 frozen = chase.transform.position;
		Run(1);
		Assert.Equal(frozen, chase.transform.position);
		Assert.Equal(0, Links());
		Assert.False(chase.GetComponent<GhostControllerScript>().getDestination());
	}

	[Fact]
	public void ChargingGhostKeepsTheSightedDirectionUntilAScanMissesThePlayer()
	{
		MainCamera();
		PlayerMoveScript player = Player(3, 0);
		var ghost = Ghost<GhostAiLinearScript>("ghost", 0, 0);
		(ghost.checkLayer, ghost.speed) = (Layer("Player"), 2);
		ghost.GetComponent<GhostControllerScript>().initDirection = 360;
		Run(0.7f);
		Assert.True(ghost.transform.position.x > 0);

		// Moving the player off the ghost's row makes a later scan miss; the ghost then stops,
		// still on y 0, never having turned toward the new spot.
		player.transform.position = new Vector3(3, 3);
		Run(0.5f);
		Vector3 stopped = ghost.transform.position;
		Run(0.5f);
		Assert.Equal(stopped, ghost.transform.position);
		Assert.Equal(0, stopped.y);
	}

	[Fact]
	public void TeleportingGhostJumpsBesideThePlayerOnAClearSideAndAttacks()
	{
		MainCamera();
		PlayerMoveScript player = Player(2, 0);
		var wall = Add<BoxCollider2D>("Wall", 3, 0);
		(wall.size, wall.gameObject.layer) = (new Vector2(1, 3), LayerMask.NameToLayer("Wall"));
		var ghost = Ghost<GhostAiTeleportScript>("ghost", -1, 0);
		ghost.checkLayer = Layer("Player");
		ghost.GetComponent<GhostControllerScript>().initDirection = 360;
		GameObject portal = Obj("portal", -1, 0, ghost.transform);
		portal.SetActive(false);
		Run(0.2f);
		Assert.True(portal.activeSelf);
		Assert.Equal(new Vector3(-1, 0), ghost.transform.position);

		// The wall spans x 2.5 to 3.5 and covers the spot right of the player, so the ghost must
		// land one unit away on a side the Wall raycast finds clear, facing the player.
		Assert.True(RunUntil(() => ghost.transform.position.x != -1, 2));
		Vector2 offset = ghost.transform.position - player.transform.position;
		Assert.Equal(1, offset.magnitude, 3);
		Assert.Null(Physics2D.Raycast(player.transform.position, offset, 1, Layer("Wall")).collider);
		Assert.StartsWith("attack", Playing(ghost));
		Assert.Equal(-offset.normalized, (Vector2)ghost.GetComponent<GhostControllerScript>().getDirection().normalized);
	}

	[Fact]
	public void PatrolsWalkAndTurnBackFollowRallyPointsAndTeleportBetweenThem()
	{
		Add<PolyNav2D>("Nav");
		var simple = Ghost<GhostPatternSimpleScript>("simple", -4, 3);
		(simple.moveH, simple.speed) = (true, 2);
		Add<BoxCollider2D>("Block", -2, 3);
		var mover = Ghost<GhostPatternMoveScript>("mover", 0, 0);
		mover.rallyPoint = new[] { Obj("A", 2, 0).transform, Obj("B", 2, -2).transform };
		var jumper = Ghost<GhostPatternTeleportScript>("jumper", -4, -3);
		(jumper.teleportDelay, jumper.rallyPoint) = (0.5f, new[] { Obj("C", -6, -3).transform, Obj("D", -6, -5).transform });

		// With a 0.5 s delay the jumper is at C by 0.6 s, D by 1.1 s and C again by 1.6 s, taking
		// rally points in order and wrapping.
		Run(0.6f);
		Assert.Equal(new Vector3(-6, -3), jumper.transform.position);
		Run(0.5f);
		Assert.Equal(new Vector3(-6, -5), jumper.transform.position);
		Run(0.5f);
		Assert.Equal(new Vector3(-6, -3), jumper.transform.position);

		Assert.True(RunUntil(() => Vector2.Distance(mover.transform.position, new Vector2(2, 0)) < 0.5f, 3));
		Assert.True(RunUntil(() => Vector2.Distance(mover.transform.position, new Vector2(2, -2)) < 0.5f, 3));
		float right = simple.transform.position.x;
		Run(2);
		// The default 1 by 1 block at x -2 starts at -2.5; the simple ghost must stay left of
		// -2.9, then move more than a unit back.
		Assert.True(right < -2.9f && simple.transform.position.x < right - 1);
	}

	[Fact]
	public void AltarTakesGhostsTradesSoulsForLifeAndClearsOnTheLastKey()
	{
		// Nine souls are saved up front; the trade must leave SecurePrefs holding zero.
		PlayerPrefs.SetInt("soul", 9);
		UIGameScript ui = GameUI();
		var body = Add<SkeletonAnimation>("Altar");
		body.skeleton.SetSkin("altar2");
		var ended = new List<string>();
		// Records each animation name as it ends, giving the altar's sequence.
		body.state.End += (state, track) => ended.Add(state.GetCurrent(track).ToString());
		var altar = Add<CircleCollider2D>("AltarScript", 0, 0, body.transform);
		altar.isTrigger = true;
		var glow = Add<SpriteRenderer>("AltarEffect", 0, 0, altar.transform);
		Add<MeshRenderer>("Particle", 0, 0, altar.transform).gameObject.AddComponent<ParticleEmitter>();
		var script = altar.gameObject.AddComponent<AltarScript>();
		script.altarSprite = new[] { new Sprite(), new Sprite(), new Sprite() };
		var key = Ghost<GhostAiChaseScript>("ghost_key", -5, 4);
		key.gameObject.layer = LayerMask.NameToLayer("Key");
		var soul = Ghost<GhostControllerScript>("ghost", 5, 4);
		Run(0.1f);
		Assert.Equal(new[] { "1_0" }, ended);
		Assert.Same(script.altarSprite[1], glow.sprite);

		// Dropping the plain ghost on the altar trigger yields exactly one life clone, destroys
		// the ghost and makes the glow visible.
		soul.transform.position = Vector3.zero;
		Assert.True(RunUntil(() => Find("life(Clone)").Length == 1, 2));
		Assert.True(soul == null && glow.color.a > 0);
		Assert.Equal(0, SecurePrefs.GetInstance().data.soul);

		// The key ghost on the Key layer finishes the level: the clear title shows, animation 1_1
		// ends and level 2 is saved.
		key.transform.position = Vector3.zero;
		Assert.True(RunUntil(() => ui.titleClear.activeSelf, 2));
		Assert.Equal(new[] { "1_0", "1_1" }, ended);
		Assert.Equal(2, PlayerPrefs.GetInt("level", 0));
	}
}
