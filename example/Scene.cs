/*
 * Builds the whole scene when Engine.Load runs Build. Build creates the camera, floor,
 * environments, block machine, audio, bird, fuel, sun and canvases, then the GameController, whose
 * fields point at prefabs and canvas children made earlier. Node is where every object is created
 * and parented. Label, Window and NoChoiceWindow add the child texts a window needs before adding
 * its script. PoolPrefab builds every block kind, the ghost block and the flag as prefabs and
 * hands them all to one BlockPool prefab. Positions set on children are local to their parent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene Unity would load, built in code: every object the scripts find by name or path, with
/// the components, child order and inspector values of a released game, and the prefabs of the
/// block pool. The GameController is created last, so every other script wakes and starts before
/// its own, as the game's execution order requires. Art and sounds are blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Block sprites are 0.01 units a side, the same as the box colliders BlockPrefab gives most
    /// kinds; the two sound sprites serve both GameController and the music and sound buttons.
    /// </summary>
    static readonly Sprite unitSprite = new Sprite("block", new Vector2(0.01f, 0.01f));
    static readonly Sprite onSound = new Sprite("SoundOn", new Vector2(1, 1));
    static readonly Sprite offSound = new Sprite("SoundOff", new Vector2(1, 1));

    /// <summary>
    /// This order becomes the order of BlockPool.blockPrefabs, and each kind name is also its
    /// prefab's name.
    /// </summary>
    static readonly string[] BlockKinds = { "BasicBlock", "BigBlock", "BlackBlock", "Bank", "DoorBlock", "Esse", "Grid", "EmptyFlying", "Feather", "GlowingBall" };

    /// <summary>
    /// Each name becomes an inactive child of tutorial/Boxes in this order, so Intro is child 0 and
    /// there are eighteen boxes.
    /// </summary>
    static readonly string[] TutorialBoxes = {
        "Intro", "Bounce", "Controls", "Checkpoints", "FirstGhost", "FirstLight", "FirstDeath", "Pause", "FirstDeathStop",
        "Missed", "Spare", "SeeFlag", "LightUp", "BirdControl", "ClientIntro", "PowerFlame", "BackForward", "ShrinkGrow" };

    public static void Load()
    {
        Engine.Load(Build);
    }

    static void Build()
    {
        GameObject cameraGo = Node("MainCamera");
        // The camera stands 20 up and 45 back on z; OverPause and Over move with it as children of
        // FollowCamera.
        cameraGo.transform.position = new Vector3(0, 20, -45);
        cameraGo.AddComponent<Camera>();
        cameraGo.AddComponent<MainCamera>();
        GameObject follow = Node("FollowCamera", cameraGo);
        Node("OverPause", follow).AddComponent<Animator>();
        SpriteRenderer over = Node("Over", follow).AddComponent<SpriteRenderer>();
        over.sprite = new Sprite("over", new Vector2(200, 100));
        over.color = Color.black;

        // Water sits 10 below Floor, and its trigger is 100000 wide and 20 high, so the trigger's
        // top edge lies level with Floor.
        GameObject floor = Node("Floor", Node("StarDust"));
        floor.AddComponent<DeathFloor>();
        GameObject water = Node("Water", floor);
        water.transform.localPosition = new Vector3(0, -10, 0);
        BoxCollider2D waterCollider = water.AddComponent<BoxCollider2D>();
        waterCollider.size = new Vector2(100000, 20);
        waterCollider.isTrigger = true;

        GameObject environmentRoot = Node("Environments");
        // Four environments, indexed 0 to 3; AmbianceController gets this array, so an environment
        // id picks one of them.
        GameObject[] environments = new GameObject[4];
        for (int i = 0; i < environments.Length; i++)
        {
            environments[i] = Node("Environment" + i, environmentRoot);
            environments[i].AddComponent<SpriteRenderer>().sprite = new Sprite("environment" + i, new Vector2(200, 100));
        }

        Node("BlockMachine").AddComponent<BlockMachine>();
        Node("GhostParticles").AddComponent<ParticleSystem>();
        AudioManage audio = Node("AudioPlayer").AddComponent<AudioManage>();
        SetClips(audio);

        GameObject birdGo = Node("Bird");
        // The bird starts at (-2, 47), the sun's start (0, 45) plus the birdStartOffset (-2, 2)
        // set in BuildSun.
        birdGo.transform.position = new Vector3(-2, 47, 0);
        LineRenderer birdLine = birdGo.AddComponent<LineRenderer>();
        birdGo.AddComponent<Animator>();
        Bird bird = birdGo.AddComponent<Bird>();
        bird.c1 = new Color(1f, 0.9f, 0.3f);
        bird.c2 = new Color(1f, 0.5f, 0.1f);
        bird.c3 = new Color(0.6f, 0.2f, 0.9f);
        bird.c4 = new Color(0.2f, 0.6f, 1f);
        bird.MySortingLayer = "Bird";
        bird.MySortingOrderInLayer = 5;
        bird.SunDistance = 3;
        Node("BirdTrail", birdGo).AddComponent<ParticleSystem>();

        GameObject fuel = Node("BirdFuel");
        // Ten units, Unit1 to Unit10, spaced 0.3 apart at height 1, so Unit10 sits at x 3;
        // Inbetween follows as the eleventh child.
        for (int i = 1; i <= 10; i++) Node("Unit" + i, fuel).transform.localPosition = new Vector3(i * 0.3f, 1, 0);
        Node("Inbetween", fuel);
        fuel.AddComponent<Fuel>();

        // The bird's LineRenderer is passed in so the Sun can hold it as BirdLine.
        BuildSun(birdLine);
        BuildCanvas();
        // These two windows are roots of their own, not children of Canvas; their names still
        // start with Canvas.
        Window<UIRateGame>(null, "CanvasRate");
        Window<UIIAPLevels>(null, "CanvasIAP");

        // Created after everything else, so every object and prefab GameController refers to
        // already exists.
        GameObject gcGo = Node("GameController");
        gcGo.AddComponent<AmbianceController>().environments = environments;
        gcGo.AddComponent<NetworkHttp>();
        GameController gc = gcGo.AddComponent<GameController>();
        gc.ForceLevel = -1;
        gc.poolPrefab = PoolPrefab();
        gc.startsong = Clip("startsong");
        gc.OnSound = onSound;
        gc.OffSound = offSound;
        gc.GrayArrowColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        gc.ActiveArrowColor = Color.white;
        gc.OverStartColor = new Color(0, 0, 0, 0);
        gc.OverStartWhite = new Color(1, 1, 1, 0);
        gc.OverEndColor = Color.black;
        // GameObject.Find returns only active objects, and Canvas is active; Transform.Find then
        // reaches children by relative path, including SocialMediaPanel, Map and Share, which
        // BuildCanvas left inactive.
        Transform canvas = GameObject.Find("Canvas").transform;
        gc.SocialMedia = canvas.Find("DeleteProgression/SocialMedia").gameObject;
        gc.SocialMediaPanel = canvas.Find("SocialMediaPanel").gameObject;
        gc.dorsalioMap = canvas.Find("Map").gameObject;
        gc.ShareUI = canvas.Find("Share").gameObject;
    }

    static void BuildSun(LineRenderer birdLine)
    {
        GameObject sunGo = Node("CircleSun");
        sunGo.transform.position = new Vector3(0, 45, 0);
        // The drag of 0.3 slows the body over time; startPosition below repeats the transform's
        // (0, 45).
        sunGo.AddComponent<Rigidbody2D>().drag = 0.3f;
        sunGo.AddComponent<Animator>();
        // The sun's collider lives on this child, next to its relay, rather than on CircleSun.
        GameObject bounce = Node("BounceTrigger", sunGo);
        bounce.AddComponent<CircleCollider2D>().sharedMaterial = new PhysicsMaterial2D("SunBounce");
        bounce.AddComponent<SunCollisionRelay>();
        Sun sun = sunGo.AddComponent<Sun>();
        sun.MinSize = 1f;
        sun.MaxSize = 2f;
        sun.SizeInc = 0.01f;
        sun.bounce = 0.8f;
        sun.jumpForce = 1.5f;
        sun.startPosition = new Vector2(0, 45);
        sun.controlTouchCountTrigger = 5;
        sun.birdStartOffset = new Vector3(-2, 2, 0);
        sun.BirdLine = birdLine;
        sun.PurpleTail = Particles("PurpleTail", sunGo, 0.5f);
        sun.sunPs = Particles("SunFlame", sunGo, 1.5f);
        sun.Flame = Particles("Flame", sunGo, 0.6f);
        sun.Water = Particles("WaterSplash", sunGo, 1f);
        sun.Smoke = Particles("Smoke", sunGo, 1f);
        sun.BigFlame = Particles("BigFlame", sunGo, 0.8f);
        sun.Trail = Particles("Trail", sunGo, 0.5f);
        sun.FeatherPS = Particles("FeatherLight", sunGo, 1f);
    }

    static void BuildCanvas()
    {
        GameObject canvas = Node("Canvas");
        GameObject demoAds = Node("dorsalioDemoAds", canvas);
        for (int i = 1; i <= 3; i++) Node("DemoAd" + i, demoAds);
        Window<UIAdsYesNo>(canvas, "VideoPubYesNo");
        Node("LoadingVideo", canvas).AddComponent<UIAdsLoading>();
        NoChoiceWindow<UIAdsNoChoice>(canvas, "VideoPubNoChoice");
        NoChoiceWindow<UIAdsNoChoiceIAP>(canvas, "VideoPubNoChoiceIAP");
        Window<UINoConnection>(canvas, "NoConnection");
        GameObject quit = Node("Quit", canvas);
        Label(quit, "QuitBackText");
        quit.AddComponent<UIQuit>();
        GameObject worldShop = Window<UIIAPWorld>(canvas, "WorldIAP");
        // Five buttons, IAP1 to IAP5, go under the world shop window after its script.
        for (int i = 1; i <= 5; i++) Node("IAP" + i, worldShop).AddComponent<Button>();
        Window<UIIAPBuyTop>(canvas, "DemoVersion");
        Window<UIIAPBuySuccess>(canvas, "SunpolisPremium");
        Window<UISimpleMsg>(canvas, "IAPPromo1Msg1");
        Node("Sony10Suns", canvas);
        Window<UIIAPNoRestore>(canvas, "NoRestore");
        Node("SocialDORSALIO", canvas);
        Node("IapWorldIcon", canvas);
        Node("ControlButton", canvas).AddComponent<ControlButton>();

        // The counters are labels; FlagProgression, Points and Bounces also get an Animator, Suns
        // does not.
        Label(canvas, "FlagProgression").gameObject.AddComponent<Animator>();
        Label(canvas, "Suns");
        Label(canvas, "Points").gameObject.AddComponent<Animator>();
        Label(canvas, "Bounces").gameObject.AddComponent<Animator>();
        Node("FlagButton", canvas);

        GameObject options = Node("DeleteProgression", canvas);
        // DeleteProgression is the options panel: nine plain button nodes, then Music, Sounds and
        // Replay with their own children.
        foreach (string button in new[] { "GainSun", "Rate", "Restore", "LeaderBoards", "Achievements", "Social", "Screenshot", "Slideshow", "Delete" })
            Node(button, options);
        // Both the music and sound buttons start on the SoundOn sprite.
        Node("ButtonMusic", Node("Music", options)).AddComponent<Image>().sprite = onSound;
        Node("ButtonSounds", Node("Sounds", options)).AddComponent<Image>().sprite = onSound;
        GameObject replay = Node("Replay", options);
        Node("ButtonLeft", replay).AddComponent<Image>();
        Label(replay, "CheckpointNumber");
        Node("ButtonRight", replay).AddComponent<Image>();

        Node("SocialMedia", options);
        GameObject panel = Node("SocialMediaPanel", canvas);
        foreach (string link in new[] { "Face", "Insta", "Twit", "ChinaMainLand", "ChinaGoogleApple" }) Node(link, panel);
        // The panel, Map and Share start inactive.
        panel.SetActive(false);
        Node("Map", canvas).SetActive(false);
        Node("Share", canvas).SetActive(false);

        GameObject tutorialGo = Node("tutorial", canvas);
        GameObject boxes = Node("Boxes", tutorialGo);
        foreach (string name in TutorialBoxes)
        {
            GameObject box = Node(name, boxes);
            Node("Image", box);
            // Each box gets Image, then Text1 to Text3, and is switched off, so every box starts
            // hidden.
            for (int i = 1; i <= 3; i++) Label(box, "Text" + i);
            box.SetActive(false);
        }
        // Child 0 is Intro, the first of TutorialBoxes; only it gets its own Text and
        // TutorialTextBox, added while it is inactive.
        GameObject intro = boxes.transform.GetChild(0).gameObject;
        intro.AddComponent<Text>().text = "Bounce the sun from block to block.";
        intro.AddComponent<TutorialTextBox>();
        // Tutorial is added once all the boxes exist.
        tutorialGo.AddComponent<Tutorial>();

        GameObject guideGo = Node("Guide", canvas);
        Guide guide = guideGo.AddComponent<Guide>();
        // Each hand object is created and handed to Guide right after Guide is added.
        guide.OnefingerOB = Node("OneFinger", guideGo);
        guide.OnefingerUpOB = Node("OneFingerUp", guideGo);
        guide.OnefingerDownOB = Node("OneFingerDown", guideGo);
        guide.TwofingerOB = Node("TwoFingers", guideGo);
        guide.TwofingerDownOB = Node("TwoFingersDown", guideGo);

        GameObject ads = Node("AdsPanel", canvas);
        for (int i = 1; i <= 3; i++) Node("HouseAd" + i, ads);
        // AdsSystemCustom is added after its three HouseAd children.
        ads.AddComponent<AdsSystemCustom>();
    }

    static GameObject PoolPrefab()
    {
        GameObject[] blocks = new GameObject[BlockKinds.Length];
        for (int i = 0; i < BlockKinds.Length; i++) blocks[i] = BlockPrefab(BlockKinds[i]);

        // The ghost block is a BasicBlock prefab renamed GhostBlock that carries a BlackGhost
        // child; BlockMachine places that ghost above the block's collider.
        GameObject ghostBlock = BlockPrefab("BasicBlock");
        ghostBlock.name = "GhostBlock";
        GameObject ghost = Node("BlackGhost", ghostBlock);
        // At scale 0.05, the ghost's trigger radius of 10 covers 0.5 units in the world.
        ghost.transform.localScale = new Vector3(0.05f, 0.05f, 1);
        ghost.AddComponent<Animator>();
        CircleCollider2D ghostCollider = ghost.AddComponent<CircleCollider2D>();
        ghostCollider.radius = 10f;
        ghostCollider.isTrigger = true;
        Node("LocalFlag", ghost);
        GameObject home = Node("LocalFlagArrived", ghost);
        home.AddComponent<Animator>();
        home.AddComponent<LineLight>();
        ghost.AddComponent<BlackGhost>();
        ghost.AddComponent<GhostTouch>();

        // The flag is a separate prefab with a label named Text under a Canvas child.
        GameObject flag = Engine.Prefab("Flag");
        flag.AddComponent<SpriteRenderer>().sprite = new Sprite("flag", new Vector2(0.5f, 2f));
        flag.AddComponent<Animator>();
        Label(Node("Canvas", flag), "Text");
        flag.AddComponent<Flag>();

        // The one pool prefab carries the ten block prefabs, the ghost block and the flag.
        GameObject pool = Engine.Prefab("BlockPool");
        BlockPool blockPool = pool.AddComponent<BlockPool>();
        blockPool.blockPrefabs = blocks;
        blockPool.ghostBlockPrefab = ghostBlock;
        blockPool.flagPrefab = flag;
        return pool;
    }

    /// <summary>Each block kind with the children its script finds; "Main" is the first child.</summary>
    static GameObject BlockPrefab(string kind)
    {
        GameObject root = Engine.Prefab(kind);
        // BlackBlock names its first child block instead of Main.
        string mainName = kind == "BlackBlock" ? "block" : "Main";
        GameObject main = Node(mainName, root);
        main.AddComponent<SpriteRenderer>().sprite = unitSprite;
        // Feather and GlowingBall get circle colliders, a trigger of radius 0.005 for Feather and
        // a solid one of radius 0.5 for GlowingBall; every other kind gets a 0.01 box.
        bool round = kind == "Feather" || kind == "GlowingBall";
        if (round)
        {
            CircleCollider2D circle = main.AddComponent<CircleCollider2D>();
            circle.radius = kind == "Feather" ? 0.005f : 0.5f;
            circle.isTrigger = kind == "Feather";
        }
        else
        {
            main.AddComponent<BoxCollider2D>().size = new Vector2(0.01f, 0.01f);
        }
        // In each case the children are made before the block script is added to the root.
        switch (kind)
        {
            case "BasicBlock":
                Node("TriangleGrass", main);
                Node("Drawings", root);
                Label(root, "Canvas");
                root.AddComponent<BasicBlock>();
                break;
            case "BigBlock":
                root.AddComponent<BigBlock>();
                break;
            case "BlackBlock":
                root.AddComponent<Animator>();
                root.AddComponent<BlackBlock>();
                break;
            case "Bank":
                Node("Drawings", root).AddComponent<Animator>();
                root.AddComponent<Bank>();
                break;
            case "DoorBlock":
                // DoorBlock and Grid each get a switch on Main; Grid names it Switch and also adds
                // Square1 to Square3 with Animators.
                Switch("DoorSwitch", main);
                root.AddComponent<Animator>();
                root.AddComponent<DoorBlock>();
                break;
            case "Esse":
                root.AddComponent<Esse>();
                break;
            case "Grid":
                Switch("Switch", main);
                for (int i = 1; i <= 3; i++) Node("Square" + i, main).AddComponent<Animator>();
                root.AddComponent<Animator>();
                root.AddComponent<Grid>();
                break;
            case "EmptyFlying":
                root.AddComponent<EmptyFlying>();
                break;
            case "Feather":
                main.AddComponent<Animator>();
                main.AddComponent<FeatherTouch>();
                Node("FeatherParticles", root).AddComponent<ParticleSystem>();
                root.AddComponent<Feather>();
                break;
            case "GlowingBall":
                main.AddComponent<Animator>();
                Node("Explosion", main).AddComponent<ParticleSystem>();
                // GlowTrigger, a sibling of Main, is a trigger of radius 3 around the ball.
                GameObject glow = Node("GlowTrigger", root);
                CircleCollider2D field = glow.AddComponent<CircleCollider2D>();
                field.radius = 3f;
                field.isTrigger = true;
                glow.AddComponent<GlowingBallTrigger>();
                root.AddComponent<GlowingBall>();
                break;
        }
        return root;
    }

    /// <summary>A switch on the top edge of its block's Main.</summary>
    static void Switch(string name, GameObject main)
    {
        GameObject go = Node(name, main);
        // Main's box is 0.01 high, so y 0.005 is its top edge; the switch box, 0.004 wide and
        // 0.002 high, is centred on that edge.
        go.transform.localPosition = new Vector3(0, 0.005f, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.004f, 0.002f);
        go.AddComponent<SwitchCollision>();
    }

    static void SetClips(AudioManage audio)
    {
        audio.Roar = Clip("roar");
        // Four level-change clips and three bounce clips; AudioManage picks the bounce clip at
        // random.
        audio.LevelChange = new[] { Clip("levelchange1"), Clip("levelchange2"), Clip("levelchange3"), Clip("levelchange4") };
        audio.bounceSounds = new[] { Clip("bounce1"), Clip("bounce2"), Clip("bounce3") };
        audio.blackBlockSounds = new[] { Clip("blackblock") };
        audio.buttonSound = Clip("button");
        audio.churchSound = Clip("church");
        audio.plusOneSound = Clip("plusone");
        audio.pressControlSound = Clip("presscontrol");
        audio.showControlSound = Clip("showcontrol");
        audio.tutoShowSlideSound = Clip("tutoslide");
        audio.activateBackSound = Clip("activateback");
        audio.controlStartSound = Clip("controlstart");
        audio.controlStopSound = Clip("controlstop");
        audio.deadBounceSound = Clip("deadbounce");
        audio.dieSound = Clip("die");
        audio.flameLoop = Clip("flame");
        audio.powerFlameLoop = Clip("powerflame");
        audio.waterLoop = Clip("water");
        audio.controlLoop = Clip("control");
        audio.featherLoop = Clip("feather");
        audio.backLoop = Clip("back");
        audio.birdCallLoop = Clip("birdcall");
    }

    static AudioClip Clip(string name)
    {
        // One sample, one channel, 44100 Hz, not streamed: a clip that carries little more than
        // its name.
        return AudioClip.Create(name, 1, 1, 44100, false);
    }

    static ParticleSystem Particles(string name, GameObject parent, float size)
    {
        ParticleSystem ps = Node(name, parent).AddComponent<ParticleSystem>();
        ps.startSize = size;
        // ShapeModule is a struct, but setting its radius through this local copy still changes
        // the particle system.
        ParticleSystem.ShapeModule shape = ps.shape;
        // The emitter's radius is half the start size, so a size of 0.5 gives 0.25.
        shape.radius = size / 2;
        return ps;
    }

    static GameObject Window<T>(GameObject parent, string name) where T : UIDefaultWindow
    {
        GameObject go = Node(name, parent);
        // MainText is made before the window script is added.
        Label(go, "MainText");
        go.AddComponent<T>();
        return go;
    }

    static void NoChoiceWindow<T>(GameObject parent, string name) where T : UIAdsNoChoice
    {
        GameObject go = Node(name, parent);
        // No-choice ad windows add a TimerText label and a WatchAVideo node beside MainText.
        Label(go, "MainText");
        Label(go, "TimerText");
        Node("WatchAVideo", go);
        go.AddComponent<T>();
    }

    static Text Label(GameObject parent, string name)
    {
        return Node(name, parent).AddComponent<Text>();
    }

    static GameObject Node(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so the child keeps its local values and sits at its
        // parent's origin until moved.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }
}
