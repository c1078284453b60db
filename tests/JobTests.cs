/*
 * Exercises the app's Unity behaviours against a scripted host. Each test builds a small scene
 * from fresh GameObjects, drives it one fixed 1/60 s frame at a time through Run, and then checks
 * component fields, global render and physics settings, or text written to the console. xUnit
 * builds a new instance of the class for every test, so the constructor's host reset and console
 * redirect give each test an empty scene and an empty log. Add and Child keep scene setup to one
 * line per object.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Imagine.WebAR;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Collects everything written to Console during one test, so log messages can be checked with
    /// Assert.Contains.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// The host reset comes first so the new scene starts empty, and only then is console output
    /// captured into log.
    /// </summary>
    public JobTests()
    {
        Host.Reset();
        Console.SetOut(log);
    }

    /// <summary>
    /// Creates a new GameObject with the given name and returns the component added to it, so
    /// callers hold the component rather than the object.
    /// </summary>
    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Makes a named object and parents it; passing null, as the spawner test does, leaves it at
    /// the scene root.
    /// </summary>
    static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    /// <summary>
    /// Each frame lasts exactly 1/60 s and holds the given keys down, so 60 frames make one second
    /// of simulated time.
    /// </summary>
    static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(1 / 60f, keys);
        }
    }

    [Fact]
    public void BundlesGetMarkersInCallOrderAndTheTrackerStartsWhenAllHaveLoaded()
    {
        // The trailing slash matters: it keeps a bundle name added after the loader's URL inside
        // this folder.
        string dir = Directory.CreateTempSubdirectory().FullName + "/";
        foreach (string name in new[] { "chapel", "church" })
        {
            // Each bundle file is a gzip stream holding just its name and a newline.
            using (GZipStream gzip = new GZipStream(File.Create(dir + name + ".gzip"), CompressionLevel.Fastest))
            {
                gzip.Write(Encoding.UTF8.GetBytes(name + "\n"));
            }
        }
        ImageTracker tracker = Add<ImageTracker>("ImageTracker");
        tracker.gameObject.SetActive(false);
        LoadAssetRemote loader = Add<LoadAssetRemote>("Loader");
        loader.buildURL = new Uri(dir).AbsoluteUri;
        loader.targetParent = new GameObject("Targets").transform;
        loader.imageTracker = tracker.gameObject;
        loader.textInitGO = new GameObject("Init text");
        loader.gameObject.AddComponent<LaunchLoad>().launchAssetRemote = loader;
        // Only chapel is requested, yet the assertions expect both bundles, with chapel first and
        // church second.
        loader.gameObject.SendMessage("LoadM", "chapel");
        // After one frame the tracker is still off; it is switched on only once both markers
        // exist, which the second frame checks.
        Run(1);
        Assert.False(tracker.gameObject.activeSelf);
        Run(1);
        // Markers are named by load order, "marker" then "marker2", and the second container is
        // Container1 under targetParent.
        Assert.Equal(new[] { "marker", "marker2" }, tracker.imageTargets.Select(target => target.id));
        Assert.Equal("Container1", tracker.imageTargets[1].transform.name);
        Assert.Same(loader.targetParent, tracker.imageTargets[1].transform.parent);
        Assert.Equal(new[] { "chapel(Clone)", "church(Clone)" }, tracker.imageTargets.Select(target => target.transform.GetChild(0).name));
        Assert.True(tracker.gameObject.activeSelf);
        Assert.False(loader.textInitGO.activeSelf);
        Assert.Contains("Tracking marker, marker2", log.ToString());
        // A failed download only logs, and the two existing targets stay as they were.
        loader.LoadM("missing");
        Run(1);
        Assert.Contains("Failed to download AssetBundle!", log.ToString());
        Assert.Equal(2, tracker.imageTargets.Count);
    }

    [Fact]
    public void ThePictureBecomesTheImagesSpriteAndSizesTheContainer()
    {
        Image image = Add<Image>("Picture");
        image.enabled = false;
        LoadImage loader = image.gameObject.AddComponent<LoadImage>();
        // Images are looked up under the test assembly's folder; a request for "missing" is logged
        // as missing.jpg, so the name gets a .jpg suffix.
        loader.imageURL = new Uri(AppContext.BaseDirectory).AbsoluteUri;
        loader.goReference = image.gameObject;
        loader.rectContainer = image.gameObject.AddComponent<RectTransform>();
        Run(1);
        image.gameObject.SendMessage("LoadI", "missing");
        Run(1);
        Assert.Contains("missing.jpg", log.ToString());
        // A failed load leaves the sprite unset and the Image disabled.
        Assert.Null(image.sprite);
        Assert.False(image.enabled);
        image.gameObject.SendMessage("LoadI", "picture");
        Run(1);
        // The "picture" image is expected to be 40 by 30 pixels, and the container takes the same
        // size.
        Assert.Equal(new Rect(0, 0, 40, 30), image.sprite.rect);
        Assert.Equal(new Vector2(40, 30), loader.rectContainer.sizeDelta);
        Assert.True(image.enabled);
    }

    [Fact]
    public void OnlyTheValueOneChangesASettingAndKRemovesTheVideo()
    {
        Camera cam = Add<Camera>("Camera");
        ControlSettings settings = Add<ControlSettings>("Settings");
        settings.cam = cam;
        settings.arCam = cam.gameObject.AddComponent<ARCamera>();
        settings.iTracker = Add<ImageTracker>("Tracker");
        settings.fpsDisplay = Add<FPSDisplay>("Fps");
        settings.fpsDisplay.enabled = false;
        Run(1);
        // Zero switches nothing on: HDR stays off and no post-processing component is added.
        settings.gameObject.SendMessage("SetPP", 0);
        Assert.False(cam.allowHDR);
        Assert.Null(settings.GetComponent<PostProcessingBehaviour>());
        // Value 1 sets the video plane to TEXTURE_PTR, turns on HDR with a post-processing
        // profile, shows the FPS overlay and enables tracker debug mode.
        settings.gameObject.SendMessage("SetVideoBG", 1);
        settings.gameObject.SendMessage("SetPP", 1);
        settings.gameObject.SendMessage("SetDebug", 1);
        Assert.Equal(ARCamera.VideoPlaneMode.TEXTURE_PTR, settings.arCam.videoPlaneMode);
        Assert.True(cam.allowHDR);
        Assert.IsType<PostProcessingProfile>(settings.GetComponent<PostProcessingBehaviour>().profile);
        Assert.True(settings.fpsDisplay.enabled);
        Assert.True(settings.iTracker.trackerSettings.debugMode);
        // Holding K for a single frame clears the video plane mode to NONE.
        Run(1, KeyCode.K);
        Assert.Equal(ARCamera.VideoPlaneMode.NONE, settings.arCam.videoPlaneMode);
    }

    [Fact]
    public void TheOverlayShowsTheSmoothedFrameTimeAtTwoPercentOfTheScreen()
    {
        FPSDisplay fps = Add<FPSDisplay>("Fps");
        fps.enabled = false;
        // While the component is disabled, no label is drawn.
        Run(1);
        Assert.Empty(GUI.labels);
        fps.enabled = true;
        Run(1);
        var label = Assert.Single(GUI.labels);
        // The expected 1.7 ms is a tenth of the single 16.67 ms frame, and 1000 / 1.667 gives the
        // 600 fps. The font size uses integer division, so a 1080 pixel screen would give 21.
        Assert.Equal("1.7 ms (600 fps)", label.text);
        Assert.Equal(Screen.height * 2 / 100, label.style.fontSize);
    }

    [Fact]
    public void CaptionsFollowTheCameraAndEnterTurnsOffOnlyItsButton()
    {
        Camera cam = Add<Camera>("Camera");
        EventManager events = Add<EventManager>("Captions");
        events.pc = events.gameObject.AddComponent<ParentConstraint>();
        events.captionText = events.gameObject.AddComponent<TMP_Text>();
        events.captions = new[] { "one", "two", "three" };
        events.buttons = new[] { Add<Button>("1"), Add<Button>("2"), Add<Button>("3") };
        Run(1);
        // The caption object is constrained to the camera, so moving the camera moves it on the
        // next frame.
        cam.transform.position = new Vector3(1, 2, 3);
        Run(1);
        Assert.Equal(new Vector3(1, 2, 3), events.transform.position);
        // Enter takes a zero-based index: 1 shows the second caption and turns off only the second
        // button.
        events.gameObject.SendMessage("Enter", 1);
        Assert.Equal("two", events.captionText.text);
        Assert.Equal(new[] { true, false, true }, events.buttons.Select(button => button.interactable));
        events.gameObject.SendMessage("FreezeAllButtons");
        Assert.All(events.buttons, button => Assert.False(button.interactable));
    }

    [Fact]
    public void AFoundMarkerPlaysMainAndSetsSkyboxAndAmbientLight()
    {
        MarkerManager marker = Add<MarkerManager>("Marker");
        // Builds Model/Content/Animated for the animator and Model/Environment holding Skybox and
        // EnvColor renderers. MarkerFound is expected to use that skybox material and that
        // emission color.
        Transform model = Child("Model", marker.transform);
        Animator animator = Child("Animated", Child("Content", model)).gameObject.AddComponent<Animator>();
        Transform environment = Child("Environment", model);
        Material sky = new Material();
        Child("Skybox", environment).gameObject.AddComponent<MeshRenderer>().material = sky;
        Material envColor = new Material();
        envColor.SetColor("_EmissionColor", new Color(0.2f, 0.3f, 0.4f, 1));
        Child("EnvColor", environment).gameObject.AddComponent<MeshRenderer>().material = envColor;
        Run(1);
        marker.MarkerFound();
        Assert.Equal("Main", animator.playing);
        Assert.Same(sky, RenderSettings.skybox);
        Assert.Equal(new Color(0.2f, 0.3f, 0.4f, 1), RenderSettings.ambientLight);
    }

    [Fact]
    public void TheTargetGlidesToThePositionWithTheYawSlideThenSnapsAndMirrorsActiveState()
    {
        MatchPosition match = Add<MatchPosition>("Tracked");
        match.targetObject = new GameObject("Target");
        // The tracked object starts one unit along x with a yaw of 350 degrees, while the target
        // starts at the origin.
        match.transform.position = new Vector3(1, 0, 0);
        match.transform.localEulerAngles = new Vector3(0, 350, 0);
        Run(5);
        // After 5 frames the target is only partway there; after 60 more it has settled at 0.8
        // rather than at the tracked 1.
        Assert.InRange(match.targetObject.transform.position.x, 0.01f, 0.7f);
        Run(60);
        Assert.Equal(0.8f, match.targetObject.transform.position.x, 4);
        // Deactivating or activating the tracked object does the same to the target.
        match.gameObject.SetActive(false);
        Assert.False(match.targetObject.activeSelf);
        match.gameObject.SetActive(true);
        Assert.True(match.targetObject.activeSelf);
    }

    [Fact]
    public void MovesWithinTheThresholdAreIgnored()
    {
        MatchPosition match = Add<MatchPosition>("Tracked");
        match.targetObject = new GameObject("Target");
        // A 0.01 move from the origin leaves the target at 0. Later, once the target has settled
        // at 0.8, another 0.01 move leaves it there too.
        match.transform.position = new Vector3(0.01f, 0, 0);
        Run(90);
        Assert.Equal(0, match.targetObject.transform.position.x);
        match.transform.localEulerAngles = new Vector3(0, 350, 0);
        match.transform.position = new Vector3(1, 0, 0);
        Run(90);
        match.transform.position = new Vector3(1.01f, 0, 0);
        Run(90);
        Assert.Equal(0.8f, match.targetObject.transform.position.x, 4);
    }

    [Fact]
    public void TurnsTowardTheCameraByEasingTimesDeltaTimeOverDuration()
    {
        Add<Camera>("Camera").transform.position = new Vector3(10, 0, 0);
        LookAtTargetWithEasing look = Add<LookAtTargetWithEasing>("Look");
        look.easingRange = new Vector2(0.5f, 0.5f);
        Run(1);
        // The camera lies 90 degrees of yaw away. With easing 0.5 and one 1/60 s frame, the turn
        // is 90 × 0.5 / 60 = 0.75 degrees.
        Assert.Equal(90 * 0.5f / 60, look.transform.rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void MovesAlongItsDirectionAtSpeedPerSecond()
    {
        Mover mover = Add<Mover>("Mover");
        mover.direction = new Vector3(1, 0, 0);
        mover.speed = 2;
        // 60 frames is one second, so speed 2 along x gives 2 units.
        Run(60);
        Assert.Equal(2, mover.transform.localPosition.x, 3);
    }

    [Fact]
    public void SpawnsAClonePerMaxTimeDestroysItAfterTwoSecondsAndStopsOnDesInitialize()
    {
        Spawner spawner = Add<Spawner>("Spawner");
        // The spawner is yawed 90 degrees, yet the clone is expected at world yaw 45, equal to
        // initRotation, and at the spawn point's x of 3.
        spawner.transform.localEulerAngles = new Vector3(0, 90, 0);
        GameObject prefab = new GameObject("Fish");
        // The prefab's Mover is disabled, but the clone's Mover must be enabled.
        prefab.AddComponent<Mover>().enabled = false;
        spawner.objectsToSpawn = new[] { prefab };
        spawner.SpawningPoints = new[] { Child("Point", null) };
        spawner.SpawningPoints[0].position = new Vector3(3, 0, 0);
        spawner.initRotation = new Vector3(0, 45, 0);
        spawner.objectScale = 0.5f;
        spawner.Initialize();
        // 40 frames, about 0.67 s, is enough for exactly one clone, which becomes a child of the
        // spawner.
        Run(40);
        Transform fish = Assert.Single(spawner.transform.Cast<Transform>());
        Assert.Equal(3, fish.position.x, 4);
        Assert.Equal(45, fish.rotation.eulerAngles.y, 3);
        Assert.Equal(0.5f, fish.localScale.x);
        Assert.True(fish.GetComponent<Mover>().enabled);
        // After stopping, the clone still exists one second later and is gone after two, and no
        // further clone appears.
        spawner.DesInitialize();
        Run(60);
        Assert.Single(spawner.transform.Cast<Transform>());
        Run(60);
        Assert.Empty(spawner.transform);
    }

    [Fact]
    public void SetsLightFogGravityAndAProbeOfTheSkyboxTexture()
    {
        SceneManager scene = Add<SceneManager>("Scene");
        scene.environmentColor = new Color(0.1f, 0.2f, 0.3f, 1);
        scene.fogEnable = true;
        scene.fogEnd = 50;
        scene.physicOrientation = new Vector3(0, -1.62f, 0);
        // With a skybox texture set, a child holding a 10-unit Custom reflection probe is created,
        // and the texture becomes its baked texture.
        scene.skyboxTexture = new Texture2D(8, 8);
        Run(1);
        Assert.Equal(scene.environmentColor, RenderSettings.ambientLight);
        Assert.True(RenderSettings.fog);
        Assert.Equal(50, RenderSettings.fogEndDistance);
        Assert.Equal(new Vector3(0, -1.62f, 0), Physics.gravity);
        ReflectionProbe probe = scene.transform.GetChild(0).GetComponent<ReflectionProbe>();
        Assert.Equal(new Vector3(10, 10, 10), probe.size);
        Assert.Equal(UnityEngine.Rendering.ReflectionProbeMode.Custom, probe.mode);
        Assert.Same(scene.skyboxTexture, probe.customBakedTexture);
    }

    [Fact]
    public void NoSkyboxTextureMeansNoProbe()
    {
        SceneManager scene = Add<SceneManager>("Scene");
        Run(1);
        // Without a texture no child is created, and fog stays off.
        Assert.Empty(scene.transform);
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void AColliderEnteringTheTriggerSetsTheClothWind()
    {
        SetCloth trigger = Add<SetCloth>("Trigger");
        trigger.cloth = Add<Cloth>("Flag");
        trigger.externalAcceleration = new Vector3(2, 0, 1);
        Run(1);
        // SendMessage stands in for a collider entering the trigger, and the cloth then takes the
        // component's acceleration.
        trigger.gameObject.SendMessage("OnTriggerEnter", Add<Collider>("Ball"));
        Assert.Equal(new Vector3(2, 0, 1), trigger.cloth.externalAcceleration);
    }

    [Fact]
    public void TheTextureScrollsOneTileInTwoSecondsAtHalfSpeedUntilDesinitialized()
    {
        SetScrolling scrolling = Add<SetScrolling>("Water");
        Material water = scrolling.gameObject.AddComponent<MeshRenderer>().material = new Material();
        scrolling.gameObjectToChange = scrolling.gameObject;
        scrolling.ScrollSpeed = new Vector2(0.5f, 0);
        // 120 frames is two seconds at 0.5 tiles per second, giving an offset of 1.
        Run(120);
        Assert.Equal(1, water.GetTextureOffset("_MainTex").x, 3);
        scrolling.Desinitialize();
        // While desinitialized, the offset stays at 1.
        Run(60);
        Assert.Equal(1, water.GetTextureOffset("_MainTex").x, 3);
        scrolling.Initialize();
        Run(60);
        // After 60 frames running again the offset is 2. That is 0.5 times the 4 s of total
        // simulated time (240 frames), not times the 3 s spent scrolling.
        Assert.Equal(2, water.GetTextureOffset("_MainTex").x, 3);
    }

    [Fact]
    public void TheUpArrowSpinsTheWheelAndTheMotionAmountIsClamped()
    {
        Rigidbody body = Add<Rigidbody>("Wheel");
        ExampleWheelController wheel = body.gameObject.AddComponent<ExampleWheelController>();
        wheel.acceleration = 60;
        Material motion = (wheel.motionVectorRenderer = Add<MeshRenderer>("Motion")).material = new Material();
        Run(1);
        // Ten frames with the up arrow held give a motion amount of 0.1.
        Run(10, KeyCode.UpArrow);
        Assert.Equal(0.1f, motion.GetFloat(Shader.PropertyToID("_MotionAmount")), 4);
        // After 120 more frames the spin reaches -100 on x, while the motion amount stops at 0.25.
        Run(120, KeyCode.UpArrow);
        Assert.Equal(-100, body.angularVelocity.x, 3);
        Assert.Equal(0.25f, motion.GetFloat(Shader.PropertyToID("_MotionAmount")));
    }
}
