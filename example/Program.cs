// The host's part, as Unity's editor and the web page would do it: builds one scene of the
// scripts, runs frames at 60 a second, sends the page's messages, holds keys and prints what each
// job did. Its argument is the base URL of the bundles and pictures; by default its data folder.
using System;
using System.IO;
using System.Linq;
using Imagine.WebAR;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

// With no argument the base is the data folder beside the program, turned into a file: URI that
// ends in a slash; UnityWebRequest in this program reads file: URLs straight from disk rather than
// over HTTP.
string baseUrl = args.Length > 0 ? args[0] : new Uri(Path.Combine(AppContext.BaseDirectory, "data") + "/").AbsoluteUri;

Camera cam = Add<Camera>("AR Camera");
ImageTracker tracker = Add<ImageTracker>("Image Tracker");
// The tracker starts inactive, and Host.Frame wakes and updates only objects active in the
// hierarchy, so its scripts get no calls until something activates it; the first report prints
// activeSelf to show whether that happened.
tracker.gameObject.SetActive(false);
LoadAssetRemote loader = Add<LoadAssetRemote>("Loader");
loader.buildURL = baseUrl;
loader.targetParent = new GameObject("Targets").transform;
loader.imageTracker = tracker.gameObject;
loader.textInitGO = new GameObject("Init text");
loader.gameObject.AddComponent<LaunchLoad>().launchAssetRemote = loader;

Image image = Add<Image>("Picture");
// The picture starts hidden; the report after the LoadI message prints whether it is shown.
image.enabled = false;
LoadImage loadImage = image.gameObject.AddComponent<LoadImage>();
loadImage.imageURL = baseUrl;
loadImage.goReference = image.gameObject;
// A second, separate transform component on the same object: gameObject.transform keeps returning
// the Transform made with the object, and the later report reads this container's sizeDelta.
loadImage.rectContainer = image.gameObject.AddComponent<RectTransform>();

ControlSettings settings = Add<ControlSettings>("Settings");
settings.cam = cam;
settings.arCam = cam.gameObject.AddComponent<ARCamera>();
settings.iTracker = tracker;
settings.fpsDisplay = settings.gameObject.AddComponent<FPSDisplay>();
// Switched off before its first frame, so Host.Frame gives the FPS display Awake but no OnEnable,
// Start or Update until something enables it.
settings.fpsDisplay.enabled = false;

EventManager events = Add<EventManager>("Captions");
events.pc = events.gameObject.AddComponent<ParentConstraint>();
events.captionText = events.gameObject.AddComponent<TMP_Text>();
events.captions = new[] { "Welcome", "The nave", "The tower" };
events.buttons = new[] { Add<Button>("Button 0"), Add<Button>("Button 1"), Add<Button>("Button 2") };

MarkerManager marker = Add<MarkerManager>("Marker");
Transform model = Child("Model", marker.transform);
// Church lies two levels below Model (Model/Content/Church); its Animator records the last state
// name played, which a later report prints.
Animator animator = Child("Church", Child("Content", model)).gameObject.AddComponent<Animator>();
Transform environment = Child("Environment", model);
Child("Skybox", environment).gameObject.AddComponent<MeshRenderer>().material = new Material { name = "Sunset sky" };
Material envColor = Child("EnvColor", environment).gameObject.AddComponent<MeshRenderer>().material = new Material();
envColor.SetColor("_EmissionColor", new Color(1, 0.8f, 0.6f, 1));

MatchPosition match = Add<MatchPosition>("Tracked marker");
match.targetObject = new GameObject("Follower");
LookAtTargetWithEasing look = Add<LookAtTargetWithEasing>("Signpost");
Mover cloud = Add<Mover>("Cloud");
cloud.direction = new Vector3(1, 0, 0);

Spawner spawner = Add<Spawner>("Spawner");
GameObject bird = new GameObject("Bird");
// The bird template stays in the scene, so its Mover is disabled to keep it from getting Update;
// Instantiate clones component fields, so copies start disabled too.
bird.AddComponent<Mover>().enabled = false;
spawner.objectsToSpawn = new[] { bird };
// Child with a null parent makes a root object, used as the only spawning point.
spawner.SpawningPoints = new[] { Child("Nest", null) };
spawner.initRotation = new Vector3(0, 90, 0);

SceneManager sceneSettings = Add<SceneManager>("Scene settings");
sceneSettings.environmentColor = new Color(0.3f, 0.3f, 0.4f, 1);
sceneSettings.fogEnable = true;
sceneSettings.fogEnd = 100;
sceneSettings.skyboxTexture = new Texture2D(256, 128);

SetCloth windZone = Add<SetCloth>("Wind zone");
windZone.cloth = Add<Cloth>("Flag");
windZone.externalAcceleration = new Vector3(3, 0, 1);

SetScrolling river = Add<SetScrolling>("River");
river.gameObjectToChange = river.gameObject;
Material water = river.gameObject.AddComponent<MeshRenderer>().material = new Material();
river.ScrollSpeed = new Vector2(0.5f, 0);

ExampleWheelController wheel = Add<ExampleWheelController>("Wheel");
wheel.gameObject.AddComponent<Rigidbody>();
wheel.acceleration = 20;
// One assignment chain: the renderer is stored in motionVectorRenderer, then given a fresh
// material, which is kept for reading _MotionAmount at the end.
Material motion = (wheel.motionVectorRenderer = wheel.gameObject.AddComponent<MeshRenderer>()).material = new Material();

// 30 frames at 1/60 s: the first gives each script on an active object Awake, and each enabled one
// OnEnable, Start and its first Update in that same frame.
Run(0.5f);
// Expects the scene settings object to have a first child carrying a ReflectionProbe by now;
// GetChild(0) throws if no child was made.
ReflectionProbe probe = sceneSettings.transform.GetChild(0).GetComponent<ReflectionProbe>();
Console.WriteLine($"ambient {RenderSettings.ambientLight}, fog {RenderSettings.fog} {RenderSettings.fogStartDistance}-{RenderSettings.fogEndDistance}, probe {probe.size} {probe.mode}, gravity {Physics.gravity}");
Console.WriteLine($"{string.Join(", ", tracker.imageTargets.Select(t => $"{t.id}: {t.transform.name}/{t.transform.GetChild(0).name}"))}, tracker on {tracker.gameObject.activeSelf}, init text {loader.textInitGO.activeSelf}");

// SendMessage calls the named method on each script of that object, passing the value when the
// method takes one argument.
image.gameObject.SendMessage("LoadI", "picture");
settings.gameObject.SendMessage("SetVideoBG", 1);
settings.gameObject.SendMessage("SetPP", 1);
settings.gameObject.SendMessage("SetDebug", 1);
Run(0.1f);
Console.WriteLine($"sprite {image.sprite.rect.width}x{image.sprite.rect.height}, container {loadImage.rectContainer.sizeDelta.x}x{loadImage.rectContainer.sizeDelta.y}, shown {image.enabled}");
Console.WriteLine($"video {settings.arCam.videoPlaneMode}, HDR {cam.allowHDR}, post-processing {settings.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.name}, debug {tracker.trackerSettings.debugMode}");
// K is held in every one of these frames, but GetKeyDown sees it only in the first; GUI.labels is
// cleared at the start of each frame, so the overlay read here comes from the last frame's OnGUI.
Run(0.1f, KeyCode.K);
Console.WriteLine($"K: video {settings.arCam.videoPlaneMode}; overlay \"{GUI.labels[0].text}\", font {GUI.labels[0].style.fontSize}");

cam.transform.position = new Vector3(0, 1.6f, -2);
events.gameObject.SendMessage("Enter", 1);
marker.MarkerFound();
match.transform.position = new Vector3(1, 0, 0);
match.transform.localEulerAngles = new Vector3(0, 350, 0);
spawner.Initialize();
// Nothing here raises trigger messages, so OnTriggerEnter is sent by hand to the wind zone's
// scripts with a new Visitor collider.
windZone.gameObject.SendMessage("OnTriggerEnter", Add<Collider>("Visitor"));
// 120 frames with UpArrow held, so GetKey is true in each of them and GetKeyDown only in the
// first.
Run(2, KeyCode.UpArrow);
Console.WriteLine($"caption \"{events.captionText.text}\", buttons {string.Join(" ", events.buttons.Select(b => b.interactable))}, at {events.transform.position}");
Console.WriteLine($"plays {animator.playing}, skybox {RenderSettings.skybox.name}, ambient {RenderSettings.ambientLight}");
Console.WriteLine($"follower {match.targetObject.transform.position}; signpost yaw {look.transform.rotation.eulerAngles.y:F1}; cloud {cloud.transform.localPosition}");
// Counts only the spawner's direct children, so only birds parented to the spawner count;
// GetChild(0) throws if there are none.
Console.WriteLine($"{spawner.transform.Cast<Transform>().Count()} birds at yaw {spawner.transform.GetChild(0).rotation.eulerAngles.y:F0}; wind {windZone.cloth.externalAcceleration}");
Console.WriteLine($"offset {water.GetTextureOffset("_MainTex").x:F2} at {Time.time:F1} s; motion {motion.GetFloat(Shader.PropertyToID("_MotionAmount")):F2}");

// Makes a root GameObject with one component; a Behaviour is only queued here and gets Awake and
// OnEnable in the next Host.Frame, after the fields set on it below.
static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

// The parent setter keeps the world pose, so the new child stays at the world origin whatever its
// parent's pose; a null parent leaves a root object.
static Transform Child(string name, Transform parent)
{
    Transform child = new GameObject(name).transform;
    child.parent = parent;
    return child;
}

// One frame per 1/60 s of the span, so 0.5 gives 30 frames and 2 gives 120; the same keys count as
// held in every frame.
static void Run(float seconds, params KeyCode[] keys)
{
    for (int i = 0; i < seconds * 60; i++)
    {
        Host.Frame(1 / 60f, keys);
    }
}
