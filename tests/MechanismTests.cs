/*
 * Checks the level mechanisms in the simulated scene: doors, prison bars and a chain worked by
 * buttons, torches and light blending, respawning, hit effects, polygon generation and two
 * edit-mode helpers. Each test wires objects with the Scene helpers, lets time pass through
 * Host.Step or Run, and reads back active states, collider flags, animator bools, sounds, colours
 * and positions.
 */
using System.Linq;
using Spine;
using UnityEngine;
using Xunit;

public class MechanismTests : Scene
{
	/// <summary>
	/// Snapshots the direct children through Transform's enumerator, in the order they were added.
	/// </summary>
	static Transform[] Children(Component c) { return c.transform.Cast<Transform>().ToArray(); }

	/// <summary>
	/// DoorScript is added last; AddComponent on a scene object wakes the component at once, and by
	/// then the sound and both child boxes already exist.
	/// </summary>
	DoorScript Door(ButtonScript button, float activeDelay)
	{
		GameObject door = Obj("Door", 5, 0);
		door.AddComponent<AudioSource>();
		Add<BoxCollider2D>("HL", 5, 0, door.transform);
		Add<BoxCollider2D>("VU", 5, 0, door.transform);
		var script = door.AddComponent<DoorScript>();
		script.button = button;
		script.activeDelay = activeDelay;
		return script;
	}

	[Fact]
	public void PlayerOnButtonOpensDoorShakesCameraAndClosesAfterDelay()
	{
		GameObject rig = Obj("Rig", 10, 0);
		Transform camera = MainCamera(10, 0, rig.transform).gameObject.AddComponent<CameraScript>().transform;
		ButtonScript button = Button();
		Transform[] shapes = Children(Door(button, 1));
		var player = Add<BoxCollider2D>("Player", 0, 3);
		player.gameObject.tag = "Player";
		Host.Step();
		Assert.True(shapes[0].gameObject.activeSelf && !shapes[1].gameObject.activeSelf && shapes[0].collider2D.enabled);

		player.transform.position = Vector3.zero;
		Host.Step();
		Host.Step();
		Assert.True(button.isOn && button.GetComponent<Animator>().GetBool("isOn"));
		// Pressing swaps the shapes to VU, turns off both colliders and plays the door sound.
		Assert.True(!shapes[0].gameObject.activeSelf && shapes[1].gameObject.activeSelf);
		Assert.False(shapes[0].collider2D.enabled || shapes[1].collider2D.enabled);
		Assert.True(shapes[0].parent.GetComponent<AudioSource>().isPlaying);
		// The shake shows as a camera offset between 1e-6 and 0.5 from the rig it is parented to.
		Assert.InRange((camera.position - rig.transform.position).magnitude, 1e-6f, 0.5f);
		// By 0.6 s the shake is over: the camera does not move over the next 0.3 s.
		Run(0.6f);
		Vector3 still = camera.position;
		Run(0.3f);
		Assert.Equal(still, camera.position);

		// At 1.1 s, past the activeDelay of 1, HL is back with both colliders on and the button is
		// released.
		Run(0.2f);
		Assert.True(shapes[0].gameObject.activeSelf && shapes[0].collider2D.enabled && shapes[1].collider2D.enabled);
		Assert.False(button.isOn);
	}

	[Fact]
	public void DoorWithoutButtonLogsAndOneWithNoDelayStaysOpen()
	{
		Door(null, 1);
		Assert.Contains("Door : No Button", Capture(() => Host.Step()));
		Host.Reset();

		MainCamera().gameObject.AddComponent<CameraScript>().transform.parent = Obj("Rig").transform;
		ButtonScript button = Button();
		DoorScript door = Door(button, 0);
		Host.Step();
		// With activeDelay 0 the door stays open and the button stays on through 3 seconds.
		button.isOn = true;
		Run(3);
		Assert.True(button.isOn && !Children(door)[0].gameObject.activeSelf);
	}

	[Fact]
	public void PrisonBuildsBarsThatCloseOnButtonAndOpenAfterDelay()
	{
		ButtonScript button = Button(10, 10);
		// The object gets two AudioSources before PrisonScript; in the asserts the first plays on
		// closing and the second on opening.
		var prison = Add<AudioSource>("Prison").gameObject.AddComponent<AudioSource>().gameObject.AddComponent<PrisonScript>();
		prison.button = button;
		AudioSource[] sounds = prison.GetComponents<AudioSource>();
		Host.Step();
		Transform[] bars = Children(prison);
		Assert.Equal(48, bars.Length);
		Assert.Equal(new Vector3(-1.5f, 1.5f), bars[0].position);

		button.isOn = true;
		Host.Step();
		Assert.All(bars, b => Assert.True(b.collider2D.enabled && b.GetComponent<Animator>().GetBool("isOn")));
		Assert.True(sounds[0].isPlaying && !sounds[1].isPlaying);
		Run(1.1f);
		Assert.All(bars, b => Assert.False(b.collider2D.enabled || b.GetComponent<Animator>().GetBool("isOn")));
		Assert.True(sounds[1].isPlaying && !button.isOn);
	}

	[Fact]
	public void ChainDropsAtOnceTurnsSolidWithAllButtonsAndDropsAfterDelay()
	{
		ButtonScript[] buttons = { Button(10, 10), Button(-10, 10) };
		var chain = Add<AudioSource>("Chain").gameObject.AddComponent<ChainScript>();
		chain.button = buttons;
		Host.Step();
		Transform[] links = Children(chain);
		// The chain builds 16 links, two SpringJoint2D on itself and a HingeJoint2D on 15 links;
		// hinge anchors must meet within 0.01, and each spring anchor lies 0.4 to 0.6 from its
		// body.
		Assert.Equal((16, 2, 15), (links.Length, chain.GetComponents<SpringJoint2D>().Length, links.Count(l => l.GetComponent<HingeJoint2D>() != null)));
		Assert.All(chain.GetComponents<SpringJoint2D>(), s => Assert.InRange(Vector2.Distance(s.anchor, s.connectedBody.transform.position), 0.4f, 0.6f));
		Assert.All(links.Skip(1), l => { var h = l.GetComponent<HingeJoint2D>(); Assert.InRange(Vector2.Distance((Vector2)l.position + h.anchor, (Vector2)h.connectedBody.transform.position + h.connectedAnchor), 0, 0.01f); });
		// A solid chain has non-trigger links with blend alpha 1; a loose one has trigger links
		// with alpha 0.
		System.Action<bool> solid = on => Assert.All(links, l => Assert.True(l.collider2D.isTrigger != on && l.GetComponent<SpriteBlend>().getBlendColor().a == (on ? 1 : 0)));
		solid(false);

		buttons[0].isOn = true;
		Host.Step();
		solid(false);
		buttons[1].isOn = true;
		Host.Step();
		solid(true);
		Assert.True(chain.audio.isPlaying);
		Run(1.1f);
		solid(false);
		Assert.False(buttons[0].isOn || buttons[1].isOn);
	}

	[Fact]
	public void TorchLitByAnotherLightGrowsThenShrinksOnlyAfterTurnOffDelay()
	{
		MainCamera();
		GameObject torch = Add<SpriteRenderer>("Torch").gameObject;
		torch.AddComponent<BoxCollider2D>();
		torch.AddComponent<AudioSource>();
		var blend = torch.AddComponent<SpriteBlend>();
		var animator = torch.AddComponent<Animator>();
		torch.AddComponent<TorchScript>();
		// The torch's own light, tagged TorchLight, starts at radius 3 and shrinks to 0.01 while
		// the lamp is 5 away.
		var own = Add<Light2D>("Flame", 0, 0, torch.transform);
		own.gameObject.tag = "TorchLight";
		own.LightRadius = 3;
		var other = Add<Light2D>("Lamp", 5, 0);
		Run(0.5f);
		Assert.Equal(0.01f, own.LightRadius);

		// A lamp one unit away lights the torch: the radius is partway at 0.5 s and back to 3 by
		// 1.1 s.
		other.transform.position = new Vector3(1, 0);
		Run(0.5f);
		Assert.InRange(own.LightRadius, 0.5f, 2.9f);
		Run(0.6f);
		Assert.Equal(3, own.LightRadius);
		Assert.True(animator.GetBool("isOn") && torch.GetComponent<AudioSource>().isPlaying && blend.getLightList().Contains(own));

		// With the lamp gone the radius holds at 3 for 0.9 s, then falls below 0.1 by 2.1 s.
		other.transform.position = new Vector3(5, 0);
		Run(0.9f);
		Assert.Equal(3, own.LightRadius);
		Run(1.2f);
		Assert.True(own.LightRadius < 0.1f);
		Assert.False(animator.GetBool("isOn") || torch.GetComponent<AudioSource>().isPlaying || blend.getLightList().Contains(own));
	}

	[Fact]
	public void BlendsStartDarkEaseTowardLightsAndSpineCountsOnlyTorchLight()
	{
		MainCamera();
		var sprite = Add<SpriteRenderer>("Sprite", 0, 2);
		sprite.gameObject.AddComponent<BoxCollider2D>();
		sprite.gameObject.AddComponent<SpriteBlend>();
		var ghost = Ghost<SpineBlend>("Ghost", 0, -2);
		Skeleton skeleton = ghost.GetComponent<SkeletonAnimation>().skeleton;
		Run(0.5f);
		// Both blends start dark at 0.392, and sorting order is -200 for the sprite at y 2 and 200
		// for the ghost at y -2.
		Assert.Equal((0.392f, 0.392f, -200, 200), ((float)System.Math.Round(sprite.color.r, 3), (float)System.Math.Round(skeleton.r, 3), sprite.sortingOrder, ghost.renderer.sortingOrder));

		// A plain lamp brightens the sprite by 0.2 but leaves the Spine ghost dark; only the
		// TorchLight-tagged light below brings it to 1.
		Add<Light2D>("Lamp").LightRadius = 2.5f;
		Run(1);
		Assert.Equal(0.392f + 0.2f, sprite.color.r, 2);
		Assert.Equal(0.392f, skeleton.r, 2);
		Assert.False(ghost.onTorchLight());

		var torch = Add<Light2D>("Torch", 0, -2);
		torch.gameObject.tag = "TorchLight";
		Run(1);
		Assert.Equal(1, skeleton.r);
		Assert.True(ghost.onTorchLight());
	}

	[Fact]
	public void BlendWithoutRendererOrColliderLogsAndStaysOff()
	{
		MainCamera();
		var bare = Add<SpriteRenderer>("NoCollider");
		bare.gameObject.AddComponent<SpriteBlend>();
		Obj("NoRenderer").AddComponent<SpriteBlend>();
		Obj("NoSkeleton").AddComponent<SpineBlend>();
		string log = Capture(() => Run(0.5f));
		Assert.Contains("Collider Object must be assigned", log);
		Assert.Contains("Object must have a sprite renderer attached", log);
		Assert.Contains("Object must have a Skeleton Animation attached", log);
		Assert.Equal((1f, 0), (bare.color.r, bare.sortingOrder));
	}

	[Fact]
	public void RespawnKeepsUpToMaxCountCopiesWithinBoundary()
	{
		var spawner = Add<RespawnScript>("Spawner", 1, 1);
		spawner.instance = Obj("Wisp", 50, 50);
		(spawner.delay, spawner.maxCount, spawner.boundary) = (0.2f, 3, 1);
		Run(1.5f);
		GameObject[] wisps = Find("Wisp(Clone)");
		Assert.Equal(3, wisps.Length);
		Assert.All(wisps, w => Assert.True(System.Math.Abs(w.transform.position.x - 1) <= 1 && System.Math.Abs(w.transform.position.y - 1) <= 1));

		Object.Destroy(wisps[0]);
		Run(0.1f);
		Assert.True(wisps[0] == null);
		Assert.Equal(3, Find("Wisp(Clone)").Length);
	}

	[Fact]
	public void HitEffectShowsLifeAndDirectionAndFadesOut()
	{
		var fx = Add<SkeletonAnimation>("Hit").gameObject.AddComponent<HitEffectScript>();
		SkeletonAnimation spine = fx.GetComponent<SkeletonAnimation>();
		// Alpha is 1 at first; SetLife(3) picks skin hp3, SetDirection(2) plays stop2, and alpha
		// is about half at 0.26 s and 0 by 0.56 s.
		Assert.Equal(1, spine.skeleton.a);
		fx.SetLife(3);
		fx.SetDirection(2);
		fx.SetPosition(new Vector3(1, 2));
		Run(0.26f);
		Assert.Equal(("hp3", "stop2", new Vector3(1, 2)), (spine.skeleton.skin.name, spine.state.GetCurrent(0).ToString(), fx.transform.position));
		Assert.InRange(spine.skeleton.a, 0.4f, 0.6f);
		Run(0.3f);
		Assert.Equal(0, spine.skeleton.a);

		fx.gameObject.SetActive(false);
		fx.gameObject.SetActive(true);
		Assert.Equal(1, spine.skeleton.a);
		Run(0.1f);
		fx.gameObject.SetActive(false);
		Assert.Equal(0, spine.skeleton.a);
	}

	[Fact]
	public void PolygonGeneratorTracesTerrainIntoLocalPointsAndWrapsABox()
	{
		// The 3 by 1 terrain on layer 30 spans y -2.5 to -1.5, which is 1.5 to 2.5 above the
		// generator at y -4, and x within 1.5 of it.
		var terrain = Add<BoxCollider2D>("Terrain", -5, -2);
		terrain.size = new Vector2(3, 1);
		terrain.gameObject.layer = 30;
		var generator = Add<PolygonGenerator>("Generator", -5, -4);
		var lone = Add<PolygonGenerator>("Lone", 5, -4);
		Host.Step();
		// The lone generator has no terrain above it; generate must still finish within 2 s and
		// yield no points.
		Assert.True(System.Threading.Tasks.Task.Run(lone.generate).Wait(2000));
		Assert.Empty(lone.GetComponent<PolygonCollider2D>().points);
		generator.generate();
		Corners(generator, 1.5f, 1.5f, 2.5f);
		Assert.InRange(generator.GetComponent<PolygonCollider2D>().points.Length, 4, 8);
		// With generateBox the corners grow by one unit each way, and a second run gives the same
		// box.
		generator.generateBox = true;
		generator.generate();
		Corners(generator, 2.5f, 0.5f, 3.5f);
		generator.generate();
		Corners(generator, 2.5f, 0.5f, 3.5f);
	}

	static void Corners(PolygonGenerator generator, float x, float bottom, float top)
	{
		Vector2[] points = generator.GetComponent<PolygonCollider2D>().points;
		foreach (Vector2 corner in new[] { new Vector2(-x, top), new Vector2(x, top), new Vector2(x, bottom), new Vector2(-x, bottom) })
			Assert.Contains(points, p => Vector2.Distance(p, corner) < 0.1f);
	}

	[Fact]
	public void EditModeHelpersDrawHeadAboveBodyAndTruncatePosition()
	{
		var body = Add<MeshRenderer>("Body");
		body.sortingOrder = 7;
		var head = Add<SpriteRenderer>("Head", 0, 0, body.transform);
		head.gameObject.AddComponent<HeadBlend>();
		var snap = Add<SetIntegerPosition>("Snap");
		snap.transform.position = new Vector3(1.7f, -0.7f, 2.9f);
		Host.Step();
		// The head draws one above its body's order 7, and the position is truncated toward zero:
		// 1.7 to 1, -0.7 to 0, 2.9 to 2.
		Assert.Equal(8, head.sortingOrder);
		Assert.Equal(new Vector3(1, 0, 2), snap.transform.position);
	}
}
