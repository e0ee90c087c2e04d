using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: the scene "play" and the resources that the scripts load, with the names,
/// tags and wiring that the code spells, as the editor would give them.
/// </summary>
public static class PlayScene
{
    // Each map's floor: centre x, centre z, width, depth; it holds the map's spawn range.
    static readonly float[,] floors = { { 0, -1.5f, 38, 17 }, { 0, 2.5f, 26, 21 }, { 0, 0.5f, 34, 19 } };
    // What a click on a button of that name calls, as its OnClick is wired in the editor.
    public static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();

    public static void Setup()
    {
        // Clears the objects, jobs, delayed destroys and assets and sets the clock back to zero,
        // so a second Setup does not stack a second set of resources on the first.
        Host.Reset();
        Host.AddScene("play", Build);
        // Runs inside Host.Build, so the components added here get their wake messages only after
        // the whole lambda has wired them.
        Host.Build(() =>
        {
            for (int i = 1; i <= 10; i++)
            {
                // Ten colour textures, man1 to man10, one for each character of SDKManager's
                // ten-character textureUnLockStr.
                Resources.Add("Material/enemy/man" + i, new Texture { name = "man" + i });
            }
            for (int i = 1; i <= 13; i++)
            {
                // Thirteen heads, head_1 to head_13, one for each character of the
                // thirteen-character skinUnLockStr.
                Resources.Add("head/head_" + i, Make("head_" + i, null));
            }
            GameObject sdk = Make("SDKManager", null);
            sdk.AddComponent<SDKManager>();
            Resources.Add("SDKManager", sdk);
            GameObject hint = Make("PopupHint", null);
            Make("Text", hint.transform).AddComponent<Text>();
            Resources.Add("UI/PopupHint", hint);

            GameObject enemy = Make("enemy", null);
            enemy.tag = "enemy";
            EnemyControl enemyControl = enemy.AddComponent<EnemyControl>();
            // Fighter must run before the next line, because it creates the "Sphere001" child that
            // Find looks up there. The clips play while "enemy" is 1 or 2 (1 s each) or while
            // "enemy3" is 1 (0.7 s).
            enemyControl.ani = Fighter(enemy, new AnimationClip("enemy", 1, 1), new AnimationClip("enemy", 2, 1), new AnimationClip("enemy3", 1, 0.7f));
            enemyControl.headParent = Make("headParent", enemy.transform.Find("Sphere001"), 0, 1.8f).transform;
            // A placeholder head, so headParent starts with one child.
            Make("head", enemyControl.headParent);
            enemyControl.enemyCanvas = Make("NameCanvas", enemy.transform, 0, 2.5f).transform;
            enemyControl.nameLabel = Make("nameLabel", enemyControl.enemyCanvas).AddComponent<Text>();
            Resources.Add("Prefab/Player/enemy/enemy", enemy);
        });
    }

    /// <summary>
    /// Host.LoadScene runs this inside Host.Build, so Awake and OnEnable reach these objects only
    /// after every field below has been set.
    /// </summary>
    static void Build()
    {
        GameObject manager = Make("manager", null);
        // Manager and UIControler share the object named "manager", which the Android stub looks
        // up by that name to send "setGGtype".
        Manager m = manager.AddComponent<Manager>();
        UIControler ui = manager.AddComponent<UIControler>();
        ui.bgm = manager.AddComponent<AudioSource>();
        ui.click = Make("click", manager.transform).AddComponent<AudioSource>();

        GameObject player = Make("player", null);
        player.tag = "Player";
        // A 180° turn about y, so the player starts facing -z.
        player.transform.localEulerAngles = new Vector3(0, 180, 0);
        PlayerControler pc = m.a = player.AddComponent<PlayerControler>();
        // Each clip is tied to one value of the single parameter "isrun": 0, 1, 2 and 6 last 1 s,
        // and 3 lasts 0.8 s. Look prints the current value.
        pc.animator = Fighter(player, new AnimationClip("isrun", 0, 1), new AnimationClip("isrun", 1, 1), new AnimationClip("isrun", 2, 1),
            new AnimationClip("isrun", 6, 1), new AnimationClip("isrun", 3, 0.8f));
        // Exists only because Fighter on the line above created it.
        Transform body = player.transform.Find("Sphere001");
        ui.headParent = Make("headParent", body, 0, 1.8f).transform;
        pc.wdEffect = Make("wdEffect", body);
        pc.wdEffect.SetActive(false);
        pc.nameLabel = Make("nameLabel", Make("NameCanvas", player.transform, 0, 2.5f).transform).AddComponent<Text>();

        // The camera sits 10 up and 8 back from the root object GamePoint.
        GameObject camera = Make("Main Camera", Make("GamePoint", null).transform, 0, 10, -8);
        ui.cameraManager = camera.AddComponent<CameraManager>();
        camera.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip("CameraAnim", 1, 1) } };
        ui.yanwuLeft = Make("yanwuLeft", null);
        ui.yanwuRight = Make("yanwuRight", null);

        Transform canvas = Make("Canvas", null).transform;
        ui.mainPanel = Make("mainPanel", canvas);
        MainPanel mainPanel = ui.mainPanel.AddComponent<MainPanel>();
        ui.inputField = Make("nameField", ui.mainPanel.transform).AddComponent<InputField>();
        ui.startButton = Make("startButton", ui.mainPanel.transform, -150).transform;
        mainPanel.startButton = ui.startButton.gameObject;
        ui.jlStartButton = Make("jlStartButton", ui.mainPanel.transform, 150);
        ui.jlAddLvButton = Make("jlAddLvButton", ui.mainPanel.transform, 150, -100);
        ui.jlcolorButton = Make("jlcolorButton", ui.mainPanel.transform, 150, 100);
        ui.jlSkinButton = Make("jlSkinButton", ui.mainPanel.transform, 150, 200);
        ui.colorToggle = Make("colorToggle", ui.mainPanel.transform, -300, 100).AddComponent<Toggle>();
        ui.skinToggle = Make("skinToggle", ui.mainPanel.transform, -300, -100).AddComponent<Toggle>();
        ui.lockImg = Make("lockImg", ui.mainPanel.transform);
        ui.sound1 = Make("sound1", ui.mainPanel.transform);
        ui.sound2 = Make("sound2", ui.mainPanel.transform);
        ui.gamePanel = Make("gamePanel", canvas);
        ui.resultPanel = Make("resultPanel", canvas);
        ResultPanel result = mainPanel.resultPanel = ui.resultPanel.AddComponent<ResultPanel>();
        m.resultPanel = ui.resultPanel.transform;
        result.gamePanel = ui.gamePanel;
        result.showTheContainer = Make("showTheContainer", ui.resultPanel.transform);
        // A body with the same "body" material as the fighters, shown inside the result panel.
        Renderer(Make("Sphere001", Make("Model", result.showTheContainer.transform).transform));
        result.jlPanel = Make("jlPanel", ui.resultPanel.transform);
        ui.failPanel = Make("failPanel", canvas);
        ui.TimerLabel = Make("TimerLabel", canvas).AddComponent<Text>();
        ui.Hint = Make("Hint", canvas);
        ui.stuggleImg = Make("stuggleImg", canvas);
        // Only this button has an entry, so only a two-word "click stuggleImg" can use the table,
        // and only while stuggleImg is active in the hierarchy.
        buttons["stuggleImg"] = ui.OnStuggleClick;
        // These start inactive. Look lists only active children of Canvas, so at first it shows
        // just mainPanel and joystick.
        foreach (GameObject hidden in new[] { ui.lockImg, ui.sound2, ui.gamePanel, ui.resultPanel, ui.failPanel, ui.TimerLabel.gameObject, ui.Hint, ui.stuggleImg })
        {
            hidden.SetActive(false);
        }
        // The joystick turns the player's transform to face the held direction. Program's "stick"
        // command finds it by the name "joystick".
        ETCJoystick joystick = pc.etc = Make("joystick", canvas).AddComponent<ETCJoystick>();
        joystick.target = player.transform;

        ui.maps = Make("maps", null).transform;
        // One map for each row of floors: three maps, all children of "maps".
        for (int i = 0; i < floors.GetLength(0); i++)
        {
            float w = floors[i, 2], d = floors[i, 3];
            // The map object sits at the row's centre x and z, at height 0; the boxes below are
            // placed relative to it.
            GameObject map = Make("map" + i, ui.maps, floors[i, 0], 0, floors[i, 1]);
            // The floor box spans y from -1 to 0, so its top, where a falling Rigidbody stops, is
            // at the map's height 0.
            Box(map, 0, -0.5f, 0, w, 1, d);
            // Edge walls just outside the floor.
            Box(Make("wall", map.transform), -w / 2 - 0.5f, 1, 0, 1, 2, d + 2).tag = "collider";
            // Worked example for map0 (w 38, d 17): the side walls sit at x ±19.5 and are 19 deep,
            // and the end walls sit at z ±9 and are 40 wide, so the corners are closed. Every wall
            // is 2 high, from y 0 to 2.
            Box(Make("wall", map.transform), w / 2 + 0.5f, 1, 0, 1, 2, d + 2).tag = "collider";
            Box(Make("wall", map.transform), 0, 1, -d / 2 - 0.5f, w + 2, 2, 1).tag = "collider";
            Box(Make("wall", map.transform), 0, 1, d / 2 + 0.5f, w + 2, 2, 1).tag = "collider";
        }
        ui.enemys = Make("enemys", null);
        ui.enemyPoint = Make("enemyPoint", null).transform;
    }

    /// <summary>
    /// Position is local to the parent; with a null parent it is a world position.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    // A fighter's animator, upright capsule, falling body and coloured body "Sphere001".
    static Animator Fighter(GameObject g, params AnimationClip[] clips)
    {
        Animator animator = g.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
        g.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        g.AddComponent<Rigidbody>();
        Renderer(Make("Sphere001", g.transform));
        return animator;
    }

    /// <summary>
    /// Needs the "man1" texture to be present already. In Setup it is added before the enemy's
    /// Fighter call, and Build runs only after Setup.
    /// </summary>
    static void Renderer(GameObject g)
    {
        g.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material { name = "body", mainTexture = Resources.Load<Texture>("Material/enemy/man1") } };
    }

    /// <summary>
    /// Sets centre and size relative to the object's position and returns the same object, so a tag
    /// can be chained on.
    /// </summary>
    static GameObject Box(GameObject g, float x, float y, float z, float w, float h, float d)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.center = new Vector3(x, y, z);
        box.size = new Vector3(w, h, d);
        return g;
    }
}
