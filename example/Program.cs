// The start: one round of the game. This program plays Unity's part and no more: it builds each
// scene in code as its scene file would, runs frames, feeds touches and the throttle axis, moves
// the car as the physics engine would, and delivers the trigger and collision messages. All that
// it prints was worked out by the game's scripts.
using System;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;

// Build index of the loading screen, and the level number, whose text "5" is the PlayerPrefs key
// for the saved stars.
const int LoadingScene = 9, Level = 5;
// Set by the scene builders below; each stays null until its scene is built, and a reload points
// it at the new scene's object.
GoToLevelWith card = null;
loadingMenuHandler loading = null;
LevelController clock = null;
OverridePhysics car = null;
VehicleController vehicle = null;
CameraController intro = null;
GameObject cone = null, destruction = null, finish = null;

// Index 0 builds the menu and 9 the loading screen; any other index builds the race.
Host.sceneBuilder = index => {
	if (index == 0)
		Menu();
	else if (index == LoadingScene)
		Loading();
	else
		Race();
};

Console.WriteLine("== Menu, scene 0");
Host.Load(0);
Host.Frame();
PrintCard();
Console.WriteLine("Tap the card");
// Frame clears touches after each frame, so Began and Ended go in separate frames. The point is
// the centre of the default 1920 by 1080 screen, and from CameraUI at the origin its ray runs
// along +z into the Challenge box.
Host.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(960, 540) });
Host.Frame();
Host.touches.Add(new Touch { phase = TouchPhase.Ended, position = new Vector2(960, 540) });
// Frame holds a queued load at progress 0.9 for one frame and builds the scene on the next, so the
// menu lasts more than one frame after the tap.
while (SceneManager.GetActiveScene().buildIndex == 0)
	Host.Frame();

Console.WriteLine($"== Loading screen, scene {LoadingScene}");
Host.Frame();
Console.WriteLine($"{loading.ChalType.text}: {loading.ChalTypeDescription.text}");
Console.WriteLine($"Stars: {loading.secondStarType.text}, {loading.thirdStarType.text}; {Stars(loading.starsGained)}");
while (SceneManager.GetActiveScene().buildIndex == LoadingScene) {
	Console.WriteLine($"Loading bar {loading.loadBar.value:F1}");
	Host.Frame();
}
Console.WriteLine($"Loading bar {loading.loadBar.value:F1}: the race scene is loaded");

Console.WriteLine($"== Race, scene {SceneManager.GetActiveScene().buildIndex} (whichScene {MenuUIAnimator.whichScene} + 1)");
// The clock runs only after LevelController.StartTime, so frames run until a scene script calls
// it.
while (!clock.running)
	Host.Frame();
Console.WriteLine($"The intro hands over at {Time.time:F2} s: the clock starts; flyover on: {intro.enabled}");
// VehicleStandardInput copies this axis into throttleInput during a frame, so the first Drive step
// below still uses the earlier throttle.
Host.axes["Vertical"] = 1;
Drive(3);
Console.WriteLine($"Throttle {vehicle.throttleInput}, clock {clock.raceTime:F2} s");
// Nothing collides by itself here, so the host sends the message with the cone's collider wrapped
// in a Collision.
car.gameObject.SendMessage("OnCollisionEnter", new Collision(cone.GetComponent<Collider>()));
Console.WriteLine($"Hit a cone: clock {clock.raceTime:F2} s");
Drive(1);
car.gameObject.SendMessage("OnTriggerEnter", destruction.GetComponent<Collider>());
Console.WriteLine($"Through a destruction object: label {car.destrLabel.transform.GetChild(0).GetComponent<UILabel>().text}");
Drive(2.5f);
Console.WriteLine($"Destruction points {car.globalDestrPoint}, nitro {car.currentNitro:F2}, bar {car.NitroBar.value:F3}");
car.nitroing = true;
Drive(0.1f);
Console.WriteLine($"Nitro on: nitro {car.currentNitro:F2}, drive force {vehicle.maxDriveForce:F0}, top speed {vehicle.maxSpeedForward:F2}");
Drive(1);
Console.WriteLine($"Tank dry: nitro {car.currentNitro:F2}, drive force {vehicle.maxDriveForce:F0}, top speed {vehicle.maxSpeedForward:F2}");
Drive(12);
car.gameObject.SendMessage("OnTriggerEnter", finish.GetComponent<Collider>());
Drive(1);
Console.WriteLine($"Finish line: clock {clock.raceTime:F2} s, stars saved under \"{Level}\": {string.Join(",", PlayerPrefsX.GetIntArray(Level.ToString()))}");

Console.WriteLine("== Back to the menu, scene 0");
// A fresh build of the menu: card now points at a new GoToLevelWith, so what it shows comes from
// saved state, not from the earlier card.
Host.Load(0);
Host.Frame();
PrintCard();

void PrintCard() => Console.WriteLine($"Card: class {card.classLabel.text},{card.thisChallenge.text}, stars {Stars(card.myStars)}");

// StarSprites starts every star black, so a white star is one a script recoloured; any other
// colour prints as its value.
string Stars(UISprite[] stars) => string.Join(" ", stars.Select(s => s.color == Color.white ? "white" : s.color == Color.black ? "black" : s.color.ToString()));

// The physics engine's part: the car runs along its heading at throttle times top speed.
void Drive(float seconds)
{
	// Steps of 0.02 s: Drive(3) runs t = 0, 0.02, … 2.98, 150 frames, and the 1e-4 margin keeps
	// float rounding from adding a 151st.
	for (float t = 0; t < seconds - 1e-4f; t += 0.02f) {
		Rigidbody body = car.GetComponent<Rigidbody>();
		// Velocity comes from heading, throttle and top speed before the frame, and the position
		// moves by it over the same 0.02 s Frame uses; at throttle 1 and 27.78 m/s that is about
		// 0.56 m per step.
		body.velocity = car.transform.forward * vehicle.throttleInput * vehicle.maxSpeedForward;
		car.transform.position += body.velocity * 0.02f;
		Host.Frame();
	}
}

GameObject Go(string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
{
	var go = new GameObject(name) { tag = tag };
	if (parent != null)
		go.transform.parent = parent.transform;
	go.transform.position = new Vector3(x, y, z);
	return go;
}

T Add<T>(GameObject go, Action<T> set = null) where T : Component
{
	// Host.Build wakes the scene's components only after the builder returns, so set fills in
	// their fields as a scene file would, before Awake and OnEnable run.
	T c = go.AddComponent<T>();
	set?.Invoke(c);
	return c;
}

UISprite[] StarSprites(GameObject parent) => Enumerable.Range(0, 3).Select(i => Add<UISprite>(Go("Star" + i, parent), s => s.color = Color.black)).ToArray();

void Menu()
{
	Add<Camera>(Go("CameraUI"));
	Add<SenseTheFuckingClick>(Go("TouchHandler"));
	Add<MenuUIAnimator>(Go("UI Root"), m => m.loadingScene = LoadingScene);
	GameObject clicks = Go("ClickSoundFx");
	Add<AudioSource>(clicks);
	Add<PlayClick>(clicks);
	GameObject cardRoot = Go("Card");
	GameObject cat = Go("SpaceforCat", cardRoot);
	Add<UISprite>(cat);
	Add<UILabel>(Go("ClassLabel", cat));
	GameObject challenge = Go("Challenge", cardRoot, z: 10);
	challenge.layer = 11;
	// A box 4 by 2 by 1 around z 10, so the centre tap's ray enters its near face at z 9.5.
	Add<BoxCollider>(challenge, b => b.size = new Vector3(4, 2, 1));
	card = Add<GoToLevelWith>(challenge, g => {
		g.raceClass = 0;
		g.sceneNumber = 1;
		g.levelNumber = Level;
		g.objectiveTypes = new[] { 0, 0, 0 };
		g.pointsTargets = new[] { 0, 0, 0 };
		g.availableTime = 60;
		// With every objective type 0, a hotlap, LevelController.Earned gives star i when raceTime
		// is at most goalTime[i], which OnGoToRace sets from its targetTime argument: a 22 s race
		// would earn 1,1,0.
		g.targetTime = new[] { 40f, 25f, 20f };
		g.thisChallenge = Add<UILabel>(Go("ChallengeLabel", cardRoot));
		g.myStars = StarSprites(cardRoot);
	});
}

void Loading()
{
	GameObject labels = Go("Labels");
	loading = Add<loadingMenuHandler>(Go("LoadingScreen"), l => {
		l.ChalType = Add<UILabel>(Go("ChalType", labels));
		l.ChalTypeDescription = Add<UILabel>(Go("ChalTypeDescription", labels));
		l.secondStarType = Add<UILabel>(Go("SecondStar", labels));
		l.thirdStarType = Add<UILabel>(Go("ThirdStar", labels));
		l.starsGained = StarSprites(Go("Stars"));
		l.locText = Add<UITexture>(Go("Location"));
		l.locationTexture = new[] { new Texture(), new Texture(), new Texture() };
		l.loadBar = Add<UISlider>(Go("LoadBar"));
		l.infTime = Add<UILabel>(Go("InfoTime"));
		l.infRank = Add<UILabel>(Go("InfoRank"));
		l.labelsContainer = labels;
	});
}

void Bonus(GameObject hud, string name, string tag)
{
	GameObject label = Go(name, hud, tag);
	Add<UILabel>(label);
	for (int i = 0; i < 4; i++)
		Add<UITweener>(label, t => t.duration = 0.5f);
	Add<UILabel>(Go("Points", label));
}

void Race()
{
	clock = Add<LevelController>(Go("LevelController", tag: "LevelController"));
	Add<Light>(Go("Directional Light", tag: "directionalLight"));
	GameObject hud = Go("UI Root");
	Add<UISlider>(Go("NitroBar", hud, "nitroBar"));
	Bonus(hud, "DestructionLabel", "Slot2");
	Bonus(hud, "EdgeLabel", "slot4");

	// LevelController.EndGame and TutorialHandler.giraCar find the car by this Car tag.
	GameObject body = Go("Car", tag: "Car");
	body.layer = LayerMask.NameToLayer("car");
	vehicle = Add<VehicleController>(body);
	Add<VehicleStandardInput>(body);
	Add<VehicleAudio>(body, a => a.backfire = Add<AudioSource>(body));
	Add<EngineAudio>(body);
	Add<VehicleViewConfig>(body);
	Add<Rigidbody>(body);
	Add<BoxCollider>(body, b => b.size = new Vector3(2, 1.4f, 4.5f));
	Add<RaceColorChanger>(body, r => { r.thisCarNumber = 3; r.LiveryMat = new Material(); });
	car = Add<OverridePhysics>(body, o => {
		o.nitroMaths = new[] { 2000f, 5000f };
		o.nitroTankMax = 10;
		o.flames = new[] { Add<ParticleSystem>(Go("FlameL", body)), Add<ParticleSystem>(Go("FlameR", body)) };
		o.lensflares = new[] { Add<LensFlare>(Go("Halo", body)) };
	});

	GameObject rig = Go("CameraRig", tag: "cameraController", y: 30, z: -60);
	// Built disabled: Wake calls OnEnable only on enabled behaviours and Frame updates only
	// enabled ones, so the follow camera stays idle until something enables it.
	Add<VehicleCameraController>(rig, v => { v.target = body.transform; v.enabled = false; });
	GameObject camera = Go("Main Camera", rig, "MainCamera", y: 30, z: -60);
	Add<Camera>(camera);
	Add<FlareLayer>(camera);
	GameObject transition = Go("Transition", camera);
	Add<BoxCollider>(transition);
	Renderer fade = Add<MeshRenderer>(transition, r => r.sharedMaterials = new[] { new Material() });
	intro = Add<CameraController>(rig, c => {
		// Twelve flight points zigzag up and forward: i = 3 gives x 20, y 13, z 30.
		c.movePathAll = Enumerable.Range(0, 12).Select(i => Go("Fly" + i, x: (i % 2) * 40 - 20, y: 10 + i, z: i * 10).transform).ToArray();
		c.lookTargetAll = Enumerable.Range(0, 6).Select(i => body.transform).ToArray();
		c.speeds = new[] { 1f, 1f, 1f, 1f, 1f, 1f };
		c.transition = fade;
		c.cS = Add<CameraShake>(camera);
		c.UIRoot = hud;
		c.revSound = new AudioClip();
	});

	cone = Go("Cone", tag: "cone", z: 80);
	destruction = Go("Crates", tag: "destruction", z: 110);
	finish = Go("Finish", tag: "FinishLine", z: 500);
	foreach (GameObject o in new[] { cone, destruction, finish })
		Add<BoxCollider>(o);
}
