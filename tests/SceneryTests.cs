/*
 * Checks scenery behaviours: field population per level and quality, a container that resets while
 * unseen, landing-plane flight and lights, the night ramp texture, the floor mirror switched by
 * speed unit, a one-off cubemap render and point gizmos.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class SceneryTests : Scene
{
	[Fact]
	public void FieldGrowsBushesCount()
	{
		Host.sceneBuilder = _ => {
			GameObject bush = Go("Bush", "bush");
			Add<PopulateField>(Add<BoxCollider>(Go("Field"), c => c.size = new Vector3(500, 2, 500)).gameObject, p => {
				p.bush = bush;
				p.bushesCount = 1000;
			});
		};
		// Level 2 at quality 0 gives 800 bushes at height 1.4 with scale x up to 2, and level 14
		// at quality 2 gives 500 at 0.6 with scale up to 1.5. One tagged object is skipped before
		// counting.
		foreach (var (level, quality, count, y, scale) in new[] { (2, 0, 800, 1.4f, 2f), (14, 2, 500, 0.6f, 1.5f) }) {
			Host.qualityLevel = quality;
			Host.Load(level);
			Host.Frame();
			var bushes = GameObject.FindGameObjectsWithTag("bush").Skip(1).ToArray();
			Assert.Equal(count, bushes.Length);
			Assert.All(bushes, b => Assert.Equal((y, true), (b.transform.position.y, b.transform.localScale.x <= scale)));
		}
	}

	/// <summary>
	/// At speed 100 the box is at z 7.6 after 1 s and -126.4 after 3 s. Moving the checker to x 500
	/// makes the next frame set z to 107.6.
	/// </summary>
	[Fact]
	public void ContainerResetsOnlyUnseen()
	{
		moveContainer m = null;
		GameObject checker = null;
		Host.Build(() => {
			Add<Camera>(Go("Cam", "MainCamera"));
			checker = Go("Checker");
			checker.transform.position = new Vector3(0, 0, 50);
			m = Add<moveContainer>(Go("Box"), c => {
				c.forward = true;
				c.moveSpeed = 100;
				c.checkers = new[] { checker };
			});
		});
		Host.Run(1);
		Assert.Equal(7.6, m.transform.position.z, 2);
		Host.Run(2);
		Assert.Equal(-126.4, m.transform.position.z, 2);
		checker.transform.position = new Vector3(500, 0, 50);
		Host.Frame();
		Assert.Equal(107.6f, m.transform.position.z);
	}

	/// <summary>
	/// After 1.5 s the three lights read red, green and white at alpha 0.5. By 50 s the plane is at
	/// x 50 and faces +x, on the leg between the first two phase points.
	/// </summary>
	[Fact]
	public void LandingPlaneFliesAndPulses()
	{
		moveLandingPlane p = null;
		Host.Build(() => {
			for (int i = 0; i < 3; i++)
				Go($"LandingPhase ({i})").transform.position = new Vector3(i > 0 ? 100 : 0, 0, i > 1 ? 100 : 0);
			p = Add<moveLandingPlane>(Go("Plane"), l => {
				l.pathLenght = 3;
				l.flashlights = new[] { new Material(), new Material(), new Material() };
			});
		});
		Host.Run(1.5f);
		Assert.Equal(new[] { "RGBA(1.000, 0.000, 0.000, 0.500)", "RGBA(0.000, 1.000, 0.000, 0.500)", "RGBA(1.000, 1.000, 1.000, 0.500)" },
			p.flashlights.Select(f => f.GetColor("_TintColor").ToString()));
		Host.Run(48.5f);
		Assert.Equal(50, p.transform.position.x, 1);
		Assert.Equal(1, p.transform.forward.x, 3);
	}

	/// <summary>
	/// Sampled every 0.2 s, the texture's y offset reads 0.1, 0, 0, 0.1.
	/// </summary>
	[Fact]
	public void NightRampOffsetFlips()
	{
		MeshRenderer ramp = null;
		Host.Build(() => Add<nightRampAnim>((ramp = Add<MeshRenderer>(Go("Ramp"), r => r.sharedMaterials = new[] { new Material() })).gameObject));
		var offsets = new float[4];
		for (int i = 0; i < 4; i++) {
			Host.Run(0.2f);
			offsets[i] = ramp.materials[0].mainTextureOffset.y;
		}
		Assert.Equal(new[] { 0.1f, 0, 0, 0.1f }, offsets);
	}

	[Fact]
	public void FloorMirrorFollowsSpeedUnit()
	{
		// With no saved "spdunit", or with 1, the mirror stays on; with 2 it is off. The static
		// reflon is cleared each round.
		foreach (var (unit, on) in new[] { (0f, true), (1f, true), (2f, false) }) {
			Host.Reset();
			onOffFloorRefl.reflon = 0;
			if (unit > 0)
				ObscuredPrefs.SetFloat("spdunit", unit);
			MirrorWithShader mirror = null;
			Host.Build(() => Add<onOffFloorRefl>(Go("Floor"), f => f.mws = mirror = Add<MirrorWithShader>(Go("Mirror"))));
			Host.Frame();
			Assert.Equal(on, mirror.enabled);
		}
	}

	/// <summary>
	/// After 0.1 s the cubemap has been rendered exactly once from (1,2,3), and no "CubemapCamera"
	/// object remains.
	/// </summary>
	[Fact]
	public void CubemapRenderedOnce()
	{
		var cube = new Cubemap();
		Host.Build(() => Add<keepACube>(Go("Cube"), k => {
			k.cubemap = cube;
			k.renderFromPosition = Go("From").transform;
			k.renderFromPosition.position = new Vector3(1, 2, 3);
		}));
		Host.Run(0.1f);
		Assert.Equal((1, new Vector3(1, 2, 3)), (cube.renders, cube.renderedFrom));
		Assert.Null(GameObject.Find("CubemapCamera"));
	}

	/// <summary>
	/// The LookPoint draws cyan at its position and the MovePoint magenta, both with size 0.25.
	/// </summary>
	[Fact]
	public void PointsDrawGizmos()
	{
		Host.Build(() => {
			Add<LookPoint>(Go("Look")).transform.position = Vector3.one;
			Add<MovePoint>(Go("Move"));
		});
		Assert.Equal(new[] { (Color.cyan, Vector3.one, 0.25f), (Color.magenta, Vector3.zero, 0.25f) }, Host.DrawGizmos());
	}
}
