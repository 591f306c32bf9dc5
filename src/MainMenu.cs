/*
 * Drives the main menu of a Unity game and its shared settings/pause overlay using Unity UI and
 * DOTween. Awake looks up every canvas, image and text by hierarchy path and stores them in static
 * fields, so static methods such as ShowHidePrices and other classes can reach them. Each UI
 * button routes to ButtonPressed, which branches on the clicked object's name to play sounds,
 * toggle canvases, unlock items or start a game. Skin and background choices are indexes that wrap
 * around, pick sprites from Resources, and are checked against prices and the unlock arrays held
 * in SceneController, which also keeps points and saves prefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MainMenu : MonoBehaviour
{

    //Main Menu UI
    public static Canvas MainMenuCanvas;
    //Settings UI
    public static Canvas SettingsCanvas;
    //Loading UI
    public static Canvas LoadingCanvas;
    //Pause UI
    public static Canvas PauseCanvas;
    //Game Over UI
    public static Canvas GameOverCanvas;
    //Sure UI
    public static Canvas SureCanvas;


    /// <summary>
    /// Set in the Inspector, since they are the only non-static references here; the Sound branch
    /// swaps between them.
    /// </summary>
    public Sprite Sound_On;
    public Sprite Sound_Off;

    //Button Play
    public static GameObject PlayButton;

    //Button Close Settings
    public static GameObject CloseSettingsButton;

    //Button Main MENU
    public static GameObject MainMenuButton;

    //Background
    public static Image BG;

    //change skin
    public static Image CurrentSkinImage;

    //sound image
    public static Image SoundIcon;

    /// <summary>
    /// Lock overlay drawn over the current skin; it is also the button named "SkinLock" that buys
    /// the skin.
    /// </summary>
    public static Image SkinLock;

    public static Image LocLock;

    /// <summary>
    /// Full-screen fade image that StartGame fades in and out to hide the swap from menu to game.
    /// </summary>
    public static Image Flash;

    //Points text in Main Menu 
    public static Text PointsText;
    //Points text in Game UI
    public static Text InGamePoints;
    /// <summary>
    /// Price label whose first child is a second Text given the same string, so both layers stay in
    /// sync.
    /// </summary>
    public static Text SkinCostShadow;
    public static Text LocCostShadow;
    public static Text ErrorText;
    public static Text StageText;
    public static Text HighStageText;
    


    /// <summary>
    /// Chooses what SettingsButton does: it opens plain settings while true and toggles pause while
    /// false.
    /// </summary>
    public static bool InMain = true;

    /// <summary>
    /// Index used for Price_Skin, SceneController.SkinEnabled and the "Skins/&lt;index&gt;" sprite
    /// path; it wraps within 0..4.
    /// </summary>
    public static int CurrentSkin = 0;
    /// <summary>
    /// Index used for Price_BG, SceneController.LocationEnabled and the "BG/&lt;index&gt;" sprite
    /// path; it wraps within 0..3.
    /// </summary>
    public static int CurrentBG = 0;

    /// <summary>
    /// Lengths match the wrap limits in ContentChangeAnimation, 5 skins and 4 backgrounds.
    /// </summary>
    public static int[] Price_Skin = new int[5];
    public static int[] Price_BG = new int[4];


    /// <summary>
    /// Caching in Awake lets Start, here and in other scripts, rely on these statics, because Unity
    /// runs the Awake calls for a scene's active objects before any Start.
    /// </summary>
    void Awake()
    {
        MainMenuCanvas = GameObject.Find("[UI] Main Menu").GetComponent<Canvas>();
        SettingsCanvas = GameObject.Find("[UI] Settings").GetComponent<Canvas>();
        LoadingCanvas = GameObject.Find("[UI] Loading").GetComponent<Canvas>();
        PauseCanvas = GameObject.Find("[UI] Pause").GetComponent<Canvas>();
        GameOverCanvas = GameObject.Find("[UI] GameOver").GetComponent<Canvas>();
        SureCanvas = GameObject.Find("[UI] Sure").GetComponent<Canvas>();

        PlayButton = GameObject.Find("[UI] Main Menu/PlayButton");

        BG = GameObject.Find("[UI] Main Menu/BG").GetComponent<Image>();

        CurrentSkinImage = GameObject.Find("[UI] Main Menu/SkinMask/CurrentSkin").GetComponent<Image>();
        SoundIcon = GameObject.Find("[UI] Settings/Sound").GetComponent<Image>();

        CloseSettingsButton = GameObject.Find("[UI] Settings/CloseSettings");
        MainMenuButton = GameObject.Find("[UI] Settings/MainMenuButton");

        SkinLock = GameObject.Find("[UI] Main Menu/SkinLock").GetComponent<Image>();
        LocLock = GameObject.Find("[UI] Main Menu/LocLock").GetComponent<Image>();
        Flash = GameObject.Find("[UI] FX/Flash").GetComponent<Image>();

        PointsText = GameObject.Find("[UI] Main Menu/PointsText").GetComponent<Text>();        
        SkinCostShadow = GameObject.Find("[UI] Main Menu/SkinCostShadow").GetComponent<Text>();
        LocCostShadow = GameObject.Find("[UI] Main Menu/LocCostShadow").GetComponent<Text>();
        ErrorText = GameObject.Find("[UI] Main Menu/ErrorText").GetComponent<Text>();
        InGamePoints = GameObject.Find("[UI] Game/Points").GetComponent<Text>();
        StageText = GameObject.Find("[UI] Game/Stage").GetComponent<Text>();
        HighStageText = GameObject.Find("[UI] Main Menu/HighStage").GetComponent<Text>();
    }

    void Start()
    {
        // Only the main menu and loading canvases stay visible at launch.
        SettingsCanvas.enabled = false;
        PauseCanvas.enabled = false;
        GameOverCanvas.enabled = false;
        SureCanvas.enabled = false;

        // A duration of zero snaps alpha to 0 at once, so these elements start invisible until
        // something fades them in.
        ErrorText.DOFade(0, 0);
        StageText.DOFade(0, 0);
        Flash.DOFade(0, 0);

        // Prices are filled before LoadPrefs, so the saved unlock state and the prices are both
        // ready for ShowHidePrices.
        SetPrices();

        SceneController.LoadPrefs();

        SceneController.SController.PlayMusic(1);

    }

    public void ButtonPressed()
    {
        // Dispatch is by the name of the object the EventSystem reports as selected, so renaming a
        // button in the scene silently disconnects it.
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (SceneController.InputBlocked)
            return;

        if (selectedObject.name == "PrivacyButton")
        {
            Application.OpenURL("https://privacy.example/privacy-policy");
        }

        if (selectedObject.name == "RateButton")
        {
            string url = "https://play.google.com/store/apps/details?id=" + Application.identifier;
            Application.OpenURL(url);
        }

        if (selectedObject.name == "MoreButton")
        {
            string url = "https://play.google.com/store/apps/developer?id=example_studio";
            Application.OpenURL(url);
        }

        if (selectedObject.name == "PlayButton")
        {
            // The ad, sound and music calls happen right away, while StartGame then runs the timed
            // transition across later frames.
            Ads.ShowAdMobInterstitial();
            SceneController.SController.PlaySound("game_start");
            SceneController.SController.StopMusic();
            SceneController.SController.PlayMusic(2);

            StartCoroutine(StartGame());  
        }
        if (selectedObject.name == "GiftButton")
        {
            SureCanvas.enabled = true;
            SceneController.SController.PlaySound("menu_click");
        }

        if (selectedObject.name == "MainMenuButton")
        {
            Ads.ShowAdMobInterstitial();
            SceneController.SController.StopMusic();
            SceneController.SController.PlayMusic(1);
            SceneController.SController.PlaySound("menu_click");
            
            InMain = true;
            SettingsCanvas.enabled = false;
            PauseCanvas.enabled = false;
            MainMenuCanvas.enabled = true;

            // Resets the time scale the pause branch may have set to 0; without this, the menu
            // would return with scaled time still frozen.
            Time.timeScale = 1;

            // Stops every coroutine running on the SceneController component, which halts its
            // timed game work when leaving to the menu.
            GameObject.Find("Scene Controller").GetComponent<SceneController>().StopAllCoroutines();
        }

        if (selectedObject.name == "SettingsButton")
        {
            Text SettTitle = GameObject.Find("[UI] Settings/Title").GetComponent<Text>();
            // The same canvas serves as Settings in the menu and as Pause in game; the title,
            // which buttons are shown and the sound icon position change with it.
            if (InMain)
            {
                SettingsCanvas.enabled = true;
                SettTitle.text = "SETTINGS";
                CloseSettingsButton.SetActive(true);
                MainMenuButton.SetActive(false);
                SoundIcon.transform.DOLocalMoveX(0, 0);
                SceneController.SController.PlaySound("menu_click");
            }
            else
            {
                if (SettingsCanvas.enabled)
                {
                    SceneController.SController.PlaySound("menu_click");
                    Time.timeScale = 1;
                    SettingsCanvas.enabled = false;
                }
                else
                {
                    SceneController.SController.PlaySound("pause");
                    // A time scale of 0 freezes time-scaled updates while the pause panel is open;
                    // closing it restores 1.
                    Time.timeScale = 0;
                    SettingsCanvas.enabled = true;
                    SettTitle.text = "PAUSE";
                    CloseSettingsButton.SetActive(false);
                    MainMenuButton.SetActive(true);
                    SoundIcon.transform.DOLocalMoveX(200.6f, 0);
                }
            }


        }

        if (selectedObject.name == "CloseSettings")
        {
            SettingsCanvas.enabled = false;
            SceneController.SController.PlaySound("menu_click");
            Time.timeScale = 1;
        }


        if (selectedObject.name == "RightButton")
        {
            SceneController.SController.PlaySound("menu_click");
            // StartCoroutine runs the coroutine up to its first yield before returning, so
            // CurrentSkin has already changed when ShowHidePrices runs below.
            StartCoroutine(ContentChangeAnimation("skin", 1));

            ShowHidePrices();
        }

        if (selectedObject.name == "RightButtonLoc")
        {
            SceneController.SController.PlaySound("menu_click");
            StartCoroutine(ContentChangeAnimation("bg", 1));

            ShowHidePrices();
        }

        if (selectedObject.name == "LeftButton")
        {
            SceneController.SController.PlaySound("menu_click");
            StartCoroutine(ContentChangeAnimation("skin", -1));

            ShowHidePrices();
        }

        if (selectedObject.name == "LeftButtonLoc")
        {
            SceneController.SController.PlaySound("menu_click");
            StartCoroutine(ContentChangeAnimation("bg", -1));

            ShowHidePrices();
        }

        if (selectedObject.name == "SkinLock")
        {
            // Index 0 costs 0 because SetPrices never writes it, so the first skin is always
            // affordable.
            if (SceneController.Points < Price_Skin[CurrentSkin])
            {
                // Snaps the error text to full alpha, then fades it out over one second.
                ErrorText.DOFade(1, 0);
                ErrorText.DOFade(0, 1);
                SceneController.SController.PlaySound("not_enough_coins");
            }
            else 
            {
                // Example: with 30000 points and CurrentSkin 2 (price 25000), points drop to 5000
                // and SkinEnabled[2] becomes 1 before the result is saved.
                SceneController.Points -= Price_Skin[CurrentSkin];
                PointsText.text = SceneController.Points.ToString();

                SceneController.SkinEnabled[CurrentSkin] = 1;
                ShowHidePrices();
                SceneController.SController.PlaySound("unlock");

                SceneController.SavePrefs();
            }
        }

        if (selectedObject.name == "LocLock")
        {
            if (SceneController.Points < Price_BG[CurrentBG])
            {
                ErrorText.DOFade(1, 0);
                ErrorText.DOFade(0, 1);
                SceneController.SController.PlaySound("not_enough_coins");
            }
            else
            {
                
                SceneController.Points -= Price_BG[CurrentBG];
                PointsText.text = SceneController.Points.ToString();
                
                SceneController.LocationEnabled[CurrentBG] = 1;
                ShowHidePrices();
                SceneController.SController.PlaySound("unlock");

                SceneController.SavePrefs();
            }
        }


        if (selectedObject.name == "Sound")
        {
            // SoundMuted works as a flag, 1 for muted and 0 for on; AudioListener.volume mutes or
            // restores all audio globally.
            if (SceneController.SoundMuted == 1)
            {
                SceneController.SController.PlaySound("menu_click");
                SoundIcon.sprite = Sound_On;
                SceneController.SoundMuted = 0;           
                AudioListener.volume = 1f;

            }
            else 
            {
                SceneController.SController.PlaySound("menu_click");
                SoundIcon.sprite = Sound_Off;
                SceneController.SoundMuted = 1;

                AudioListener.volume = 0;
            }
            SceneController.SavePrefs();
        }
    }

    /// <summary>
    /// Moves the skin or background index one step, where side is 1 or -1, and animates the swap;
    /// the caller refreshes locks and prices afterwards.
    /// </summary>
    IEnumerator ContentChangeAnimation(string type, float side)
    {
        // Show ads from other projects
        AdsLocal.RunOtherAppFullscreenAds();
        
        if (type == "skin")
        {
            if (side == -1)
            {
                // Wraps at both ends, for example 0 with side -1 becomes 4, and 4 with side 1
                // becomes 0.
                if (CurrentSkin == 0)
                    CurrentSkin = 4;
                else
                    CurrentSkin -= 1;
            }

            else
            {
                if (CurrentSkin == 4)
                    CurrentSkin = 0;
                else
                    CurrentSkin += 1;
            }
            

            // The image slides out to x = 515*side, jumps to the opposite edge, gets the new
            // sprite and slides back to its resting x of -21. Input stays blocked for the 0.9
            // seconds this takes.
            CurrentSkinImage.transform.DOLocalMoveX(515 * side, 0.45f);

            SceneController.InputBlocked = true;
            yield return new WaitForSeconds(0.45f);
            CurrentSkinImage.transform.DOLocalMoveX(515 * -side, 0);
            CurrentSkinImage.sprite = Resources.Load("Skins/" + CurrentSkin, typeof(Sprite)) as Sprite;
            CurrentSkinImage.transform.DOLocalMoveX(-21, 0.45f);
            yield return new WaitForSeconds(0.45f);
            SceneController.InputBlocked = false;
        }
        else if (type == "bg")
        {
            if (side == -1)
            {
                if (CurrentBG == 0)
                    CurrentBG = 3;
                else
                    CurrentBG -= 1;
            }

            else
            {
                if (CurrentBG == 3)
                    CurrentBG = 0;
                else
                    CurrentBG += 1;
            }

            
            //The code below creates a transition between backgrounds
            GameObject TempBG = Instantiate(BG.gameObject, MainMenuCanvas.transform);
            // Sibling index 0 draws the clone behind the canvas's other children, so the menu
            // controls stay on top of it.
            TempBG.transform.SetSiblingIndex(0);
            BG.transform.DOLocalMoveX(2024 * side, 0.6f);
            TempBG.transform.DOLocalMoveX(2024 * -side, 0);
            TempBG.GetComponent<Image>().sprite = Resources.Load("BG/" + CurrentBG, typeof(Sprite)) as Sprite;
            TempBG.transform.DOLocalMoveX(0, 0.6f);
            // BG is pointed at the clone before the old object is destroyed, so later
            // ShowHidePrices tints the background that stays on screen.
            GameObject GOtoDelete = BG.gameObject;
            BG = TempBG.GetComponent<Image>();
            StartCoroutine(DestroyOverTime(GOtoDelete, 0.6f));
        }
    }

    IEnumerator DestroyOverTime(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(go);

    }    
    

    /// <summary>
    /// Waits 0.55 seconds after starting a 0.4-second flash so the screen is fully covered before
    /// the canvases switch, then fades back before the stage starts.
    /// </summary>
    IEnumerator StartGame()
    {
        StartCoroutine(SceneController.ClearScene(false));
        SceneController.InputBlocked = true;
        // The game scene takes the currently chosen background and skin sprites by the same
        // Resources paths the menu uses.
        SceneController.IngameBG.sprite = Resources.Load("BG/" + CurrentBG, typeof(Sprite)) as Sprite;
        SceneController.Player.GetComponent<SpriteRenderer>().sprite = Resources.Load("Skins/" + CurrentSkin, typeof(Sprite)) as Sprite;

        Flash.DOFade(1, 0.4f);
        yield return new WaitForSeconds(0.55f);

        InMain = false;
        MainMenuCanvas.enabled = false;
        PauseCanvas.enabled = true;


        Flash.DOFade(0, 0.35f);
        yield return new WaitForSeconds(0.35f);

        // Resets health to 300 and whitens the three HP icons before stage 1 begins.
        SceneController.PlayerHP = 300;
        SceneController.HPIcon[0].color = Color.white;
        SceneController.HPIcon[1].color = Color.white;
        SceneController.HPIcon[2].color = Color.white;

        SceneController.StartStage(1);

    }

    /// <summary>
    /// A value of 1 in the unlock arrays means owned; any other value shows the lock and price.
    /// Play is enabled only when both selections are owned.
    /// </summary>
    public static void ShowHidePrices()
    {
        if (SceneController.SkinEnabled[CurrentSkin] == 1)
        {
            SkinLock.enabled = false;
            SkinCostShadow.gameObject.SetActive(false);
        }
        else 
        {
            SkinLock.enabled = true;
            SkinCostShadow.gameObject.SetActive(true);
            SkinCostShadow.text = Price_Skin[CurrentSkin].ToString();
            SkinCostShadow.transform.GetChild(0).GetComponent<Text>().text = SkinCostShadow.text;
        }

        if (SceneController.LocationEnabled[CurrentBG] == 1)
        {
            LocLock.enabled = false;
            LocCostShadow.gameObject.SetActive(false);
            BG.color = Color.white;
        }
        else
        {
            LocLock.enabled = true;
            LocCostShadow.gameObject.SetActive(true);
            LocCostShadow.text = Price_BG[CurrentBG].ToString();
            LocCostShadow.transform.GetChild(0).GetComponent<Text>().text = LocCostShadow.text;
            // Darkens a locked background to 90/255 grey; unlocking resets it to white.
            BG.color = new Color32(90, 90, 90, 255);
        }

        // Example: skin owned but background 2 locked shows "40000" and hides PlayButton.
        if (SceneController.SkinEnabled[CurrentSkin] == 1 && SceneController.LocationEnabled[CurrentBG] == 1)
            PlayButton.SetActive(true);
        else
            PlayButton.SetActive(false);
            


    }

    /// <summary>
    /// Entries at index 0 keep the array default of 0, which makes the starting skin and background
    /// free.
    /// </summary>
    void SetPrices()
    {
        Price_Skin[1] = 10000;
        Price_Skin[2] = 25000;
        Price_Skin[3] = 50000;
        Price_Skin[4] = 100000;

        Price_BG[1] = 20000;
        Price_BG[2] = 40000;
        Price_BG[3] = 100000;
    }


}
