/*
 * Drives menu, loading-screen, options, sound, garage and camera components from small object
 * graphs built with Scene's Go and Add helpers. Frames, touches and elapsed time come through
 * Host, and each test asserts on labels, colours, slider values, saved prefs or positions. The
 * builders Card, Loading, Garage and TuningCamera create one component together with the named
 * objects and static fields it reads. Tests then call its handlers directly or through
 * SendMessage. Static fields such as MenuUIAnimator's and CarsMenuHandler.classToShow, and saved
 * prefs, carry over from one call to the next assertion within a test, so some tests set them
 * before building.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests : Scene
{
	/// <summary>
	/// The sprite starts at the all-zero colour, so a later assertion of default shows that nothing
	/// painted that star.
	/// </summary>
	static UISprite Star() => Add<UISprite>(Go("Star"), s => s.color = default);

	/// <summary>
	/// Makes one new transform per position, in argument order, for the path arrays the camera
	/// movers take.
	/// </summary>
	static Transform[] Points(params Vector3[] at) => at.Select(p => { var t = Go("P").transform; t.position = p; return t; }).ToArray();

	/// <summary>
	/// Builds a challenge card on the Play object inside Host.Build. UI Root, ClickSoundFx and
	/// SpaceforCat carry the names that the card or the assertions rely on.
	/// </summary>
	static GoToLevelWith Card()
	{
		// Assigned inside the Build lambda, so it stays null until Build runs it.
		GoToLevelWith card = null;
		Host.Build(() => {
			// This is the scene index the first test expects to be requested after a click on the
			// card.
			Add<MenuUIAnimator>(Go("UI Root"), m => m.loadingScene = 4);
			Add<PlayClick>(Add<AudioSource>(Go("ClickSoundFx")).gameObject);
			GameObject box = Go("Card"), play = Go("Play", parent: box);
			Add<UILabel>(Go("L", parent: Add<UISprite>(Go("SpaceforCat", parent: box)).gameObject));
			// TapLoadsCardDragDoesNot shows that a tap reaches the card only while Play is on
			// layer 11.
			play.layer = 11;
			// With the 20 by 20 collider, a tap at screen centre through the camera added in
			// TapLoadsCardDragDoesNot lands on Play.
			play.transform.position = new Vector3(0, 0, 10);
			Add<BoxCollider>(play, c => c.size = new Vector3(20, 20, 1));
			card = Add<GoToLevelWith>(play, g => {
				// Class 1 shows as the label "A" with a green SpaceforCat sprite in the first
				// test.
				g.raceClass = 1;
				g.sceneNumber = 2;
				g.levelNumber = 5;
				// Objective type 0 in the first slot gives the challenge text "  Hotlap", with two
				// leading spaces.
				g.objectiveTypes = new[] { 0, 1, 1 };
				// The second entry, 50, is the value the first test expects in
				// MenuUIAnimator.goalTime[1] after loading.
				g.targetTime = new[] { 60f, 50, 40 };
				g.myStars = new[] { Star(), Star(), Star() };
				g.thisChallenge = Add<UILabel>(Go("C"));
			});
		});
		return card;
	}

	/// <summary>
	/// Level 5 is saved as {1, 0, 0}, so only the first star turns white and the other two keep
	/// their untouched colour. Clicking the card copies its values into the static fields, plays
	/// the click and, after 0.04 s, requests scene 4.
	/// </summary>
	[Fact]
	public void ChallengeCardShowsStarsAndLoads()
	{
		PlayerPrefsX.SetIntArray("5", new[] { 1, 0, 0 });
		var card = Card();
		int loaded = 0;
		// Records the requested scene index in place of loading a scene.
		Host.sceneBuilder = i => loaded = i;
		Host.Frame();
		Assert.Equal(("A", new Color(0, 1, 0, 1), "  Hotlap"), (card.classLabel.text, GameObject.Find("SpaceforCat").GetComponent<UISprite>().color, card.thisChallenge.text));
		Assert.Equal(new[] { Color.white, default, default }, card.myStars.Select(s => s.color));
		card.OnLoadWithTheseValues();
		Assert.Equal((2, 5, 1000, 50f, 2), (MenuUIAnimator.whichScene, MenuUIAnimator.levelNumber, MenuUIAnimator.moneyPrizes[1], MenuUIAnimator.goalTime[1], CarsMenuHandler.classToShow));
		Assert.True(card.clicks.GetComponent<AudioSource>().isPlaying);
		Host.Run(0.04f);
		Assert.Equal(4, loaded);
	}

	/// <summary>
	/// Puts one touch at the screen centre (960, 540) for a frame, then one at (x, y) with the
	/// given phase for the next frame. Ended acts as a release and Moved as a drag.
	/// </summary>
	static void Swipe(float x, float y, TouchPhase end = TouchPhase.Ended)
	{
		Host.touches.Add(new Touch { position = new Vector2(960, 540) });
		Host.Frame();
		Host.touches.Add(new Touch { position = new Vector2(x, y), phase = end });
		Host.Frame();
	}

	[Fact]
	public void TapLoadsCardDragDoesNot()
	{
		var card = Card();
		Host.Build(() => {
			Add<Camera>(Go("CameraUI"));
			Add<SenseTheFuckingClick>(Go("Sense"));
		});
		// Reset first, because the static value would otherwise carry over from an earlier click.
		CarsMenuHandler.classToShow = 0;
		// A 200-pixel upward drag is not taken as a tap, so nothing loads.
		Swipe(960, 740);
		Assert.Equal(0, CarsMenuHandler.classToShow);
		card.gameObject.layer = 0;
		// A 140-pixel sideways move still counts as a tap. It only fails here because the card is
		// off layer 11.
		Swipe(1100, 540);
		Assert.Equal(0, CarsMenuHandler.classToShow);
		card.gameObject.layer = 11;
		Swipe(1100, 540);
		Assert.Equal(2, CarsMenuHandler.classToShow);
	}

	/// <summary>
	/// Sets the MenuUIAnimator statics before building, because the handler's texts are already
	/// asserted after a single frame. The goal times are shown as mm:ss:mmm: 83.5 becomes
	/// 01:23:500, 70.25 becomes 01:10:250 and 65 becomes 01:05:000.
	/// </summary>
	static loadingMenuHandler Loading(int scene, int level, params int[] types)
	{
		MenuUIAnimator.whichScene = scene;
		MenuUIAnimator.levelNumber = level;
		MenuUIAnimator.objectiveTypes = types;
		MenuUIAnimator.goalTime = new[] { 83.5f, 70.25f, 65 };
		// The three targets show, in order, as drift points, EdgeRun points and a donut count for
		// objective types 1, 2 and 4.
		MenuUIAnimator.pointsToReach = new[] { 100, 200, 3 };
		loadingMenuHandler h = null;
		Host.Build(() => h = Add<loadingMenuHandler>(Go("Loading"), l => {
			l.ChalType = Add<UILabel>(Go("T"));
			l.ChalTypeDescription = Add<UILabel>(Go("D"));
			l.secondStarType = Add<UILabel>(Go("2"));
			l.thirdStarType = Add<UILabel>(Go("3"));
			// Both fields share one label.
			l.infTime = l.infRank = Add<UILabel>(Go("I"));
			l.starsGained = new[] { Star(), Star(), Star() };
			l.locText = Add<UITexture>(Go("Loc"));
			l.locationTexture = new[] { new Texture() };
			l.loadBar = Add<UISlider>(Go("Bar"));
			// The container holds one Info label, which the free-run case expects to be removed.
			l.labelsContainer = Go("Labels");
			Add<UILabel>(Go("Info", parent: l.labelsContainer));
		}));
		Host.Frame();
		return h;
	}

	/// <summary>
	/// Level 5 is saved as {0, 1, 0}, so here only the middle star is white and unearned stars are
	/// black, unlike on the card. The texture shown is the only locationTexture entry. On the
	/// second frame the bar reads 0.9 and scene 2 has been requested.
	/// </summary>
	[Fact]
	public void LoadingShowsHotlapStarsAndLoads()
	{
		PlayerPrefsX.SetIntArray("5", new[] { 0, 1, 0 });
		int loaded = 0;
		Host.sceneBuilder = i => loaded = i;
		var h = Loading(1, 5, 0, 0, 0);
		Assert.Equal(("Hotlap", "Complete the challenge in less than 01:23:500", "Ace Lap 01:10:250", "Master Lap 01:05:000"),
			(h.ChalType.text, h.ChalTypeDescription.text, h.secondStarType.text, h.thirdStarType.text));
		Assert.Equal(new[] { Color.black, Color.white, Color.black }, h.starsGained.Select(s => s.color));
		Assert.Same(h.locationTexture[0], h.locText.mainTexture);
		Host.Frame();
		Assert.Equal((0.9f, 2), (h.loadBar.value, loaded));
	}

	[Fact]
	public void LoadingShowsPointsTutorialFreeRun()
	{
		// Level 6 has no saved stars, so all three stars are black.
		var h = Loading(1, 6, 1, 2, 4);
		Assert.Equal(("Drift", "Drift points to score: 100", "EdgeRun points to score: 200", "Donuts to complete: 3"),
			(h.ChalType.text, h.ChalTypeDescription.text, h.secondStarType.text, h.thirdStarType.text));
		Assert.All(h.starsGained, s => Assert.Equal(Color.black, s.color));
		// Clears the host, as the constructor does, so the next Loading call starts from an empty
		// scene.
		Host.Reset();
		// Scene 7 reads "Tutorial" even with the same objective types.
		Assert.Equal("Tutorial", Loading(7, 111, 1, 2, 4).ChalType.text);
		Host.Reset();
		// Level 111 in scene 1 is free run: the third star label becomes a single space, the third
		// star is hidden and the Info label is removed.
		h = Loading(1, 111, 1, 2, 4);
		Assert.Equal(("Free run", "Drive without pressure", " "), (h.ChalType.text, h.ChalTypeDescription.text, h.thirdStarType.text));
		Assert.False(h.starsGained[2].gameObject.activeSelf);
		Assert.Null(h.labelsContainer.GetComponentInChildren<UILabel>());
	}

	/// <summary>
	/// With nothing saved, the sliders start at 0.5, 0.5 and 1. The fx value goes to the four
	/// effect sources and the music value to the fifth; the engine value reaches none of them.
	/// Disabling and re-enabling the handler brings the sliders back to the values set before.
	/// </summary>
	[Fact]
	public void OptionsLoadSaveAndPushVolumes()
	{
		OptionsHandler o = null;
		Host.Build(() => {
			// The five names match, in order, the fields ncs, cssfx, ssf, usf and mds asserted
			// below.
			foreach (string n in new[] { "NewCarSound", "ClickSoundFx", "SpraySoundFx", "UpgradeSoundFx", "MusicaDiSottofondo" })
				Add<AudioSource>(Go(n));
			o = Add<OptionsHandler>(Go("Options"), h => {
				h.engineAudio = Add<UISlider>(Go("E"));
				h.fxAudio = Add<UISlider>(Go("F"));
				h.musicAudio = Add<UISlider>(Go("M"));
			});
		});
		Host.Frame();
		Assert.Equal((0.5f, 0.5f, 1f), (o.engineAudio.value, o.fxAudio.value, o.musicAudio.value));
		o.engineAudio.value = 0.2f;
		o.OnEngineAudioValueChange();
		o.fxAudio.value = 0.3f;
		o.OnfxAudioValueChange();
		o.musicAudio.value = 0.4f;
		o.OnMusicAudioValueChange();
		Assert.Equal(new[] { 0.3f, 0.3f, 0.3f, 0.3f, 0.4f }, new[] { o.ncs, o.cssfx, o.ssf, o.usf, o.mds }.Select(g => g.GetComponent<AudioSource>().volume));
		o.gameObject.SetActive(false);
		o.engineAudio.value = o.fxAudio.value = o.musicAudio.value = 0;
		o.gameObject.SetActive(true);
		Assert.Equal((0.2f, 0.3f, 0.4f), (o.engineAudio.value, o.fxAudio.value, o.musicAudio.value));
	}

	/// <summary>
	/// With "fxvol" saved as 0.3, each of the three sound components sets its source to that volume
	/// and plays when its handler is called.
	/// </summary>
	[Fact]
	public void SoundsTakeSavedFxVolumeAndPlay()
	{
		ObscuredPrefs.SetFloat("fxvol", 0.3f);
		AudioSource[] s = null;
		(PlayClick, PlaySpray, newCarSd) sounds = default;
		Host.Build(() => {
			s = new[] { Add<AudioSource>(Go("C")), Add<AudioSource>(Go("S")), Add<AudioSource>(Go("N")) };
			sounds = (Add<PlayClick>(s[0].gameObject), Add<PlaySpray>(s[1].gameObject), Add<newCarSd>(s[2].gameObject));
		});
		Host.Frame();
		sounds.Item1.onPlay();
		sounds.Item2.onColor();
		sounds.Item3.onPurchase();
		Assert.All(s, a => Assert.Equal((0.3f, true), (a.volume, a.isPlaying)));
	}

	/// <summary>
	/// Places the garage in a sceneBuilder and loads scene 1, so a second call rebuilds the garage
	/// while saved prefs remain. The nested loops create nine sliders named such as
	/// MaxTopSpeedBackground. The single colorButton at local x 10 is the one onOpenColorButtons
	/// spreads copies from.
	/// </summary>
	static Statistics Garage(int car)
	{
		Statistics st = null;
		Host.sceneBuilder = _ => {
			foreach (string n in new[] { "TopSpeed", "Acceleration", "Nitro" })
				foreach (string k in new[] { "Max", "", "Upgrade" })
					Add<UISlider>(Go(k + n + "Background"));
			Add<UISprite>(Go("CarClassBadge"));
			Add<UILabel>(Go("CarClassLabel"));
			st = Add<Statistics>(Go("Car"), t => {
				t.carNo = car;
				t.carClass = 3;
				t.actualMaxSpeed = 200;
				t.maxMaxSpeed = 320;
				t.actualAcceleration = t.actualNitro = 2500;
				t.maxAcceleration = t.maxNitro = 4000;
				t.upgradeSpeedPrices = t.upgradeAccePrices = t.upgradeNitroPrices = new int[5];
				t.paints = new[] { new Color(207 / 255f, 0, 0), new Color(33 / 255f, 1, 0), Color.black };
				t.LiveryMat = new Material();
				t.StripesMat = new Material();
			});
			GameObject b = Go("Button", "colorButton");
			b.transform.localPosition = new Vector3(10, 0, 0);
			Add<colorChanger>(b, c => c.statistics = st);
			Add<UISprite>(Go("Paint", parent: b));
		};
		Host.Load(1);
		Host.Frame();
		return st;
	}

	/// <summary>
	/// Car 7 in class 3 shows "Y" with a purple badge, and all three stats start at 0.8 for the
	/// maximum and 0.5 for current and upgrade. Each improve call adds 0.06, so two speed upgrades
	/// give 0.5, then 0.56, then 0.62. The saved "7up" is one more than each count: two speed, no
	/// acceleration and one nitro upgrade give {3, 1, 2}. Reloading restores the bars from it.
	/// </summary>
	[Fact]
	public void GarageBarsRiseOneStepPerUpgrade()
	{
		var s = Garage(7);
		Assert.Equal(("Y", new Color(178 / 255f, 0, 197 / 255f, 1)), (s.carClassLabel.text, s.carClassBadge.color));
		Assert.Equal(new[] { 0.8f, 0.5f, 0.5f, 0.8f, 0.5f, 0.5f, 0.8f, 0.5f, 0.5f },
			new[] { s.maxSpeedBar, s.currentSpeed, s.upgradeSpeed, s.maxAcceBar, s.currentAcce, s.upgradeAcce, s.maxNitroBar, s.currentNitro, s.upgradeNitro }.Select(b => b.value));
		s.improveSpeed();
		Assert.Equal(0.56, s.currentSpeed.value, 3);
		s.improveSpeed();
		s.improveNitro();
		Assert.Equal(0.62, s.currentSpeed.value, 3);
		Assert.Equal(new[] { 3, 1, 2 }, PlayerPrefsX.GetIntArray("7up"));
		s = Garage(7);
		Assert.Equal(0.62, s.currentSpeed.value, 3);
		Assert.Equal(0.56, s.currentNitro.value, 3);
		Assert.Equal(0.5f, s.currentAcce.value);
	}

	[Fact]
	public void GarageColoursOpenCloseReopen()
	{
		// Seeds a saved livery colour for car 11; the stripes colour asserted next follows from
		// it.
		PlayerPrefsX.SetFloatArray("11col", new[] { 225 / 255f, 0, 0, 1 });
		var s = Garage(11);
		Assert.Equal(new Color(33 / 255f, 48 / 255f, 122 / 255f, 1), s.StripesMat.color);
		// Runs twice so that reopening after a close is checked too. Each open gives three buttons
		// at x 10, 130 and 250, carrying the three paints, and each close leaves only the original
		// button.
		for (int k = 0; k < 2; k++) {
			s.onOpenColorButtons();
			var buttons = GameObject.FindGameObjectsWithTag("colorButton");
			Assert.Equal(new[] { 10f, 130, 250 }, buttons.Select(b => b.transform.localPosition.x));
			Assert.Equal(s.paints, buttons.Select(b => b.GetComponentInChildren<UISprite>().color));
			buttons[1].SendMessage("OnClick");
			Assert.Equal(new Color(225 / 255f, 222 / 255f, 222 / 255f, 1), s.StripesMat.color);
			s.onCloseColor();
			Assert.Single(GameObject.FindGameObjectsWithTag("colorButton"));
		}
		// A different saved red gives a grey stripes colour for car 12.
		PlayerPrefsX.SetFloatArray("12col", new[] { 15 / 255f, 0, 0, 1 });
		Assert.Equal(new Color(221 / 255f, 221 / 255f, 221 / 255f, 1), Garage(12).StripesMat.color);
	}

	/// <summary>
	/// Clicking a button with colorNumber 1 paints the livery with paints[1] and saves it under
	/// "7col" as four RGBA floats.
	/// </summary>
	[Fact]
	public void ColourClickPaintsAndSaves()
	{
		var s = Garage(7);
		var button = GameObject.FindWithTag("colorButton");
		button.GetComponent<colorChanger>().colorNumber = 1;
		button.SendMessage("OnClick");
		Assert.Equal(s.paints[1], s.LiveryMat.color);
		Assert.Equal(new[] { 33 / 255f, 1, 0, 1 }, PlayerPrefsX.GetFloatArray("7col"));
	}

	/// <summary>
	/// Along a four-point path at speed 2, the camera is halfway along the first leg at x 5 after
	/// 0.26 s. By then the fade alpha has dropped to 0.74 and its collider is on. After that, the
	/// height alternates 5, 0, 5 on each further half second. Orbit mode clears the fade. A
	/// 100-pixel drag to the right then turns yaw by 20 degrees while the camera keeps its distance
	/// and stays aimed at the target at the origin.
	/// </summary>
	[Fact]
	public void FlyThroughThenOrbitOnDrag()
	{
		itweenAnimatorMenu a = null;
		Transform target = null;
		MeshRenderer fade = null;
		Host.Build(() => {
			target = Go("Target").transform;
			fade = Add<MeshRenderer>(Go("Fade"), r => r.sharedMaterials = new[] { new Material() });
			// Starts disabled, so the assertion below shows that the flythrough turns it on.
			Add<BoxCollider>(fade.gameObject, c => c.enabled = false);
			GameObject cam = Go("Cam");
			Add<CamMouseOrbit>(cam, o => {
				o.target = target;
				// Left off so that only the mover places the camera until orbit mode is switched
				// on.
				o.enabled = false;
			});
			a = Add<itweenAnimatorMenu>(cam, m => {
				m.movePathAll = Points(new Vector3(0, 0, 10), new Vector3(10, 0, 10), new Vector3(0, 5, 10), new Vector3(10, 5, 10));
				m.speeds = new[] { 2f };
				m.lookTarget = target;
				m.transition = fade;
			});
		});
		Host.Run(0.26f);
		Transform t = a.transform;
		Assert.Equal((5, 0), (Mathf.RoundToInt(t.position.x), t.position.y));
		Assert.Equal(0.74, fade.materials[0].GetColor("_TintColor").a, 2);
		Assert.True(fade.GetComponent<Collider>().enabled);
		for (int k = 1; k < 4; k++) {
			Host.Run(0.5f);
			Assert.Equal(k % 2 * 5, t.position.y);
		}
		a.SwitchToOrbitMode();
		Assert.Equal(0, fade.materials[0].GetColor("_TintColor").a);
		float distance = t.position.magnitude, yaw = t.eulerAngles.y;
		Swipe(1060, 540, TouchPhase.Moved);
		Assert.Equal(0, (t.position + t.forward * distance).magnitude, 3);
		Assert.Equal(yaw + 20, t.eulerAngles.y, 2);
	}

	// The garage camera at a place, its path five points at p_i = origin + i step.
	static moveToTuningPoint TuningCamera(Vector3 at, Vector3 origin, Vector3 step)
	{
		moveToTuningPoint m = null;
		Host.Build(() => {
			Transform look = Go("Look").transform;
			GameObject cam = Go("Cam");
			cam.transform.position = at;
			Add<CamMouseOrbit>(cam, o => {
				o.target = look;
				o.enabled = false;
			});
			m = Add<moveToTuningPoint>(cam, p => {
				p.lookTarget = look;
				p.movePoints = Points(Enumerable.Range(0, 5).Select(i => origin + step * i).ToArray());
			});
		});
		return m;
	}

	/// <summary>
	/// On a path from x 0 to x 40, the camera reaches the last point by 1.1 s. Going back takes it
	/// through about x 20 at 0.5 s and to the first point at 1.1 s. It then hands over to
	/// CamMouseOrbit and disables itself.
	/// </summary>
	[Fact]
	public void TuningCameraThereAndBackThenOrbit()
	{
		moveToTuningPoint m = TuningCamera(new Vector3(1, 0, 1), Vector3.zero, new Vector3(10, 0, 0));
		Host.Run(1.1f);
		Assert.Equal(40, m.transform.position.x, 3);
		m.onBackToWhereIWas();
		Host.Run(0.5f);
		Assert.InRange(m.transform.position.x, 19, 21);
		Host.Run(0.6f);
		Assert.Equal(0, m.transform.position.x, 3);
		Assert.Equal((true, false), (m.GetComponent<CamMouseOrbit>().enabled, m.enabled));
	}

	/// <summary>
	/// The points are (0,5,-20), (10,5,-10), (20,5,0), (30,5,10) and (40,5,20). The start (19,6,1)
	/// is about 1.73 from (20,5,0), the nearest point. After one frame the camera lies on the
	/// segment on to (30,5,10), where z equals x minus 20. Going back stops it at (20,5,0).
	/// </summary>
	[Fact]
	public void TuningCameraStartsAndStopsAtTheNearestPointsOwnPlace()
	{
		moveToTuningPoint m = TuningCamera(new Vector3(19, 6, 1), new Vector3(0, 5, -20), new Vector3(10, 0, 10));
		Host.Frame();
		Transform t = m.transform;
		Assert.InRange(t.position.x, 20.01f, 29.99f);
		Assert.Equal(t.position.x - 20, t.position.z, 3);
		m.onBackToWhereIWas();
		Host.Run(0.5f);
		Assert.Equal(0, Vector3.Distance(t.position, new Vector3(20, 5, 0)), 3);
		Assert.Equal((true, false), (m.GetComponent<CamMouseOrbit>().enabled, m.enabled));
	}

	/// <summary>
	/// As the DrivingType text, 2 shows RWD while 3.7 and 4 both show AWD. The default type shows
	/// AUTO for 1 and 3, and the plain label appends its add suffix, so 50 shows "50 km/h".
	/// </summary>
	[Fact]
	public void SliderLabelsShowTheirValues()
	{
		UnityEngine.UI.Text drive = null, gear = null, speed = null;
		Host.Build(() => {
			drive = Add<UnityEngine.UI.Text>(Go("Drive"));
			Add<SliderTextShowText>(drive.gameObject, s => s.type = SliderTextShowText.Type.DrivingType);
			gear = Add<UnityEngine.UI.Text>(Go("Gear"));
			Add<SliderTextShowText>(gear.gameObject);
			speed = Add<UnityEngine.UI.Text>(Go("Speed"));
			Add<SliderTextShow>(speed.gameObject, s => s.add = " km/h");
		});
		Host.Frame();
		foreach (var (text, value, shown) in new[] { (drive, 2f, "RWD"), (drive, 3.7f, "AWD"), (drive, 4f, "AWD"), (gear, 1f, "AUTO"), (gear, 3f, "AUTO"), (speed, 50f, "50 km/h") }) {
			text.gameObject.SendMessage("ShowValue", value);
			Assert.Equal(shown, text.text);
		}
	}
}
