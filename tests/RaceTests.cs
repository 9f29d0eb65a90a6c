/*
 * Builds a race scene through Race and checks the intro flyover and its handover, the chase
 * camera, nitro, scoring slots, recovery after a roll, cones, finish and failure. Trigger and
 * collision messages are sent straight to the car with colliders tagged as the car code expects.
 * The other tests build their own small scenes for the tutorial trigger, radar, sparks, follower,
 * livery colour and camera shake. Tags such as "Car", "cameraController", "nitroBar", "Slot2" and
 * "slot4" are set so the components can find each other.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using EVP;
using UnityEngine;
using Xunit;

public class RaceTests : Scene
{
	/// <summary>
	/// Holds the objects and components that a test reads after Race has built them.
	/// </summary>
	class R
	{
		public GameObject car, rig, cam, ui, slot2, slot4;
		public LevelController lc;
		public OverridePhysics op;
		public CameraController cc;
		public VehicleCameraController vcc;
		public Rigidbody rb;
		public Light light;
		public UISlider bar;
	}

	/// <summary>
	/// A HUD slot with the given tag and name, four tweeners and a child label. ShowsThenBanks
	/// reads the points from child 0.
	/// </summary>
	static GameObject Label(string tag)
	{
		var l = Go(tag, tag);
		Add<UILabel>(l);
		for (int i = 0; i < 4; i++)
			Add<UITweener>(l);
		Add<UILabel>(Go("n", "Untagged", l));
		return l;
	}

	static GameObject At(string name, string tag, float x, float z)
	{
		var g = Go(name, tag);
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	// A race: level controller, car (number 3), camera rig with the main camera as its child,
	// HUD and light; with the intro the flyover runs 6 legs along x (p_i at x = 10 i) and the
	// chase camera waits, else the chase camera runs at once.
	static R Race(bool intro = true)
	{
		var r = new R();
		// The chase test sets this static to 1, so each race starts with it back at 0.
		CameraSmoothFollow.ActiveTiltControl = 0;
		Host.Build(() => {
			r.lc = Add<LevelController>(Go("LC", "LevelController"));
			var c = r.car = Go("Car", "Car");
			// The lights test expects culling mask ~256, which clears 1 << 8, this layer's bit.
			c.layer = 8;
			Add<VehicleController>(c);
			Add<VehicleStandardInput>(c);
			Add<VehicleAudio>(c, a => a.backfire = Add<AudioSource>(c));
			Add<EngineAudio>(c);
			// Car number 3 matches the "3up" and "3col" prefs used by other tests.
			Add<RaceColorChanger>(c, x => { x.thisCarNumber = 3; x.LiveryMat = new Material(); });
			r.op = Add<OverridePhysics>(c, o => {
				o.nitroMaths = new float[] { 2000, 5000 };
				o.nitroTankMax = 10;
				o.lensflares = new LensFlare[0];
				o.flames = new[] { Add<ParticleSystem>(Go("f", "Untagged", c)), Add<ParticleSystem>(Go("f", "Untagged", c)) };
			});
			r.rb = Add<Rigidbody>(c);
			Add<BoxCollider>(c);
			r.rig = Go("Rig", "cameraController");
			// The chase camera runs at once only without the intro; the intro enables it at
			// handover.
			r.vcc = Add<VehicleCameraController>(r.rig, v => { v.target = c.transform; v.cameraCollisions = false; v.enabled = !intro; });
			r.cam = Go("Main Camera", "MainCamera", r.rig);
			Add<Camera>(r.cam);
			var shake = Add<CameraShake>(r.cam);
			r.rig.transform.position = new Vector3(0, 5, -10);
			r.bar = Add<UISlider>(Go("bar", "nitroBar"));
			r.slot2 = Label("Slot2");
			r.slot4 = Label("slot4");
			r.ui = Go("UI Root");
			r.light = Add<Light>(Go("Sun", "directionalLight"));
			if (intro)
				r.cc = Add<CameraController>(r.rig, x => {
					// Twelve path points at x = 0, 10, ... 110 and six look targets at x = 20 i, z
					// = 50. Five legs run at speed 0.5 and the last at 0.1.
					x.movePathAll = Enumerable.Range(0, 12).Select(i => At("p", "Untagged", 10 * i, 0).transform).ToArray();
					x.lookTargetAll = Enumerable.Range(0, 6).Select(i => At("l", "Untagged", 20 * i, 50).transform).ToArray();
					x.speeds = new[] { .5f, .5f, .5f, .5f, .5f, .1f };
					x.transition = Add<MeshRenderer>(Go("fade"), m => m.sharedMaterials = new[] { new Material() });
					x.cS = shake;
					x.UIRoot = r.ui;
				});
		});
		return r;
	}

	static float Fade(R r) => r.cc.transition.materials[0].GetColor("_TintColor").a;

	/// <summary>
	/// The first leg sees the rig at x 7.5 after 1.5 s, with the fade clear, the UI hidden and
	/// engine audio off. Near the end of the leg the fade rises to 0.1–0.2, and just past x 20 the
	/// rig faces look target (20,0,50). A touch skips ahead to about x 100. The rev sound then
	/// plays at the saved "engVol" and later the backfire fires. Only 0.3 s after that does the
	/// race run, with the chase camera, throttle from the Vertical axis, engine audio and UI on and
	/// the flyover off.
	/// </summary>
	[Fact]
	public void IntroFliesItsLegsThenHandsOverTheRace()
	{
		var r = Race();
		var car = r.car;
		ObscuredPrefs.SetFloat("engVol", .8f);
		Host.axes["Vertical"] = 1;
		Host.Run(1.5f);
		Assert.Equal(7.5f, r.rig.transform.position.x, 2);
		Assert.Equal(0, Fade(r), 2);
		Assert.False(r.ui.activeSelf);
		Assert.False(car.GetComponent<EngineAudio>().enabled);
		Host.Run(.48f);
		Assert.InRange(Fade(r), .1f, .2f);
		Host.Run(.1f);
		Assert.InRange(r.rig.transform.position.x, 20, 20.5f);
		Assert.Equal(0, Vector3.Distance((new Vector3(20, 0, 50) - r.rig.transform.position).normalized, r.rig.transform.forward), 3);
		Host.touches.Add(new Touch());
		Host.Run(.2f);
		Assert.InRange(r.rig.transform.position.x, 100, 100.5f);
		Host.Run(8.3f);
		var rev = r.rig.GetComponent<AudioSource>();
		Assert.True(rev.isPlaying);
		Assert.Equal(.8f, rev.volume, 3);
		Assert.False(car.GetComponent<VehicleAudio>().backfire.isPlaying);
		Host.Run(9.5f);
		Assert.True(car.GetComponent<VehicleAudio>().backfire.isPlaying);
		Assert.False(r.lc.running);
		Assert.False(r.vcc.enabled);
		Assert.Equal(0, car.GetComponent<VehicleController>().throttleInput);
		Host.Run(.3f);
		Assert.True(r.lc.running);
		Assert.True(r.vcc.enabled);
		Assert.Equal(1, car.GetComponent<VehicleController>().throttleInput);
		Assert.True(car.GetComponent<EngineAudio>().enabled);
		Assert.True(r.ui.activeSelf);
		Assert.False(r.cc.enabled);
	}

	/// <summary>
	/// After a SlideTo message, percentage eases from its start to 0.81, reading 0.06 after 0.5 s
	/// and 0.81 after 2 s.
	/// </summary>
	[Fact]
	public void SlideToEasesTheFlyoverThroughValueTo()
	{
		var r = Race();
		Host.Frame();
		r.rig.SendMessage("SlideTo", .81f);
		Host.Run(.5f);
		Assert.Equal(.06f, r.cc.percentage, 3);
		Host.Run(1.5f);
		Assert.Equal(.81f, r.cc.percentage, 3);
	}

	/// <summary>
	/// After 150 frames of 0.4 units along x, the rig sits 5 behind, level in z and at height 5,
	/// looking along (2,-1,0) down at the car. A gear change shortens the gap to 4.8, and nitro
	/// lengthens it to 6. With tilt on, x accelerations of 0.3, 0.9 and -0.9 roll the camera to
	/// 350, 340 and 20 degrees.
	/// </summary>
	[Fact]
	public void ChaseCameraFollowsBehindAndAboveTheCar()
	{
		var r = Race(false);
		var t = r.rig.transform;
		float Gap() => r.car.transform.position.x - t.position.x;
		Host.axes["Vertical"] = 1;
		for (int i = 0; i < 150; i++) {
			r.car.transform.position += new Vector3(.4f, 0, 0);
			Host.Frame();
		}
		Assert.Equal(5, Gap(), 2);
		Assert.Equal(0, t.position.z, 2);
		Assert.Equal(5, t.position.y, 1);
		Assert.Equal(0, Vector3.Distance(new Vector3(2, -1, 0).normalized, t.forward), 2);
		r.car.GetComponent<VehicleAudio>().gearChangeTiming = 0;
		Host.Run(.4f);
		Assert.Equal(4.8f, Gap(), 2);
		r.op.currentNitro = 10;
		r.op.nitroing = true;
		Host.Run(2);
		Assert.Equal(6, Gap(), 2);
		CameraSmoothFollow.ActiveTiltControl = 1;
		Host.acceleration = new Vector3(.3f, 0, 0);
		Host.Run(.5f);
		Assert.Equal(350, t.eulerAngles.z, 1);
		Host.acceleration = new Vector3(.9f, 0, 0);
		Host.Run(.5f);
		Assert.Equal(340, t.eulerAngles.z, 1);
		Host.acceleration = new Vector3(-.9f, 0, 0);
		Host.Run(.5f);
		Assert.Equal(20, t.eulerAngles.z, 1);
		// Put back to 0, the value Race sets, for the tests that follow.
		CameraSmoothFollow.ActiveTiltControl = 0;
	}

	/// <summary>
	/// "3up" gives nitro upgrade 3. One unit shows as 0.02 on the bar. While boosting, drive force
	/// rises from 2000 to 2480 and top speed from 27.78 to 30.558, and the second flame plays. Once
	/// the tank is empty, all three return and the flame stops.
	/// </summary>
	[Fact]
	public void NitroDrainsByTheNitroUpgradeAndBoosts()
	{
		PlayerPrefsX.SetIntArray("3up", new[] { 1, 1, 3 });
		var r = Race(false);
		var vc = r.car.GetComponent<VehicleController>();
		r.op.currentNitro = 1;
		Host.Frame();
		Assert.Equal(.02f, r.bar.value, 3);
		r.op.nitroing = true;
		Host.Run(.5f);
		// 2/s x (1 - 2000/10000 - (3 - 1) x 0.1)
		Assert.Equal(.4f, r.op.currentNitro, 3);
		Assert.Equal(.04f, r.bar.value, 3);
		Assert.Equal(2480, vc.maxDriveForce, 1);
		Assert.Equal(30.558f, vc.maxSpeedForward, 2);
		Assert.True(r.op.flames[1].isPlaying);
		Host.Run(.5f);
		Assert.Equal(0, r.op.currentNitro);
		Assert.Equal(2000, vc.maxDriveForce);
		Assert.Equal(27.78f, vc.maxSpeedForward);
		Assert.False(r.op.flames[1].isPlaying);
	}

	// The slot shows the points; none of them is nitro until some two seconds have passed.
	static void ShowsThenBanks(R r, GameObject slot, string points, float after, float nitro)
	{
		Assert.True(slot.activeSelf);
		Assert.Equal(points, slot.transform.GetChild(0).GetComponent<UILabel>().text);
		Host.Run(1.9f);
		Assert.Equal(0, r.op.currentNitro);
		// The extra wait brings the total just past two seconds, by which time the points must
		// have been converted into nitro.
		Host.Run(after);
		Assert.Equal(nitro, r.op.currentNitro, 3);
	}

	/// <summary>
	/// Entering a trigger tagged "destruction" shows 500 in Slot2 and banks 0.5 nitro about two
	/// seconds later.
	/// </summary>
	[Fact]
	public void DestructionShows500ThenBanksHalfANitro()
	{
		var r = Race(false);
		var d = Add<BoxCollider>(Go("crate", "destruction"));
		Host.Frame();
		r.car.SendMessage("OnTriggerEnter", d);
		Host.Frame();
		ShowsThenBanks(r, r.slot2, "500", .2f, .5f);
	}

	/// <summary>
	/// 16 m/s is 57.6 km/h and shows no slot, while 17 m/s is 61.2 km/h and scores. Staying on the
	/// edge for 41 frames gives 200 points in slot4, and 0.2 nitro is banked about two seconds
	/// after exit.
	/// </summary>
	[Fact]
	public void EdgeRunScoresAbove60AndBanksTwoSecondsAfter()
	{
		var r = Race(false);
		var e = Add<BoxCollider>(Go("edge", "edge"));
		Host.Frame();
		r.rb.velocity = new Vector3(16, 0, 0);
		r.car.SendMessage("OnTriggerStay", e);
		Assert.False(r.slot4.activeSelf);
		r.rb.velocity = new Vector3(17, 0, 0);
		for (int i = 0; i < 41; i++) {
			r.car.SendMessage("OnTriggerStay", e);
			Host.Frame();
		}
		r.car.SendMessage("OnTriggerExit", e);
		ShowsThenBanks(r, r.slot4, "200", .3f, .2f);
	}

	/// <summary>
	/// A car rolled to 170 degrees is set upright only once it has been over for more than two
	/// seconds. A lean of 350 is left alone, and so is 190 while moving at 6.
	/// </summary>
	[Fact]
	public void RolledSlowCarIsSetUprightAfterTwoSeconds()
	{
		var r = Race(false);
		var t = r.car.transform;
		t.eulerAngles = new Vector3(0, 0, 170);
		Host.Run(1.9f);
		Assert.Equal(170, t.eulerAngles.z, 1);
		Host.Run(.2f);
		Assert.Equal(0, t.eulerAngles.z, 1);
		t.eulerAngles = new Vector3(0, 0, 350);
		Host.Run(3);
		Assert.Equal(350, t.eulerAngles.z, 1);
		t.eulerAngles = new Vector3(0, 0, 190);
		r.rb.velocity = new Vector3(6, 0, 0);
		Host.Run(3);
		Assert.Equal(190, t.eulerAngles.z, 1);
	}

	/// <summary>
	/// Two cone hits in the same instant add 2 s only once, so 0.5 s becomes 2.5. The finish line
	/// stops the clock, and 2.5 beats goal 3 but not 2, which saves {1, 0, 0} for level 7.
	/// </summary>
	[Fact]
	public void ConeAddsTwoSecondsAndFinishSavesTheStars()
	{
		MenuUIAnimator.levelNumber = 7;
		MenuUIAnimator.objectiveTypes = new[] { 0, 0, 0 };
		MenuUIAnimator.goalTime = new[] { 3f, 2, 1 };
		var r = Race(false);
		var cone = Add<BoxCollider>(Go("cone", "cone"));
		Host.Frame();
		r.lc.StartTime();
		Host.Run(.5f);
		r.car.SendMessage("OnCollisionEnter", new Collision(cone));
		r.car.SendMessage("OnCollisionEnter", new Collision(cone));
		Assert.Equal(2.5f, r.lc.raceTime, 2);
		r.car.SendMessage("OnTriggerEnter", Add<BoxCollider>(Go("line", "FinishLine")));
		Host.Run(1);
		Assert.Equal(2.5f, r.lc.raceTime, 2);
		Assert.Equal(new[] { 1, 0, 0 }, PlayerPrefsX.GetIntArray("7"));
	}

	/// <summary>
	/// A collision with a layer-27 object stops the clock. Falling below y -7, but not to -6.9,
	/// also stops it and disables input and the chase camera. Neither saves stars for the level.
	/// </summary>
	[Fact]
	public void WaterAndPlaneStopTheClockWithNoStars()
	{
		MenuUIAnimator.levelNumber = 7;
		var r = Race(false);
		var plane = Go("plane");
		plane.layer = 27;
		Host.Frame();
		r.lc.StartTime();
		r.car.SendMessage("OnCollisionEnter", new Collision(Add<BoxCollider>(plane)));
		Assert.False(r.lc.running);
		r.lc.StartTime();
		r.car.transform.position = new Vector3(0, -6.9f, 0);
		Host.Frame();
		Assert.True(r.lc.running);
		r.car.transform.position = new Vector3(0, -7.1f, 0);
		Host.Frame();
		Assert.False(r.lc.running);
		Assert.False(r.car.GetComponent<VehicleStandardInput>().enabled);
		Assert.False(r.vcc.enabled);
		Assert.False(PlayerPrefs.HasKey("7"));
	}

	/// <summary>
	/// Entering "lightsOff" removes the car's layer bit from the light, and leaving restores -1,
	/// every bit set.
	/// </summary>
	[Fact]
	public void LightsOffZoneTakesTheCarLayerOffTheLight()
	{
		var r = Race(false);
		var z = Add<BoxCollider>(Go("zone", "lightsOff"));
		Host.Frame();
		r.car.SendMessage("OnTriggerEnter", z);
		Assert.Equal(~256, r.light.cullingMask);
		r.car.SendMessage("OnTriggerExit", z);
		Assert.Equal(-1, r.light.cullingMask);
	}

	/// <summary>
	/// Leaving a "rampa" trigger above 16 m/s freezes X and Z rotation until the next collision
	/// clears the constraints.
	/// </summary>
	[Fact]
	public void FastRampExitFreezesRotationUntilTheNextCollision()
	{
		var r = Race(false);
		var ramp = Add<BoxCollider>(Go("ramp", "rampa"));
		Host.Frame();
		r.rb.velocity = new Vector3(16, 0, 0);
		r.car.SendMessage("OnTriggerExit", ramp);
		Assert.Equal(RigidbodyConstraints.None, r.rb.constraints);
		r.rb.velocity = new Vector3(17, 0, 0);
		r.car.SendMessage("OnTriggerExit", ramp);
		Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, r.rb.constraints);
		r.car.SendMessage("OnCollisionEnter", new Collision(ramp));
		Assert.Equal(RigidbodyConstraints.None, r.rb.constraints);
	}

	/// <summary>
	/// A "cp" collider leaves the car facing 0 degrees, while an untagged child of the car turns it
	/// to 180.
	/// </summary>
	[Fact]
	public void TutorialTriggerTurnsTheCarForUntaggedCollidersOnly()
	{
		GameObject car = null, trig = null;
		Host.Build(() => {
			car = Go("Car", "Car");
			trig = Go("trigger");
			Add<SwitchCarTutOne>(trig, s => s.TH = Add<TutorialHandler>(Go("TH")).gameObject);
		});
		Host.Frame();
		trig.SendMessage("OnTriggerEnter", Add<BoxCollider>(Go("cp", "cp")));
		Assert.Equal(0, car.transform.eulerAngles.y, 1);
		trig.SendMessage("OnTriggerEnter", Add<BoxCollider>(Go("body", "Untagged", car)));
		Assert.Equal(180, car.transform.eulerAngles.y, 1);
	}

	/// <summary>
	/// With the car at yaw 90, each marker sits at the negated x and z of its target, with length
	/// capped at 50. So (6,8) becomes (-6,-8), (60,80) becomes (-30,-40), (0,-20) becomes (0,20)
	/// and (0,100) becomes (0,-50). The radar turns to z 270, and the template symbol stays hidden.
	/// Destroyed or retagged targets have their markers hidden.
	/// </summary>
	[Fact]
	public void RadarPinsMarkersAndHidesGoneTargets()
	{
		HandleDotPoint h = null;
		GameObject car = null, d = null, e = null, x = null, cp = null;
		Host.Build(() => {
			car = Go("Car", "Car");
			d = At("d", "donut", 6, 8);
			e = At("d", "donut", 60, 80);
			x = At("x", "destruction", 0, -20);
			cp = At("0", "Untagged", 0, 100);
			h = Add<HandleDotPoint>(Go("radar"), s => { s.donSimb = Go("ds"); s.desSimb = Go("xs"); s.cpSimb = Go("cs"); });
		});
		car.transform.eulerAngles = new Vector3(0, 90, 0);
		Host.Frame();
		var marks = new[] { h.donSimbs[0], h.donSimbs[1], h.destrSimbs[0], h.cpSimbs };
		var want = new[] { new Vector3(-6, -8, 0), new Vector3(-30, -40, 0), new Vector3(0, 20, 0), new Vector3(0, -50, 0) };
		for (int i = 0; i < 4; i++)
			Assert.Equal(0, Vector3.Distance(want[i], marks[i].transform.localPosition), 3);
		Assert.Equal(270, h.transform.eulerAngles.z, 1);
		Assert.False(h.donSimb.activeSelf);
		Object.Destroy(d);
		e.tag = "Untagged";
		Object.Destroy(x);
		Object.Destroy(cp);
		Host.Frame();
		Assert.All(marks, m => Assert.False(m.activeSelf));
	}

	/// <summary>
	/// Sparks play only for untagged contacts at 12 m/s, not at 11, and stop on exit. Each listed
	/// tag turns them off, and an untagged contact between tags turns them back on.
	/// </summary>
	[Fact]
	public void SparksOnlyOnFastUntaggedContact()
	{
		Rigidbody rb = null;
		SparkleAround s = null;
		Host.Build(() => {
			var car = Go("Car", "Car");
			rb = Add<Rigidbody>(car);
			s = Add<SparkleAround>(Go("sparks", "Untagged", car), a => a.sparkles = Add<ParticleSystem>(Go("p")));
		});
		var wall = Add<BoxCollider>(Go("wall"));
		void Touch(string tag, bool sparks)
		{
			wall.tag = tag;
			s.gameObject.SendMessage("OnTriggerStay", wall);
			Assert.Equal(sparks, s.sparkles.isPlaying);
		}
		rb.velocity = new Vector3(12, 0, 0);
		foreach (string tag in new[] { "cp", "FinishLine", "Car", "destruction", "lightsOff", "edge" }) {
			Touch("Untagged", true);
			Touch(tag, false);
		}
		Touch("Untagged", true);
		s.gameObject.SendMessage("OnTriggerExit", wall);
		Assert.False(s.sparkles.isPlaying);
		rb.velocity = new Vector3(11, 0, 0);
		Touch("Untagged", false);
	}

	/// <summary>
	/// After a frame the follower stands at the car's new position.
	/// </summary>
	[Fact]
	public void SeguiCarFollowsTheCar()
	{
		GameObject car = null, f = null;
		Host.Build(() => {
			car = Go("Car", "Car");
			f = Go("follower");
			Add<seguiCar>(f);
		});
		Host.Frame();
		car.transform.position = new Vector3(1, 2, 3);
		Host.Frame();
		Assert.Equal(0, Vector3.Distance(car.transform.position, f.transform.position), 3);
	}

	/// <summary>
	/// Only the car numbered 3 takes the saved "3col" colour; car 4 keeps its material's white.
	/// </summary>
	[Fact]
	public void RaceCarStartsInTheSavedColour()
	{
		Material a = new Material(), b = new Material { color = Color.white };
		PlayerPrefsX.SetFloatArray("3col", new[] { 1, .5f, 0, 1 });
		Host.Build(() => {
			Add<RaceColorChanger>(Go("Car", "Car"), c => { c.thisCarNumber = 3; c.LiveryMat = a; });
			Add<RaceColorChanger>(Go("Other"), c => { c.thisCarNumber = 4; c.LiveryMat = b; });
		});
		Host.Frame();
		Assert.True(a.color == new Color(1, .5f, 0, 1));
		Assert.True(b.color == Color.white);
	}

	/// <summary>
	/// The intro shake starts at 0.002 and rises to 0.006 after the skip, with the camera's local
	/// offset staying within it. Nitro later raises it to 0.1.
	/// </summary>
	[Fact]
	public void IntroShakeMovesTheCameraThenNitroTakesOver()
	{
		var r = Race();
		var s = r.cam.GetComponent<CameraShake>();
		float Moved() => new[] { r.cam.transform.localPosition.x, r.cam.transform.localPosition.y, r.cam.transform.localPosition.z }.Max(Mathf.Abs);
		Host.Frame();
		Assert.Equal(.002f, s.shakeAmount, 4);
		Host.touches.Add(new Touch());
		Host.Run(9.5f);
		Assert.Equal(.006f, s.shakeAmount, 4);
		Assert.InRange(Moved(), 1e-4f, .006f);
		Host.Run(9);
		r.op.currentNitro = 5;
		r.op.nitroing = true;
		Host.Frame();
		Assert.Equal(.1f, s.shakeAmount, 4);
		Assert.InRange(Moved(), .006f, .1f);
	}
}
