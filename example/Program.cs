// The host program: does Unity's part for the game's scripts. It builds the one scene that they
// look up by name (objects, prefabs, resources, inspector fields, button wiring), runs its frames,
// and reads typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program {
    const string Usage = "commands: click PATH, hold left|right SECONDS, wait SECONDS, show, quit";
    /// <summary>
    /// Each clickable object and the handler it runs. Button fills this while the scene is built,
    /// and Click refuses any object that is not a key here, so a plain Image or Text cannot be
    /// clicked.
    /// </summary>
    static Dictionary<GameObject, Action> Buttons = new Dictionary<GameObject, Action>();

    public static void Main() {
        // With the invariant culture, float.TryParse reads "1.5" and the 0.0 formats in Show print
        // a dot, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        BuildScene();
        // The scene must be complete before this call, because Load runs Awake only on scripts
        // already in the scene. The single Frame after it runs Start on every script, so the first
        // command meets started scripts.
        Engine.Load();
        Engine.Frame();
        // Input ends at the end of the stream or at a line that trims to quit; every other line
        // goes to Command trimmed.
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            Command(line.Trim());
    }

    static void Command(string line) {
        // Splitting into at most two words keeps the rest of the line whole, so a path with spaces
        // survives: "click [UI] Main Menu/PlayButton" gives "click" and "[UI] Main
        // Menu/PlayButton".
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        // A valid hold has exactly two more words, as "hold left 1.5" giving {"left", "1.5"}. Any
        // other shape, an unknown word or a number that does not parse falls through to the usage
        // line, while an empty line prints nothing.
        string[] hold = rest.Split(' ');
        if (words[0] == "click")
            Click(rest);
        else if (words[0] == "hold" && hold.Length == 2 && (hold[0] == "left" || hold[0] == "right")
                && float.TryParse(hold[1], out float held))
            Hold(hold[0], held);
        else if (words[0] == "wait" && float.TryParse(rest, out float waited))
            Run(waited);
        else if (words[0] == "show")
            Show();
        else if (line != "")
            Console.WriteLine(Usage);
    }

    /// <summary>
    /// A click selects the object, as Unity does, and reaches its handler only when the object is
    /// active, its image enabled and its canvas enabled.
    /// </summary>
    static void Click(string path) {
        // Find sees active objects only, so an object under an inactive parent counts as missing.
        // The Image is always there for a registered object, because Button adds one to each.
        GameObject target = GameObject.Find(path);
        if (target == null || !Buttons.ContainsKey(target) || !target.GetComponent<Image>().enabled || !CanvasOf(target).enabled) {
            Console.WriteLine(path + " cannot be clicked");
            return;
        }
        // The selection is set before the handler runs, so a handler that reads
        // EventSystem.current sees the object just clicked.
        EventSystem.current.currentSelectedGameObject = target;
        Buttons[target]();
    }

    static Canvas CanvasOf(GameObject target) {
        // This climbs from the object itself to the nearest Canvas. Every registered button is
        // built under one of the [UI] canvas roots; an object with no Canvas above it would reach
        // a null parent and throw.
        Transform at = target.transform;
        while (at.GetComponent<Canvas>() == null)
            at = at.parent;
        return at.GetComponent<Canvas>();
    }

    /// <summary>A press on the screen, away from any button, clears the selection.</summary>
    static void Hold(string side, float seconds) {
        EventSystem.current.currentSelectedGameObject = null;
        // With the 1920 by 1080 screen, left presses at (480, 540) and right at (1440, 540); the
        // division is on ints.
        Input.mousePosition = new Vector3(side == "left" ? Screen.width / 4 : Screen.width * 3 / 4, Screen.height / 2, 0);
        Input.held = true;
        Run(seconds);
        // One frame after release lets GetMouseButtonUp report true, since wasHeld still carries
        // the last held frame. If seconds round to zero frames, no held frame comes before it and
        // no button-up is seen.
        Input.held = false;
        Engine.Frame();
    }

    static void Run(float seconds) {
        // Frames are round(seconds × 60), so "wait 0.5" runs 30. Each frame is 1/60 s of real
        // time, while game time moves by timeScale/60, so frames still run while the game is
        // paused. A negative time runs none.
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
            Engine.Frame();
    }

    static void Show() {
        // Only roots that are active and carry an enabled Canvas are listed. Main Camera,
        // EventSystem, Game Scene and Scene Controller never appear, and [UI] Loading stays out
        // until its canvas is enabled.
        for (int i = 0; i < Engine.Scene.transform.childCount; i++) {
            GameObject root = Engine.Scene.transform.GetChild(i).gameObject;
            if (root.activeSelf && root.GetComponent<Canvas>() is Canvas canvas && canvas.enabled) {
                Console.WriteLine(root.name);
                ShowChildren(root.transform, "  ");
            }
        }
        Console.WriteLine($"HP {SceneController.PlayerHP}, stage {SceneController.Stage}, volume {AudioListener.volume}, time scale {Time.timeScale}");
        Console.WriteLine("player " + Describe(SceneController.Player) + ", beam "
            + (SceneController.Blast.GetComponent<BoxCollider2D>().enabled ? "on" : "off"));
        // FindGameObjectsWithTag covers live scene objects only, so the tagged prefabs held by
        // Resources are not listed, only their copies.
        foreach (string tag in new[] { "Enemy", "Heart" })
            foreach (GameObject thing in GameObject.FindGameObjectsWithTag(tag))
                Console.WriteLine(tag.ToLower() + " " + Describe(thing));
    }

    /// <summary>Inactive objects are left out with their children; a disabled graphic only itself.</summary>
    static void ShowChildren(Transform parent, string indent) {
        for (int i = 0; i < parent.childCount; i++) {
            GameObject child = parent.GetChild(i).gameObject;
            if (!child.activeSelf)
                continue;
            Graphic graphic = child.GetComponent<Graphic>();
            // A label prints as ErrorText "NOT ENOUGH POINTS" and an image with a sprite as HP0
            // hp; an object with neither prints only its name.
            if (graphic == null || graphic.enabled)
                Console.WriteLine(indent + child.name
                    + (child.GetComponent<Text>() is Text label ? " \"" + label.text + "\"" : "")
                    + (child.GetComponent<Image>()?.sprite is Sprite sprite ? " " + sprite.name : "")
                    + (graphic == null ? "" : Tint(graphic.color)));
            ShowChildren(child.transform, indent + "  ");
        }
    }

    static string Describe(GameObject thing) {
        // Every described object, the player and copies of the enemy and heart prefabs, carries a
        // SpriteRenderer. A player at the origin with skin 0 reads "Skins/0 at (0.0, 0.0) facing
        // right"; flipX means facing left.
        SpriteRenderer look = thing.GetComponent<SpriteRenderer>();
        Vector3 at = thing.transform.position;
        return $"{look.sprite?.name} at ({at.x:0.0}, {at.y:0.0}) facing {(look.flipX ? "left" : "right")}{Tint(look.color)}";
    }

    static string Tint(Color color) {
        // Only departures from opaque white are printed, with channels scaled to 0–255. Color(1,
        // 0, 0, 0.5) gives " alpha 0.50 tint 255,0,0", and white gives an empty string.
        return (color.a < 1 ? $" alpha {color.a:0.00}" : "")
            + (color.r < 1 || color.g < 1 || color.b < 1 ? $" tint {color.r * 255:0},{color.g * 255:0},{color.b * 255:0}" : "");
    }

    static void BuildScene() {
        Application.identifier = "com.example.arcade";
        // The tag is how Camera.main finds this camera, which the Enemy and Heart scripts use to
        // place themselves.
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        // The EventSystem constructor makes itself EventSystem.current, which Click and Hold use
        // to set the selection.
        Add<EventSystem>("EventSystem");
        // The canvas roots are made in this order, and Show lists them in the same order.
        foreach (string canvas in new[] { "[UI] Game", "[UI] Main Menu", "[UI] Settings", "[UI] Pause", "[UI] GameOver", "[UI] Sure", "[UI] Loading", "[UI] FX" })
            Add<Canvas>(canvas);
        GameObject.Find("[UI] Loading").GetComponent<Canvas>().enabled = false;

        // Resources and prefabs: art and sounds are blank, named placeholders.
        foreach (string sound in new[] { "menu_click", "game_start", "pause", "not_enough_coins", "unlock", "anato", "player_dead", "player_dead2" })
            Resources.Add("Sound/" + sound, new AudioClip { name = sound });
        // Resources.Add takes a game object out of the scene, so this AudioSource object becomes a
        // prefab rather than a live source.
        Resources.Add("AudioSource", Add<AudioSource>("AudioSource").gameObject);
        Sprite[] skins = new Sprite[10];
        // Slots 0 to 4 hold the five skins and slots 5 to 9 their firing looks. Skin 2 is skins[2]
        // "Skins/2" and fires as skins[7] "Skins/2 firing"; only the plain ones are resources.
        for (int i = 0; i < 5; i++) {
            skins[i] = Art("Skins/" + i);
            skins[i + 5] = Art("Skins/" + i + " firing");
            Resources.Add("Skins/" + i, skins[i]);
        }
        for (int i = 0; i < 4; i++)
            Resources.Add("BG/" + i, Art("BG/" + i));
        Resources.Add("sound_off", Art("sound_off"));
        for (int i = 0; i < 7; i++) {
            Enemy enemy = Prefab<Enemy>("Enemy/" + i, "Enemy");
            // Speed and reward rise with the index: Enemy/0 walks 1.5 units a second for 10
            // points, and Enemy/6 walks 3.0 for 70.
            enemy.Speed = 1.5f + 0.25f * i;
            enemy.Reward = 10 * (i + 1);
        }
        // With no slash in "heart", LastIndexOf gives -1 and the prefab is simply named heart.
        Prefab<Heart>("heart", "Heart");

        MainMenu menu = GameObject.Find("[UI] Main Menu").AddComponent<MainMenu>();
        menu.Sound_On = Art("sound_on");
        // This is the very sprite stored under sound_off, not a copy.
        menu.Sound_Off = (Sprite)Resources.Load("sound_off");
        Add<Image>("[UI] Main Menu/BG");
        Add<Image>("[UI] Main Menu/SkinMask/CurrentSkin");
        foreach (string label in new[] { "PointsText", "HighStage", "SkinCostShadow", "SkinCostShadow/Cost", "LocCostShadow", "LocCostShadow/Cost" })
            Add<Text>("[UI] Main Menu/" + label);
        Add<Text>("[UI] Main Menu/ErrorText").text = "NOT ENOUGH POINTS";
        // All twelve menu buttons share one handler.
        foreach (string button in new[] { "PlayButton", "SkinLock", "LocLock", "LeftButton", "RightButton", "LeftButtonLoc", "RightButtonLoc", "SettingsButton", "GiftButton", "PrivacyButton", "RateButton", "MoreButton" })
            Button("[UI] Main Menu/" + button, menu.ButtonPressed);
        Add<Text>("[UI] Settings/Title");
        Button("[UI] Settings/Sound", menu.ButtonPressed).sprite = menu.Sound_On;
        Button("[UI] Settings/CloseSettings", menu.ButtonPressed);
        Button("[UI] Settings/MainMenuButton", menu.ButtonPressed);
        Button("[UI] Pause/SettingsButton", menu.ButtonPressed);
        Sure sure = GameObject.Find("[UI] Sure").AddComponent<Sure>();
        Add<Text>("[UI] Sure/Question").text = "SURE?";
        Button("[UI] Sure/Yes", sure.ButtonPressed);
        Button("[UI] Sure/No", sure.ButtonPressed);
        Add<Image>("[UI] FX/Flash");
        Add<Text>("[UI] Game/Points");
        Add<Text>("[UI] Game/Stage");
        for (int i = 0; i < 3; i++)
            Add<Image>("[UI] Game/HP" + i).sprite = Art("hp");

        // Game Scene itself is made by Make as a missing parent; it has no Canvas, so Show skips
        // it.
        Add<SpriteRenderer>("Game Scene/BG");
        SpriteRenderer blast = Add<SpriteRenderer>("Game Scene/Blast");
        blast.sprite = Art("blast");
        // The beam sits 10 units right of the Game Scene origin with a 20 by 2 box. While scales
        // are 1, it covers x from 0 to 20 and y from -1 to 1, so it reaches only to the right of
        // that origin.
        blast.transform.localPosition = new Vector3(10, 0, 0);
        blast.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20, 2);
        Make("Game Scene/Blast/Particles");
        SpriteRenderer player = Add<SpriteRenderer>("Game Scene/Player");
        player.sprite = skins[0];
        player.gameObject.tag = "Player";
        // The player's default 1 by 1 box gives the trigger step something to pair with enemies
        // and hearts.
        player.gameObject.AddComponent<BoxCollider2D>();

        SceneController scene = Add<SceneController>("Scene Controller");
        scene.Skin = skins;
        SoundController sounds = scene.gameObject.AddComponent<SoundController>();
        sounds.MusicSource = Loop(scene.gameObject, "menu_music");
        sounds.MusicSource2 = Loop(scene.gameObject, "game_music");
        sounds.BlastSound = Loop(scene.gameObject, "blast");
        // The GameOver buttons call Restart directly rather than a menu handler: Continue passes
        // true and FrameRestart passes false.
        Button("[UI] GameOver/Continue", () => scene.Restart(true));
        Button("[UI] GameOver/FrameRestart", () => scene.Restart(false));
        Add<Text>("[UI] GameOver/FrameRestart/Text").text = "RESTART";
    }

    /// <summary>Makes the object that path names, under its parent, making missing parents too.</summary>
    static GameObject Make(string path) {
        // cut is the last slash, so "[UI] Main Menu/SkinMask/CurrentSkin" names CurrentSkin under
        // "[UI] Main Menu/SkinMask", which is made first if Find cannot see it. A path without a
        // slash gives -1 and leaves the object a scene root. Make always makes a new object, so
        // building one path twice gives two siblings, and Find returns the first.
        int cut = path.LastIndexOf('/');
        GameObject made = new GameObject(path.Substring(cut + 1));
        if (cut > 0)
            made.transform.parent = (GameObject.Find(path.Substring(0, cut)) ?? Make(path.Substring(0, cut))).transform;
        return made;
    }

    static T Add<T>(string path) where T : Component, new() { return Make(path).AddComponent<T>(); }

    static Image Button(string path, Action handler) {
        Image image = Add<Image>(path);
        // Registering the same object again replaces its handler.
        Buttons[image.gameObject] = handler;
        return image;
    }

    static Sprite Art(string name) { return new Sprite { name = name }; }

    static T Prefab<T>(string path, string tag) where T : Component, new() {
        // The prefab is made as a scene root named by its last path part, then Resources.Add takes
        // it out of the scene. Load therefore never runs Awake on it; only copies made later by
        // Instantiate get Awake.
        GameObject prefab = Make(path.Substring(path.LastIndexOf('/') + 1));
        prefab.tag = tag;
        prefab.AddComponent<SpriteRenderer>().sprite = Art(path);
        prefab.AddComponent<BoxCollider2D>();
        Resources.Add(path, prefab);
        return prefab.AddComponent<T>();
    }

    static AudioSource Loop(GameObject owner, string clip) {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        source.loop = true;
        return source;
    }
}
