/*
 * Builds every prefab template and the whole "Canvas" tree in code and fills each component field
 * by hand. Build first sets the platform and registers the prefab templates with Host under their
 * resource paths. It then creates the canvas inactive and adds the managers, play field, main
 * menu, game UI and every popup under it. The canvas is activated last, so each component wakes
 * with its references already set. Small helpers stack on one another: Node parents and positions
 * a child, Picture and Label add an Image or a Text, Button adds a Button to a Picture, and Switch
 * adds a SwitchButton to that. Popup and Anim give objects their named clips. BottomOpen is the
 * runtime part: while a level's floor clip plays it hides the floor halves.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the game's scene and prefabs as the editor would hold them, wires every field the
/// inspector sets, then wakes the scene. The console host and the tests both build through here.
/// Under "Canvas" (scale 0.01) positions are screen pixels from the screen centre.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Loaded in this order by Clips, so SoundManager.sounds holds one entry per name in exactly
    /// this sequence.
    /// </summary>
    static readonly string[] SoundNames =
    {
        "Click", "PopupOpen", "PopupClose", "Collide", "Combo1", "Combo2", "Combo3", "Combo4",
        "EggGet", "EggHatching", "GrabStart", "GrabGo", "EggGrabing", "LevelUp"
    };

    /// <summary>
    /// Music clips, kept in this order in BackgroundManager.sounds in the same way.
    /// </summary>
    static readonly string[] MusicNames = { "BGMMain", "BGM1", "BGM2", "BGM3", "BGM4", "BGM5", "BGM6" };

    public static GameObject Build(bool android)
    {
        // Any platform other than Android is reported as the Linux editor.
        Host.Platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxEditor;
        // Prefabs come first, so every template is registered before any scene component is woken.
        BuildPrefabs();

        GameObject canvas = new GameObject("Canvas");
        // Kept inactive while built; everything below wakes only at the SetActive(true) at the
        // end, after all fields are wired.
        canvas.SetActive(false);
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        // Managers
        GameObject managers = Node("Managers", canvas);
        // Start values for the game data: both collection lists empty, a gold range of 10 to 20
        // and an egg energy of 100.
        GameData data = Node("GameData", managers).AddComponent<GameData>();
        data.lockCollections = new List<int>();
        data.allCollections = new List<int>();
        data.RedOpenFlag = true;
        data.minGold = 10;
        data.maxGold = 20;
        data.EggEnergy = 100;
        Node("AndroidManager", managers).AddComponent<AndroidManager>();
        Node("ADManager", managers).AddComponent<ADManager>();
        GameObject music = Node("BackgroundManager", managers);
        music.AddComponent<AudioSource>();
        // The music manager and the sound manager each get their own AudioSource on their own
        // object.
        music.AddComponent<BackgroundManager>().sounds = Clips(MusicNames);
        GameObject sound = Node("SoundManager", managers);
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>().sounds = Clips(SoundNames);
        UIManager ui = Node("UIManager", managers).AddComponent<UIManager>();
        RedEnvelopeManager red = Node("RedEnvelopeManager", managers).AddComponent<RedEnvelopeManager>();

        // Play field
        GameObject sceneNode = Node("GameScene", canvas);
        GameScene scene = sceneNode.AddComponent<GameScene>();
        scene.ballsNode = Node("Balls", sceneNode);
        scene.guideLine = Node("GuideLine", sceneNode, 0, 100);
        scene.levelNode = Node("Levels", sceneNode);
        // The claw waits at 1830, above the screen, and shows at 1285, just above the held egg,
        // so it never meets a new held egg on its way back up.
        GameObject clawRoot = Node("ClawRoot", sceneNode, 0, -400);
        GameObject clawNode = Node("Claw", clawRoot, 0, 1830);
        Claw claw = clawNode.AddComponent<Claw>();
        // The hands, the egg slot and the body hang below the claw's centre; a held egg sits 120
        // pixels lower.
        claw.handL = Node("HandL", clawNode, -40, -60);
        claw.handR = Node("HandR", clawNode, 40, -60);
        claw.eggPos = Node("EggPos", clawNode, 0, -120);
        claw.body = Node("Body", clawNode, 0, -80);
        claw.body.AddComponent<ClawBody>().clawNode = clawNode;
        // A dynamic body with zero gravity can be pushed by contacts but never falls by itself.
        Rigidbody2D clawBody = claw.body.AddComponent<Rigidbody2D>();
        clawBody.bodyType = RigidbodyType2D.Dynamic;
        clawBody.gravityScale = 0;
        claw.body.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
        scene.clawNode = clawNode;
        scene.failLine = Node("FailLine", sceneNode, 0, 420);
        scene.failLine.AddComponent<FailLine>();
        // A trigger, so eggs pass through the 900 by 40 band at height 420 while their contact is
        // still reported.
        BoxCollider2D failBox = scene.failLine.AddComponent<BoxCollider2D>();
        failBox.isTrigger = true;
        failBox.size = new Vector2(900, 40);

        // Main menu
        ui.mainUI = Node("MainUI", canvas);
        GameObject start = Node("StartBtn", ui.mainUI, 0, -400);
        start.AddComponent<Button>();
        start.AddComponent<ButtonTool>();
        // The button's caption text is only shown in the scene, not read anywhere here.
        Label("Label", start, 0, 0, "开始游戏");

        // The game UI is built inactive, and its three egg slots also become the claw's
        // destinations.
        ui.gameUi = BuildGameUI(canvas, scene, claw);

        // Popups
        ui.eggFirstPopup = Popup("EggFirstPopup", canvas, "panelIn", "panelOut");
        EggFirstTime first = ui.eggFirstPopup.AddComponent<EggFirstTime>();
        first.title = Label("Title", ui.eggFirstPopup, 0, 300, "");
        first.info = Label("Info", ui.eggFirstPopup, 0, -100, "");
        first.icon = Picture("Icon", ui.eggFirstPopup, 0, 100, null);
        // Stored as the GameObject rather than the Text, so the popup can only toggle it, not
        // change its words.
        first.closeTip = Label("CloseTip", ui.eggFirstPopup, 0, -400, "点击任意位置关闭").gameObject;

        ui.eggHatchPopup = Popup("EggHatchPopup", canvas, "panelIn", "panelOut");
        EggHatch hatch = ui.eggHatchPopup.AddComponent<EggHatch>();
        hatch.eggImage = Picture("EggImage", ui.eggHatchPopup, 0, 200, null);
        hatch.eggInfo = Label("EggInfo", ui.eggHatchPopup, 0, 50, "");
        hatch.countdownNode = Node("Countdown", ui.eggHatchPopup, 0, -100);
        // The time bar and its countdown text share the centre of the countdown node.
        hatch.timeButton = Picture("TimeButton", hatch.countdownNode, 0, 0, "timebar").gameObject;
        hatch.openTime = Label("OpenTime", hatch.countdownNode, 0, 0, "");
        hatch.goldPrice = Label("GoldPrice", ui.eggHatchPopup, -200, -300, "");
        hatch.closeBtn = Button("CloseBtn", ui.eggHatchPopup, 400, 500);

        ui.eggGetPopup = Popup("EggGetPopup", canvas, "getNewEgg", "getNewEggOut");
        EggGet get = ui.eggGetPopup.AddComponent<EggGet>();
        get.eggImage = Picture("EggImage", ui.eggGetPopup, 0, 200, null);
        get.eggInfo = Label("EggInfo", ui.eggGetPopup, 0, 50, "");
        // Both status texts sit at the same spot, 50 pixels below the egg info.
        get.unemptyText = Label("UnemptyText", ui.eggGetPopup, 0, -50, "孵化位已满");
        get.emptyText = Label("EmptyText", ui.eggGetPopup, 0, -50, "放入孵化位");
        get.openNode = Node("OpenNode", ui.eggGetPopup, 0, -300);
        get.goldPrice = Label("GoldPrice", get.openNode, -200, 0, "");
        // The give-up button shares its height with the open node, at -300.
        get.giveUpNode = Button("GiveUpBtn", ui.eggGetPopup, 0, -300);

        ui.eggOpenPopup = Popup("EggOpenPopup", canvas, "panelIn", "panelOut");
        EggOpen open = ui.eggOpenPopup.AddComponent<EggOpen>();
        open.eggPanel = Node("EggPanel", ui.eggOpenPopup);
        open.eggIcon = Picture("EggIcon", open.eggPanel, 0, 200, null);
        open.eggName = Label("EggName", open.eggPanel, 0, 50, "");
        open.eggInfo = Label("EggInfo", open.eggPanel, 0, -50, "");
        open.newworldInfo = Label("NewWorldInfo", open.eggPanel, 0, -200, "");
        open.goldPanel = Node("GoldPanel", ui.eggOpenPopup);
        open.itemIcon = Picture("ItemIcon", open.goldPanel, 0, 200, "goldicon");
        open.info = Label("Info", open.goldPanel, 0, 0, "");

        ui.eggUnlockPopup = Popup("EggUnlockPopup", canvas, "panelIn", "panelOut");
        EggUnlock unlock = ui.eggUnlockPopup.AddComponent<EggUnlock>();
        unlock.adsNum = Label("AdsNum", ui.eggUnlockPopup, 0, 100, "");
        unlock.openBtn = Button("OpenBtn", ui.eggUnlockPopup, 0, -200);
        unlock.progressNode = Node("ProgressNode", ui.eggUnlockPopup, 0, -100);
        unlock.progress = Picture("Progress", unlock.progressNode, 0, 0, "progress").gameObject;
        unlock.progressText = Label("ProgressText", unlock.progressNode, 0, 0, "");

        ui.playerLevelupPopup = Popup("LevelUpPopup", canvas, "levelUpIn", "panelOut");
        ui.playerLevelupPopup.AddComponent<PlayerLevelUp>().gold = Label("Gold", ui.playerLevelupPopup, 0, 0, "");

        ui.losePopup = Popup("LosePopup", canvas, "panelIn", "panelOut");

        ui.collectionPopup = Popup("CollectionPopup", canvas, "panelIn", "panelOut");
        CollectionPanel collection = ui.collectionPopup.AddComponent<CollectionPanel>();
        GameObject scroll = Node("ScrollView", ui.collectionPopup, 0, -100);
        collection.scrollView = scroll.AddComponent<ScrollRect>();
        collection.content = Node("Content", scroll);
        collection.scrollView.content = collection.content.GetComponent<RectTransform>();
        collection.collectProgress = Label("CollectProgress", ui.collectionPopup, 0, 600, "");
        // Six page switches at x = -375 + 150i, which gives -375, -225, -75, 75, 225 and 375,
        // centred on the popup.
        collection.pagsBtns = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            collection.pagsBtns[i] = Switch("Page" + (i + 1), ui.collectionPopup, -375 + 150 * i, 450);
        }

        ui.messagePopup = Popup("MessagePopup", canvas, "panelIn", "panelOut");
        ui.messagePopup.AddComponent<Message>().message = Label("Message", ui.messagePopup, 0, 0, "").gameObject;
        // These buttons are not stored in any field; they are reached by path, for example with
        // the console's click command.
        Button("SureBtn", ui.messagePopup, -150, -200);
        Button("CloseBtn", ui.messagePopup, 150, -200);

        ui.worldPopup = BuildWorldPopup(canvas);

        ui.worldOpenPopup = Popup("WorldOpenPopup", canvas, "getNewWorld", "panelOut");
        WorldOpen worldOpen = ui.worldOpenPopup.AddComponent<WorldOpen>();
        worldOpen.worldName = Label("WorldName", ui.worldOpenPopup, 0, 300, "").gameObject;
        worldOpen.worldIcon = Picture("WorldIcon", ui.worldOpenPopup, 0, 0, null).gameObject;

        ui.failedPopup = Popup("FailedPopup", canvas, "panelIn", "panelOut");
        ui.failedPopup.AddComponent<GameFailed>().scoreLabel = Label("Score", ui.failedPopup, 0, 100, "");
        Button("RestartBtn", ui.failedPopup, 0, -200);

        // The guide popup itself has no clips; each of its four steps is a popup of its own with a
        // single clip.
        ui.playerGuidePopup = Popup("PlayerGuidePopup", canvas);
        PlayerGuide guide = ui.playerGuidePopup.AddComponent<PlayerGuide>();
        guide.guideNode1 = Popup("Guide1", ui.playerGuidePopup, "guide1");
        guide.guideNode2 = Popup("Guide2", ui.playerGuidePopup, "guide2");
        guide.tip1 = Label("Tip1", guide.guideNode2, 0, 0, "合成相同的蛋").gameObject;
        guide.tip2 = Label("Tip2", guide.guideNode2, 0, 0, "达成目标过关").gameObject;
        // Both tips sit at the centre of Guide2, so only the first tip is visible at the start.
        guide.tip2.SetActive(false);
        guide.guideNode3 = Popup("Guide3", ui.playerGuidePopup, "guide3");
        guide.guideNode4 = Popup("Guide4", ui.playerGuidePopup, "guide4");

        ui.settingPopup = Popup("SettingPopup", canvas, "panelIn", "panelOut");
        Setting setting = ui.settingPopup.AddComponent<Setting>();
        setting.musicBtn = Switch("MusicBtn", ui.settingPopup, 0, 200);
        setting.soundBtn = Switch("SoundBtn", ui.settingPopup, 0, 50);
        Button("ReplayBtn", ui.settingPopup, 0, -100);
        Button("WorldBtn", ui.settingPopup, 0, -250);

        // Red envelope popups
        red.openRedPopup = Popup("OpenRedPopup", canvas, "panelIn");
        GameObject openBtn = Button("OpenBtn", red.openRedPopup, 0, -100);
        Anim(openBtn, "openShake");
        red.openRedPopup.AddComponent<OpenRedEvelope>().openBtn = openBtn;
        red.firstGetRedPopup = Popup("FirstGetRedPopup", canvas, "panelIn");
        red.getRedPopup = Popup("GetRedPopup", canvas, "panelIn");
        GetRedEnvelope getRed = red.getRedPopup.AddComponent<GetRedEnvelope>();
        getRed.getMoney = Label("GetMoney", red.getRedPopup, 0, 100, "");
        getRed.myAllMoney = Label("MyAllMoney", red.getRedPopup, 0, -50, "");
        red.exchangePopup = Popup("ExchangePopup", canvas, "panelIn");
        red.tapRedPopup = Popup("TapRedPopup", canvas, "panelIn");

        // Activating the canvas wakes the whole tree at once, now that every reference is in
        // place.
        canvas.SetActive(true);
        return canvas;
    }

    static GameObject BuildGameUI(GameObject canvas, GameScene scene, Claw claw)
    {
        GameObject root = Node("GameUI", canvas);
        // Inactive from the start, unlike the main menu, so the game UI stays hidden until
        // something activates it.
        root.SetActive(false);
        GameUI gameUI = root.AddComponent<GameUI>();

        gameUI.scoreText = Label("Score", root, 0, 820, "0000000").gameObject;
        gameUI.goldText = Label("Gold", root, 350, 820, "0").gameObject;
        gameUI.myBalance = Label("Balance", root, -350, 820, "0");
        gameUI.currLevelText = Label("CurrLevel", root, -200, 720, "0");
        gameUI.nextLevelText = Label("NextLevel", root, 200, 720, "1");
        gameUI.levelMask = Node("LevelMask", root, -130, 720);
        // The level mask starts with width 0 and height 20, so it shows no progress at first.
        gameUI.levelMask.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 20);

        // Coins fly from the level box up to the gold text.
        gameUI.gainPos = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // GainPos i sits at (70i, -300 + 224i): GainPos0 is at (0, -300) and GainPos5 at (350,
            // 820), exactly on the gold text.
            gameUI.gainPos[i] = Node("GainPos" + i, root, 70 * i, -300 + 224 * i);
        }

        gameUI.showNumberBtn = Button("ShowNumberBtn", root, -450, 760).GetComponent<Button>();
        Node("show", gameUI.showNumberBtn.gameObject);
        // The show/hide toggle has two children, and only "show" starts visible.
        Node("hide", gameUI.showNumberBtn.gameObject).SetActive(false);
        Button("SettingBtn", root, 450, 880);
        Button("CollectionBtn", root, 450, 760);
        Button("WorldBtn", root, -450, 880);

        BubbleRed bubble = Node("BubbleRed", root, -450, 640).AddComponent<BubbleRed>();
        bubble.redNode = Picture("Red", bubble.gameObject, 0, 0, "red").gameObject;
        bubble.numNode = Node("Num", bubble.gameObject, 30, 30);
        bubble.redNumber = Label("Number", bubble.numNode, 0, 0, "0");

        GameObject hatchBar = Node("HatchBar", root, 0, 600);
        Anim(hatchBar, "hatchBar");
        gameUI.hatchProgress = Node("HatchProgress", hatchBar, -185, 0);
        // Like the level mask, the hatch progress starts with zero width, at x -185 inside the
        // bar.
        gameUI.hatchProgress.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 30);

        gameUI.eggOpen = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Slots at x -300, 0 and 300, all at height 480.
            gameUI.eggOpen[i] = BuildStick("Stick" + (i + 1), root, -300 + 300 * i, 480);
        }
        // The claw keeps the same array, not a copy, so both refer to the same three slots.
        claw.desitnations = gameUI.eggOpen;

        gameUI.openEggTip = Label("OpenEggTip", root, 0, 400, "点击孵化完成的蛋").gameObject;
        Anim(gameUI.openEggTip, "tip");

        gameUI.comboNode = Node("Combo", root, 0, 200);
        gameUI.comboNode.SetActive(false);
        Anim(gameUI.comboNode, "combo");
        // The combo node's own AudioSource is given the "PopupOpen" clip, the same name as its
        // AudioPlay.
        gameUI.comboNode.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("sound/PopupOpen");
        gameUI.comboNode.AddComponent<AnimEvent>();
        gameUI.comboNode.AddComponent<AudioPlay>().AudioName = "PopupOpen";
        gameUI.comboText = Node("ComboText", gameUI.comboNode);
        for (int i = 0; i <= 5; i++)
        {
            // Six hidden labels, combo0 to combo5, with the texts "x1" to "x6".
            Label("combo" + i, gameUI.comboText, 0, 0, "x" + (i + 1)).gameObject.SetActive(false);
        }

        gameUI.grapAnimation = Node("GrapAnimation", root);
        gameUI.grapAnimation.SetActive(false);
        Anim(gameUI.grapAnimation, "grap");

        // Bottom bar: claw meter, boosters.
        gameUI.grapBtn = Button("GrabBtn", root, -380, -880).GetComponent<Button>();
        gameUI.grabObject = Node("Grab", root, -380, -780);
        Grab grab = gameUI.grabObject.AddComponent<Grab>();
        Anim(gameUI.grabObject, "grabReady");
        grab.maskNode = Node("Mask", gameUI.grabObject);
        // The mask is 100 by 228 and covers the claw meter picture.
        grab.maskNode.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 228);
        grab.particleNode = Node("Particle", gameUI.grabObject);
        grab.particleNode.SetActive(false);
        grab.imageNode = Picture("Image", gameUI.grabObject, 0, 0, "claw").gameObject;
        grab.imageNode.SetActive(false);
        // A marker at the same spot as Grab, with no field pointing at it.
        Node("GrabPos", root, -380, -780);

        // The booster buttons are stored on the scene, while their counts go on the game UI, each
        // label 40 pixels right of and 40 pixels below its button.
        scene.megentBtn = Button("MagnetBtn", root, -100, -820);
        gameUI.megentNumber = Label("MagnetNum", root, -60, -860, "1");
        scene.spBallBtn = Button("SPBallBtn", root, 100, -820);
        gameUI.specialNumber = Label("SpecialNum", root, 140, -860, "1");
        return root;
    }

    static GameObject BuildStick(string name, GameObject parent, float x, float y)
    {
        GameObject root = Node(name, parent, x, y);
        Stick stick = root.AddComponent<Stick>();
        // The lock picture is a sibling of the egg, so it is not hidden when the egg is.
        stick.lockObject = Picture("Lock", root, 0, 0, "lock").gameObject;
        // The countdown, finish mark and open label belong to the egg, so an empty slot shows none.
        stick.eggObject = Node("Egg", root);
        stick.eggObject.SetActive(false);
        Anim(stick.eggObject, "hatchLoop", "hatchFinish");
        stick.eggImage = Picture("EggImage", stick.eggObject, 0, 0, null).gameObject;
        stick.collectBtn = Node("CollectBtn", stick.eggObject, 0, -80);
        // The collect area starts with width 0 and height 50.
        stick.collectBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 50);
        stick.openTime = Label("OpenTime", stick.collectBtn, 0, 0, "");
        stick.finishImage = Picture("Finish", stick.eggObject, 0, 0, "finish").gameObject;
        stick.finishImage.SetActive(false);
        // Time and the open label share the collect area's spot, 80 below, and both start hidden.
        stick.timeObject = Node("Time", stick.eggObject, 0, -80);
        stick.timeObject.SetActive(false);
        stick.openObject = Label("Open", stick.eggObject, 0, -80, "打开").gameObject;
        stick.openObject.SetActive(false);
        return root;
    }

    static GameObject BuildWorldPopup(GameObject canvas)
    {
        GameObject root = Popup("WorldPopup", canvas, "worldIn", "worldOut");
        WorldSelect world = root.AddComponent<WorldSelect>();
        world.worldNode = Node("WorldNode", root, 0, 250);
        world.worldName = Label("WorldName", root, 0, 700, "");
        // Navigation buttons that are not stored in any field; they are reached by path.
        Button("LeftBtn", root, -450, 250);
        Button("RightBtn", root, 450, 250);
        Button("BackBtn", root, -450, 850);

        GameObject eggs = Node("Eggs", root, 0, -150);
        world.eggs = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // The six egg pictures use the same x spacing as the collection pages, from -375 to
            // 375.
            world.eggs[i] = Picture("Egg" + (i + 1), eggs, -375 + 150 * i, 0, null).gameObject;
        }

        // The unlock and lock groups occupy the same place, as do their two button pairs.
        world.unlockNode = Node("UnlockNode", root, 0, -400);
        // Both progress masks start with width 0, anchored at x -306.
        world.unlockProgressMask = Node("UnlockProgress", world.unlockNode, -306, 100);
        world.unlockProgressMask.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 30);
        world.unlockCollectNum = Label("UnlockCollectNum", world.unlockNode, 0, 100, "");
        world.enterBtn = Button("EnterBtn", world.unlockNode, 0, -100);
        world.continueBtn = Button("ContinueBtn", world.unlockNode, 0, -100);

        world.lockNode = Node("LockNode", root, 0, -400);
        world.progressMask = Node("LockProgress", world.lockNode, -306, 100);
        world.progressMask.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 30);
        world.collectNum = Label("CollectNum", world.lockNode, 0, 100, "");
        world.lockText = Label("LockText", world.lockNode, 0, 0, "");
        world.lockableBtn = Button("LockableBtn", world.lockNode, 0, -100);
        world.lockunableBtn = Button("LockunableBtn", world.lockNode, 0, -100);
        return root;
    }

    /// <summary>Prefab templates, under an inactive root so they never wake.</summary>
    static void BuildPrefabs()
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // Thirteen tiers. Tier t uses sprite "egg" + t, keeps its number label hidden, and has
        // orderIndex t.
        for (int tier = 1; tier <= 13; tier++)
        {
            GameObject egg = Picture("egg_" + tier, prefabs, 0, 0, "egg" + tier).gameObject;
            GameObject number = Label("Number", egg, 0, 0, tier.ToString()).gameObject;
            number.SetActive(false);
            Ball ball = egg.AddComponent<Ball>();
            ball.orderText = number;
            ball.effect = Node("Effect", egg);
            ball.orderIndex = tier;
            Body(egg, RigidbodyType2D.Dynamic);
            float size = 0.6f + 0.1f * tier;
            // The collider grows with the tier: 0.6 + 0.1t, so 0.7 for tier 1 and 1.9 for tier 13.
            egg.AddComponent<PolygonCollider2D>().size = new Vector2(size, size);
            Anim(egg, "eggCompose");
            Host.RegisterPrefab("prefab/egg/egg_" + tier, egg);
        }

        GameObject magnet = Picture("egg_magnet", prefabs, 0, 0, "magnet").gameObject;
        // The magnet has a kinematic body, so gravity and contacts do not move it, and it gets no
        // collider here.
        magnet.AddComponent<SpecialBall>().specialType = SpecialType.MAGNET;
        Anim(magnet, "magentIn", "magentLoop");
        Body(magnet, RigidbodyType2D.Kinematic);
        Host.RegisterPrefab("prefab/egg/egg_magnet", magnet);

        GameObject spBall = Picture("egg_SPball", prefabs, 0, 0, "spball").gameObject;
        spBall.AddComponent<SpecialBall>().specialType = SpecialType.BALL;
        Body(spBall, RigidbodyType2D.Dynamic);
        // Released from rest, it must land within the second after which the next egg comes.
        spBall.GetComponent<Rigidbody2D>().gravityScale = 3;
        spBall.AddComponent<PolygonCollider2D>().size = new Vector2(1, 1);
        // Called with no clip names, so this Animation gets no default clip.
        Anim(spBall);
        Host.RegisterPrefab("prefab/egg/egg_SPball", spBall);

        // Each of the six worlds registers a background, five level boxes and a world icon, 30
        // level boxes in all.
        for (int w = 1; w <= 6; w++)
        {
            string bg = "Level" + w + "_bg";
            Host.RegisterPrefab("prefab/level/" + bg, Picture(bg, prefabs, 0, 0, "world" + w + "_bg").gameObject);
            for (int i = 1; i <= 5; i++)
            {
                string name = "Level" + w + "_bottom_" + i;
                Host.RegisterPrefab("prefab/level/" + name, BuildLevel(name, prefabs));
            }

            GameObject worldIcon = Node("world_" + w, prefabs);
            World world = worldIcon.AddComponent<World>();
            world.worldIndex = w;
            world.rotateNode = Picture("Rotate", worldIcon, 0, 0, "icon-world" + w).gameObject;
            Host.RegisterPrefab("prefab/ui/world/world_" + w, worldIcon);
        }

        Host.RegisterPrefab("prefab/ui/goldicon", Picture("goldicon", prefabs, 0, 0, "goldicon").gameObject);
        // The collection item has no sprite at build time.
        GameObject item = Picture("collectionItem", prefabs, 0, 0, null).gameObject;
        item.AddComponent<CollectItem>();
        Host.RegisterPrefab("prefab/collections/collectionItem", item);
    }

    static GameObject BuildLevel(string name, GameObject parent)
    {
        GameObject root = Picture(name, parent, 0, 0, name).gameObject;
        // Sized to the full 1080 by 1920 screen.
        root.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        Level level = root.AddComponent<Level>();
        // Each wall is 100 wide and centred at ±500, so the inner faces are at ±450 and the walls
        // reach from 750 below to 1150 above the box's centre.
        Wall("WallL", root, -500, 200, 100, 1900);
        Wall("WallR", root, 500, 200, 100, 1900);
        level.barrier = Node("Barrier", root, 0, -640);
        level.barrier.AddComponent<Barrier>();
        // A 1000-wide bar at -640, above the floor at -700.
        level.barrier.AddComponent<BoxCollider2D>().size = new Vector2(1000, 40);
        level.goldEgg = Picture("GoldEgg", root, 0, -760, "goldegg").gameObject;
        // The box's floor is its two bottom halves, which open when the level is cleared.
        level.bottomNode = Node("BottomNode", root, 0, -700);
        Anim(level.bottomNode, "bottomOpen");
        level.bottomNode.AddComponent<BottomOpen>();
        // Two 500-wide halves centred at ±250, spanning -500 to 0 and 0 to 500, which together
        // close the floor.
        level.bottomL = Wall("BottomL", level.bottomNode, -250, 0, 500, 100);
        level.bottomR = Wall("BottomR", level.bottomNode, 250, 0, 500, 100);
        level.ropeNode = Node("Rope", root, 0, -740);
        // The rope's default clip is "ropeOpen", the first name given.
        Anim(level.ropeNode, "ropeOpen", "boxNum");
        level.goalNumber = Node("Goal", root, 0, -820).AddComponent<TextMeshPro>();
        return root;
    }

    static GameObject Wall(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject wall = Node(name, parent, x, y);
        wall.AddComponent<LevelCollider>();
        // Each wall is a LevelCollider with a box of the given size, centred on its position.
        wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return wall;
    }

    /// <summary>
    /// Every body starts with gravity 1 and mass 100; callers that need other values, such as the
    /// SP ball, change them afterwards.
    /// </summary>
    static void Body(GameObject go, RigidbodyType2D type)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.bodyType = type;
        body.gravityScale = 1;
        body.mass = 100;
    }

    /// <summary>A child placed before any component is added, so nothing wakes while building.</summary>
    static GameObject Node(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local transform unchanged. With true, Unity would adjust the
        // child's local scale to offset the canvas's 0.01 scale.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text Label(string name, GameObject parent, float x, float y, string text)
    {
        Text label = Node(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, GameObject parent, float x, float y, string sprite)
    {
        Image image = Node(name, parent, x, y).AddComponent<Image>();
        // With a null sprite name the Image is left without a sprite, for pictures filled in
        // later.
        if (sprite != null)
        {
            image.sprite = Resources.Load<Sprite>("sprite/" + sprite);
        }
        return image;
    }

    static GameObject Button(string name, GameObject parent, float x, float y)
    {
        GameObject go = Picture(name, parent, x, y, null).gameObject;
        // Every button built here also carries an Image from Picture.
        go.AddComponent<Button>();
        return go;
    }

    static GameObject Switch(string name, GameObject parent, float x, float y)
    {
        GameObject go = Button(name, parent, x, y);
        SwitchButton switchButton = go.AddComponent<SwitchButton>();
        // These are private fields, so they are set by reflection. A misspelt name makes GetField
        // return null, and the SetValue call then fails.
        SetPrivate(switchButton, "switchType", SwitchType.COLOR);
        SetPrivate(switchButton, "selectColor", Color.white);
        // The unselected state is mid grey at full opacity; the selected state is white.
        SetPrivate(switchButton, "unselectColor", new Color(0.5f, 0.5f, 0.5f, 1f));
        return go;
    }

    static void SetPrivate(object target, string field, object value)
    {
        // Looks only at instance non-public fields of the object's runtime type, so private fields
        // of a base class are not found.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>A closed popup: inactive, with an Animation holding the clips it plays.</summary>
    static GameObject Popup(string name, GameObject parent, params string[] clips)
    {
        GameObject go = Node(name, parent);
        // Deactivated before its Animation is added, so the popup starts closed.
        go.SetActive(false);
        Anim(go, clips);
        return go;
    }

    static Animation Anim(GameObject go, params string[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        // Every name goes into the component's clip list, and the first also becomes the default
        // clip, created here with that name.
        animation.clips.AddRange(clips);
        if (clips.Length > 0)
        {
            animation.clip = new AnimationClip { name = clips[0] };
        }
        return animation;
    }

    static List<AudioClip> Clips(string[] names)
    {
        List<AudioClip> clips = new List<AudioClip>();
        foreach (string name in names)
        {
            // One load per name under "sound/", keeping the order of the names.
            clips.Add(Resources.Load<AudioClip>("sound/" + name));
        }
        return clips;
    }
}

/// <summary>
/// What the level's "bottomOpen" clip does in the scene's animation data: the two bottom halves
/// swing away, so the eggs drop into the next box below.
/// </summary>
public class BottomOpen : MonoBehaviour
{
    /// <summary>
    /// Checked every frame. Once the clip plays, both halves are hidden, and nothing here shows
    /// them again.
    /// </summary>
    void Update()
    {
        if (GetComponent<Animation>().IsPlaying("bottomOpen"))
        {
            // Iterating the transform visits only direct children, which under the floor node are
            // the two halves.
            foreach (Transform half in transform)
            {
                half.gameObject.SetActive(false);
            }
        }
    }
}
