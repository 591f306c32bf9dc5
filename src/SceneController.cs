/*
 * Keeps the game's shared state in static fields and drives stages, the player's beam, the health
 * display, death, restart and saved progress. Update turns a held press into facing that half of
 * the screen, and after 0.13 s into firing the blast. Release or a new stage calls FadeOutRay to
 * turn it off. StartStage launches EnemySpawn and StageTextAnimation, and FixedUpdate calls
 * StartStage again once spawning is done and no Enemy-tagged objects remain. FixedUpdate also maps
 * PlayerHP to three icons and heart-drop odds, and starts DeathAnimation at zero; Restart then
 * either continues or begins again at stage 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SceneController : MonoBehaviour {
    /// <summary>
    /// Set during the stage banner; while true, presses do nothing and no heart roll happens.
    /// </summary>
    public static bool InputBlocked;
    public static bool IsGameOver;
    /// <summary>
    /// 1 marks an owned skin; LoadPrefs forces index 0 to 1 and reads the others from saved prefs.
    /// </summary>
    public static int[] SkinEnabled = new int[5];
    public static int[] LocationEnabled = new int[4];
    public static int Stage = 0;
    public static int HighStage = 0;
    public static int Points = 0;
    public static int SoundMuted;
    public static bool AllFoesSpawned = false;
    /// <summary>
    /// Seconds the current press has been held; the blast starts once this passes 0.13, and
    /// FadeOutRay resets it.
    /// </summary>
    public static float PressTime;
    /// <summary>
    /// Indices 0–4 hold the idle sprite of each skin and 5–9 the firing sprite, read as CurrentSkin
    /// + 5.
    /// </summary>
    public Sprite[] Skin = new Sprite[10];
    /// <summary>
    /// Three icons of 100 HP each: above 200 lights all three, 101–200 lights two, 1–100 lights
    /// one.
    /// </summary>
    public static float PlayerHP = 300f;
    public static GameObject Player;
    public static GameObject Blast;
    public static GameObject Particles;
    public static SpriteRenderer IngameBG;
    public static Image FrameRestart;
    public static Image[] HPIcon = new Image[3];
    public static SoundController SController;
    /// <summary>
    /// Seven percentage weights, one per enemy prefab; each set written by SetSpawnChances adds up
    /// to 100.
    /// </summary>
    public static int[] SpawnChance = new int[7];

    /// <summary>
    /// Percent chance, per five-second roll, that a heart spawns; FixedUpdate sets it from HP.
    /// </summary>
    int heartChance;
    float heartTimer;


    /// <summary>
    /// Caches scene objects into the statics, then hides the blast, its collider, the particles and
    /// the restart frame with zero-length fades.
    /// </summary>
    void Awake() {
        Player = GameObject.FindGameObjectWithTag("Player");
        Blast = GameObject.Find("Game Scene/Blast");
        Particles = GameObject.Find("Game Scene/Blast/Particles");
        IngameBG = GameObject.Find("Game Scene/BG").GetComponent<SpriteRenderer>();
        FrameRestart = GameObject.Find("[UI] GameOver/FrameRestart").GetComponent<Image>();
        SController = GameObject.Find("Scene Controller").GetComponent<SoundController>();
        for (int i = 0; i < 3; i++)
            HPIcon[i] = GameObject.Find("[UI] Game/HP" + i).GetComponent<Image>();

        Blast.GetComponent<SpriteRenderer>().DOFade(0, 0);
        Blast.GetComponent<BoxCollider2D>().enabled = false;
        FrameRestart.DOFade(0, 0);
        FrameRestart.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0);
        Particles.SetActive(false);
    }


    void FixedUpdate() {
        var enemyList = GameObject.FindGameObjectsWithTag("Enemy");
        // EnemySpawn clears AllFoesSpawned before its first yield, inside StartCoroutine, so this
        // does not fire again on the next step.
        if (AllFoesSpawned && enemyList.Length == 0)
            StartStage(Stage + 1);

        // DeathAnimation sets IsGameOver before it yields, so it is started only once.
        if (PlayerHP <= 0 && !IsGameOver) {
            HPIcon[0].color = new Color32(0, 0, 0, 130);
            HPIcon[1].color = new Color32(0, 0, 0, 130);
            HPIcon[2].color = new Color32(0, 0, 0, 130);
            StartCoroutine(DeathAnimation());
        }
        else if (PlayerHP <= 100 && !IsGameOver) {
            HPIcon[0].color = Color.white;
            HPIcon[1].color = new Color32(0, 0, 0, 130);
            HPIcon[2].color = new Color32(0, 0, 0, 130);
            heartChance = 50;
        }
        else if (PlayerHP <= 200 && !IsGameOver) {
            HPIcon[0].color = Color.white;
            HPIcon[1].color = Color.white;
            HPIcon[2].color = new Color32(0, 0, 0, 130);
            heartChance = 25;
        }
        else if (PlayerHP > 200 && !IsGameOver) {
            HPIcon[0].color = Color.white;
            HPIcon[1].color = Color.white;
            HPIcon[2].color = Color.white;
            heartChance = 0;
        }
        
        // Time keeps adding up while input is blocked, so the roll happens on the first step after
        // unblocking. Example: HP 150 gives heartChance 25, and a roll of 1–100 spawns a heart
        // about one time in four.
        heartTimer += Time.fixedDeltaTime;
        if (heartTimer > 5 && !IsGameOver && !InputBlocked) {
            heartTimer = 0;
            if (Random.Range(1, 101) <= heartChance)
                Instantiate(Resources.Load("heart"));
        }
    }


    void Update() {
        GameObject selected = EventSystem.current.currentSelectedGameObject;

        // A null selection keeps taps on UI buttons from firing; a timeScale of 0 means the game
        // is paused.
        if (!MainMenu.InMain && !InputBlocked && PlayerHP > 0 && !IsGameOver && 
            Time.timeScale != 0 && selected == null) {
            if (Input.GetMouseButton(0)) {
                // The half of the screen pressed sets facing: on the left, the sprites are
                // mirrored, the blast moves to x -10 and the particles turn 180°.
                if (Input.mousePosition.x > Screen.width / 2) {
                    Player.GetComponent<SpriteRenderer>().flipX = false;
                    Blast.GetComponent<SpriteRenderer>().flipX = false;
                    Blast.transform.DOLocalMoveX(10, 0);
                    Particles.transform.DOLocalRotate(new Vector3(0, 0, 0), 0);
                }
                else {
                    Player.GetComponent<SpriteRenderer>().flipX = true;
                    Blast.GetComponent<SpriteRenderer>().flipX = true;
                    Blast.transform.DOLocalMoveX(-10, 0);
                    Particles.transform.DOLocalRotate(new Vector3(0, 0, 180), 0);
                }
                PressTime += Time.deltaTime;

                // Taps shorter than 0.13 s only turn the player. These calls repeat every frame
                // while the press is held; SwitchBlastSound ignores the repeats.
                if(PressTime > .13f) {
                    SController.SwitchBlastSound(true);
                    Player.GetComponent<SpriteRenderer>().sprite =
                    GameObject.Find("Scene Controller").GetComponent<SceneController>().Skin[MainMenu.CurrentSkin + 5];
                    Particles.SetActive(true);
                    Blast.GetComponent<SpriteRenderer>().DOFade(1, .1f);
                    Blast.GetComponent<BoxCollider2D>().enabled = true;
                    Camera.main.DOShakePosition (.023f, .1f, 2);
                }
            }
            else if (Input.GetMouseButtonUp(0)) {
                // Release ends the beam and zeroes PressTime.
                FadeOutRay();
            }
        }
    }


    /// <summary>
    /// A static method cannot start coroutines itself, so it uses the component found by name; a
    /// new high stage is saved at once.
    /// </summary>
    public static void StartStage(int stage) {
        Stage = stage;
        if(Stage > HighStage) {
            HighStage = Stage;
            MainMenu.HighStageText.text = "Hi Stage: " + HighStage;
            SavePrefs();
        }
        MainMenu.StageText.text = "STAGE " + Stage;
        FadeOutRay();
        GameObject.Find("Scene Controller").GetComponent<SceneController>().StartCoroutine(EnemySpawn());
        GameObject.Find("Scene Controller").GetComponent<SceneController>().StartCoroutine(StageTextAnimation());
    }

    public static IEnumerator EnemySpawn() {
        AllFoesSpawned = false;
        yield return new WaitForSeconds(1.2f);
        // Stage 1 gives 22 and perPack 7. The loop runs i = 1..21, so 21 enemies spawn, each
        // followed by a 0.35–0.8 s wait, with an extra 1.2 s after the 7th, 14th and 21st.
        int enemies = Stage * 8 + 14;
        int perPack = enemies / 3;
        // Weights must match the current Stage before any roll.
        SetSpawnChances();
        for (int i = 1; i < enemies; i++) {
            int enemy2spawn = Int2EnemyIndex(Random.Range(1, 101));
            Instantiate(Resources.Load("Enemy/" + enemy2spawn));    
            yield return new WaitForSeconds(Random.Range(.35f, .8f));
            if (i % perPack == 0)
                yield return new WaitForSeconds(1.2f);
        }
        
        // Only from here may FixedUpdate advance the stage, and only once no Enemy-tagged objects
        // remain.
        AllFoesSpawned = true;
    }


    /// <summary>
    /// Maps a 1–100 roll to prefab index 0–6 through the SpawnChance bands, loaded as
    /// "Enemy/&lt;index&gt;". Each band holds its top value.
    /// </summary>
    public static int Int2EnemyIndex(int roll) {
        // With the stage 1–4 weights (30, 21, 20, 10, 10, 6, 3), roll 45 gives 1, roll 95 falls
        // between 91 and 97 and gives 5, and roll 98 gives 6.
        if (roll <= SpawnChance[0])
            return 0;
        else if (roll > SpawnChance[0] && roll <= SpawnChance[0] + SpawnChance[1])
            return 1;
        else if (roll > SpawnChance[1] && roll <= SpawnChance[0] + SpawnChance[1] + SpawnChance[2])
            return 2;
        else if (roll > SpawnChance[2] && roll <= SpawnChance[0] + SpawnChance[1] + SpawnChance[2] + SpawnChance[3])
            return 3;
        else if (roll > SpawnChance[3] && roll <= SpawnChance[0] + SpawnChance[1] + SpawnChance[2] + SpawnChance[3] + SpawnChance[4])
            return 4;
        else if (roll > 100 - SpawnChance[6] - SpawnChance[5] && roll <= 100 - SpawnChance[6])
            return 5;
        else if (roll > 100 - SpawnChance[6])
            return 6;
        // Fallback for a roll outside every band.
        return 0;
    }

    /// <summary>
    /// Weight sets cover stages below 5, 5–7, 8–9 and above 14. Stages 10 to 14 match no branch, so
    /// the array keeps the set it last held.
    /// </summary>
    public static void SetSpawnChances() {
        if(Stage < 5) {
            SpawnChance[0] = 30; SpawnChance[1] = 21;
            SpawnChance[2] = 20; SpawnChance[3] = 10;
            SpawnChance[4] = 10; SpawnChance[5] = 6;
            SpawnChance[6] = 3;
        }
        else if(Stage < 8) {
            SpawnChance[0] = 20; SpawnChance[1] = 20;
            SpawnChance[2] = 15; SpawnChance[3] = 15;
            SpawnChance[4] = 15; SpawnChance[5] = 10;
            SpawnChance[6] = 5;
        }
        else if(Stage < 10){
            SpawnChance[0] = 20; SpawnChance[1] = 17;
            SpawnChance[2] = 15; SpawnChance[3] = 15;
            SpawnChance[4] = 13; SpawnChance[5] = 12;
            SpawnChance[6] = 8;
        }
        else if(Stage > 14){
            SpawnChance[0] = 10; SpawnChance[1] = 10;
            SpawnChance[2] = 15; SpawnChance[3] = 20;
            SpawnChance[4] = 20; SpawnChance[5] = 15;
            SpawnChance[6] = 10;
        }
    }

    /// <summary>
    /// Blocks input for 1.2 s: the text scales in over 1.2 s and starts fading out at 0.75 s.
    /// </summary>
    public static IEnumerator StageTextAnimation() {
        InputBlocked = true;
        SController.PlaySound("anato");
        MainMenu.StageText.DOFade(1, 0);
        MainMenu.StageText.transform.DOScale(Vector3.zero, 0);
        MainMenu.StageText.transform.DOScale(Vector3.one, 1.2f);
        yield return new WaitForSeconds(.75f);
        MainMenu.StageText.DOFade(0, .45f);
        yield return new WaitForSeconds(.45f);
        InputBlocked = false;
    }


    /// <summary>
    /// With cont true, the current stage goes on after visible enemies are cleared and a rewarded
    /// video is shown. With false, all enemies are removed and play restarts at stage 1 after an
    /// interstitial. Either way, HP returns to 300 and the player goes back to the origin.
    /// </summary>
    public void Restart(bool cont) {
        SController.StopMusic();
        SController.PlayMusic(2);
        PlayerHP = 300;
        HPIcon[0].color = Color.white;
        HPIcon[1].color = Color.white;
        HPIcon[2].color = Color.white;
        Player.transform.DOLocalMove(new Vector2(0, 0), 0);
        Player.transform.DOScale(Vector3.one, 0);
        Player.GetComponent<SpriteRenderer>().DOFade(1, 0);
        FrameRestart.DOFade(0, 0);
        FrameRestart.transform.GetChild(0).GetComponent<Text>().DOFade(0, 0);

        MainMenu.GameOverCanvas.enabled = false;
        IsGameOver = false;

        if (cont) {
            // The running spawner is left alive, so the stage carries on.
            StartCoroutine(ClearScene(true));
            Ads.ShowRewardedVideo();
        }
        else {
            // The last run's spawning must stop, or its enemies join stage 1 and end it early.
            StopAllCoroutines();
            StartCoroutine(ClearScene(false));
            Ads.ShowAdMobInterstitial();
            StartStage(1);
        }
    }


    /// <summary>
    /// The list is taken before the flash, so enemies spawned during the 0.1 s wait are not in it.
    /// With killEnemies, only enemies whose renderer is visible are killed through Enemy.Kill;
    /// otherwise every listed enemy is destroyed outright.
    /// </summary>
    public static IEnumerator ClearScene(bool killEnemies) {
        var enemyList = GameObject.FindGameObjectsWithTag("Enemy");
        if (killEnemies) {
            MainMenu.Flash.color = Color.white;
            MainMenu.Flash.DOFade(1, .1f);
            yield return new WaitForSeconds(.1f);
            foreach (GameObject enemy in enemyList)
                if (enemy.GetComponent<SpriteRenderer>().isVisible)
                    enemy.GetComponent<Enemy>().Kill();
            yield return new WaitForSeconds(.05f);
            MainMenu.Flash.DOFade(0, .1f);
            yield return new WaitForSeconds(.1f);
            // The flash ends black with zero alpha.
            MainMenu.Flash.color = Color.black;
            MainMenu.Flash.DOFade(0, 0);
        }
        else
            foreach (GameObject enemy in enemyList)
                Destroy(enemy);
    }


    /// <summary>
    /// Knocks the player 3.6 away from its facing (flipX true means facing left, so it moves
    /// right), then hops up and drops while fading. The restart frame starts fading in 1.13 s after
    /// the start.
    /// </summary>
    IEnumerator DeathAnimation() {
        IsGameOver = true;
        FadeOutRay();
        if (Player.GetComponent<SpriteRenderer>().flipX)
            Player.transform.DOLocalMoveX(3.6f, .35f);
        else
            Player.transform.DOLocalMoveX(-3.6f, .35f);
        SController.PlaySound("player_dead");
        Player.transform.DOScale(1.4f, .5f);
        Player.GetComponent<SpriteRenderer>().DOFade(0, .6f);
        Player.transform.DOLocalMoveY(3.6f, .2f);
        yield return new WaitForSeconds(.15f);
        Player.transform.DOLocalMoveY(-15, .2f);
        yield return new WaitForSeconds(.33f);
        MainMenu.GameOverCanvas.enabled = true;
        SController.StopMusic();
        SController.PlaySound("player_dead2");
        yield return new WaitForSeconds(.65f);
        FrameRestart.DOFade(1, .35f);
        FrameRestart.transform.GetChild(0).GetComponent<Text>().DOFade(1, .35f);
    }


    /// <summary>
    /// Zeroing PressTime makes the next press wait 0.13 s again, and the idle sprite at CurrentSkin
    /// replaces the firing one.
    /// </summary>
    public static void FadeOutRay() {
        PressTime = 0;
        SController.SwitchBlastSound(false);
        Player.GetComponent<SpriteRenderer>().sprite = 
            GameObject.Find("Scene Controller").GetComponent<SceneController>().Skin[MainMenu.CurrentSkin];
        Blast.GetComponent<SpriteRenderer>().DOFade(0, .1f);
        Particles.SetActive(false);
        Blast.GetComponent<BoxCollider2D>().enabled = false;
    }


    /// <summary>
    /// Saved values default to 0, and the hi-stage label stays hidden until HighStage reaches 2.
    /// </summary>
    public static void LoadPrefs() {
        // Playerprefs katmanı
        Points = PlayerPrefs.GetInt("Points", 0);
        HighStage = PlayerPrefs.GetInt("HighStage", 0);
        
        if(HighStage < 2)
            MainMenu.HighStageText.enabled = false;
        MainMenu.PointsText.text = "" + Points;
        MainMenu.InGamePoints.text = "" + Points;
        MainMenu.HighStageText.text = "Hi Stage: " + HighStage;

        // Shop
        SkinEnabled[0] = 1;
        LocationEnabled[0] = 1;
        
        // Index 0 of both lists is owned from the start and not read from prefs; the rest default
        // to 0, meaning not owned.
        for (int i = 1; i < 5; i++)
            SkinEnabled[i] = PlayerPrefs.GetInt("SkinEnabled" + i, 0);
            
        for (int i = 1; i < 4; i++)
            LocationEnabled[i] = PlayerPrefs.GetInt("LocationEnabled" + i, 0);
        
        // SoundMuted is set here only when the saved value is 1; otherwise it keeps its current
        // value.
        if(PlayerPrefs.GetInt("SoundMuted",0) == 1) {
            SoundMuted = 1;
            AudioListener.volume = 0;
            MainMenu.SoundIcon.sprite = Resources.Load("sound_off", typeof(Sprite)) as Sprite;
        }
        
        // Daha önce seçtiği skin < en belli başlı özellik
        MainMenu.CurrentSkin = PlayerPrefs.GetInt("CurrentSkin", 0);
        MainMenu.CurrentBG = PlayerPrefs.GetInt("CurrentBG", 0);
        MainMenu.CurrentSkinImage.sprite = Resources.Load("Skins/" + MainMenu.CurrentSkin, typeof(Sprite)) as Sprite;

        MainMenu.BG.sprite = Resources.Load("BG/" + MainMenu.CurrentBG, typeof(Sprite)) as Sprite;
        MainMenu.ShowHidePrices();
    }


    /// <summary>
    /// Writes the keys LoadPrefs reads; index 0 of the shop lists is skipped because LoadPrefs sets
    /// it.
    /// </summary>
    public static void SavePrefs() {
        PlayerPrefs.SetInt("Points",Points);
        PlayerPrefs.SetInt("HighStage",HighStage);
        for (int i = 1; i < 5; i++)
            PlayerPrefs.SetInt("SkinEnabled" + i, SkinEnabled[i]);
        for (int i = 1; i < 4; i++)
            PlayerPrefs.SetInt("LocationEnabled" + i, LocationEnabled[i]);
        PlayerPrefs.SetInt("CurrentSkin", MainMenu.CurrentSkin);
        PlayerPrefs.SetInt("CurrentBG", MainMenu.CurrentBG);
        PlayerPrefs.SetInt("SoundMuted",SoundMuted);
    }

    /// <summary>
    /// With ints, Random.Range excludes max, so min 0, max 3, except 1 returns 0 or 2. The range
    /// [min, max) must hold some other value, or the loop never ends.
    /// </summary>
    public static int RandomRangeExcept(int min, int max, int except) {
        int val;
        do {
            val = Random.Range(min, max);
        } while (val == except);
        return val;
    }
}
