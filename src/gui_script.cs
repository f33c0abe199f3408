/*
 * Drives the in-race HUD and the pause and results screens. Start finds the game_manager object
 * and fills the labels from game_manager_script's static race state. Update then refreshes speed,
 * total and lap times, lap and position every fifth frame. Button handlers toggle the shared pause
 * and camera-view flags and the pause menu, or load the menu scene. startEnd runs the star
 * coroutine to show the final rank and medal.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class gui_script : MonoBehaviour
{
    public GameObject SN_ingame_gui;
    public GameObject gam;
    [NonSerialized]
    public static bool camExt = true;
    public GameObject pack;
    public GameObject TotalT;
    public GameObject LapT;
    public GameObject LapN;
    public GameObject Pos;
    public GameObject PosMax;
    public GameObject LapMax;
    public GameObject cache;
    private SpriteText textfield;
    private SpriteText textfieldTotalT;
    private SpriteText textfieldLapT;
    public UILabel SN_textfield;
    public UILabel SN_textfieldTotalT;
    public UILabel SN_textfieldLapT;
    private SpriteText LapNum;
    private SpriteText posText;
    private SpriteText posMax;
    private SpriteText lapMax;
    public UILabel SN_LapNum;
    public UILabel SN_posText;
    public UILabel SN_posMax;
    public UILabel SN_lapMax;
    private string textTotalTime;
    private string textLapTime;
    private GameObject scpt;
    private game_manager_script gameManager;
    /// <summary>
    /// Speed animation taken from pack's PackedSprite. Update sets its clip position from the speed
    /// rather than playing it.
    /// </summary>
    private UVAnimation packed;
    /// <summary>
    /// Scratch values that Update reuses for both the total time and the lap time.
    /// </summary>
    private int milliSec;
    private int second;
    private int minute;
    private string string1 = string.Empty;
    private string string2 = string.Empty;
    private string string3 = string.Empty;
    /// <summary>
    /// The lap and position last written to the labels, so Update rewrites those labels only when
    /// the values change.
    /// </summary>
    private int lastPos;
    private int lastLap;
    /// <summary>
    /// Frame counter. Update does its work only when the counter reaches 5 and then resets it, so
    /// the HUD refreshes every fifth frame.
    /// </summary>
    private int delais;
    public GameObject menu;
    public GameObject pauseMenu;
    [NonSerialized]
    public static GameObject pauseMenu_S;
    public UIPanelManager panMan;
    public GameObject LBL;
    public UILabel Name;
    public UILabel rank;
    /// <summary>
    /// Set once star has filled the results panel, so later calls skip that setup. Start clears it.
    /// </summary>
    private bool getRanks;
    private int finalRank;
    public GameObject SN_RatingListBg;
    public GameObject med1;
    public GameObject med2;
    public GameObject med3;
    public GameObject loadingScreen;

    /// <summary>
    /// Hides the results background, the medals and LBL before the first frame. Start hides them
    /// again.
    /// </summary>
    public virtual void Awake()
    {
        SN_RatingListBg.active = false;
        med1.active = false;
        med2.active = false;
        med3.active = false;
        LBL.SetActiveRecursively(false);
     }

    public virtual void Start()
    {
        SN_RatingListBg.active = false;
        med1.active = false;
        med2.active = false;
        med3.active = false;
        LBL.SetActiveRecursively(false);
        // pixelInset is a Rect struct, so each field is changed on a copy and written back. The
        // result is a full-screen rectangle centred on the texture's position: at 1024x768 the
        // inset becomes x -512, y -384, width 1024, height 768.
        Rect inset = loadingScreen.guiTexture.pixelInset;
        inset.x = -(Screen.width / 2);
        loadingScreen.guiTexture.pixelInset = inset;
        inset = loadingScreen.guiTexture.pixelInset;
        inset.y = -(Screen.height / 2);
        loadingScreen.guiTexture.pixelInset = inset;
        inset = loadingScreen.guiTexture.pixelInset;
        inset.width = Screen.width;
        loadingScreen.guiTexture.pixelInset = inset;
        inset = loadingScreen.guiTexture.pixelInset;
        inset.height = Screen.height;
        loadingScreen.guiTexture.pixelInset = inset;
        this.scpt = GameObject.Find("game_manager");
        gameManager = this.scpt.GetComponent<game_manager_script>();
        this.packed = this.pack.GetComponent<PackedSprite>().GetAnim("AnimationSpeed");
        this.SN_textfield.text = gameManager.vitesse.ToString();
        this.SN_posMax.text = "/" + game_manager_script.playerMax.ToString();
        this.SN_posText.text = "P>" + game_manager_script.pos.ToString();
        // The lap total is shown only when gameMode is above 1; other modes show "/X".
        if (scene_manager_script.gameMode > 1)
        {
            this.SN_lapMax.text = "/" + game_manager_script.lapMax.ToString();
        }
        else
        {
            this.SN_lapMax.text = "/X";
        }
        this.SN_LapNum.text = "L>" + game_manager_script.lapNum.ToString();
        // Matches the pause menu to the pause state already set when this object starts.
        if (game_manager_script.pause_bool)
        {
            pauseMenu.SetActiveRecursively(true);
        }
        else
        {
            pauseMenu.SetActiveRecursively(false);
        }
        gui_script.camExt = true;
        gui_script.pauseMenu_S = this.pauseMenu;
        getRanks = false;
    }

    public virtual void Update()
    {
        this.delais++;
        if (this.delais == 5)
        {
            // Maps speed onto the clip position: a speed of 0 gives -0.15 and 155 gives 0.85.
            this.packed.SetClipPosition((gameManager.vitesse / 155f) - 0.15f);
            this.SN_textfield.text = gameManager.vitesse.ToString();
            // Splits the seconds value into parts. For 65.25, milliSec is 250, minute is 1 and
            // second is 5, which is shown as "01' 05'' 250".
            this.milliSec = (int) Mathf.Floor((game_manager_script.timer - Mathf.Floor(game_manager_script.timer)) * 1000f);
            this.minute = (int) Mathf.Floor((Mathf.Floor(game_manager_script.timer) / 60f));
            this.second = (int) (Mathf.Floor(game_manager_script.timer) - (this.minute * 60));
            this.string1 = this.minute.ToString();
            if (this.string1.Length == 1)
            {
                this.string1 = "0" + this.string1;
            }
            this.string2 = this.second.ToString();
            if (this.string2.Length == 1)
            {
                this.string2 = "0" + this.string2;
            }
            this.string3 = this.milliSec.ToString();
            // Pads milliseconds to three digits, so 7 becomes "007" and 45 becomes "045".
            if (this.string3.Length == 1)
            {
                this.string3 = "00" + this.string3;
            }
            else if (this.string3.Length == 2)
            {
                this.string3 = "0" + this.string3;
            }
            this.SN_textfieldTotalT.text = this.string1 + "' " + this.string2 + "'' " + this.string3;
            // Applies the same formatting to the current lap timer.
            this.milliSec = (int) Mathf.Floor((game_manager_script.lapTimer - Mathf.Floor(game_manager_script.lapTimer)) * 1000f);
            this.minute = (int) Mathf.Floor((Mathf.Floor(game_manager_script.lapTimer) / 60f));
            this.second = (int) (Mathf.Floor(game_manager_script.lapTimer) - (this.minute * 60));
            this.string1 = this.minute.ToString();
            if (this.string1.Length == 1)
            {
                this.string1 = "0" + this.string1;
            }
            this.string2 = this.second.ToString();
            if (this.string2.Length == 1)
            {
                this.string2 = "0" + this.string2;
            }
            this.string3 = this.milliSec.ToString();
            if (this.string3.Length == 1)
            {
                this.string3 = "00" + this.string3;
            }
            else if (this.string3.Length == 2)
            {
                this.string3 = "0" + this.string3;
            }
            this.SN_textfieldLapT.text = this.string1 + "' " + this.string2 + "'' " + this.string3;
            if (this.lastLap != game_manager_script.lapNum)
            {
                this.SN_LapNum.text = "L>" + game_manager_script.lapNum.ToString();
                this.lastLap = game_manager_script.lapNum;
            }
            if (this.lastPos != game_manager_script.pos)
            {
                this.SN_posText.text = "P>" + game_manager_script.pos.ToString();
                this.lastPos = game_manager_script.pos;
            }
            this.delais = 0;
        }
    }

    public virtual void accelerate()
    {
        InputManagerIphone.acc = true;
    }

    public virtual void brake()
    {
        InputManagerIphone.braking = true;
    }

    public virtual void hideCache()
    {
        if (this.cache != null)
        {
            this.cache.active = false;
        }
    }

    /// <summary>
    /// Static form of pauseBt for callers that have no instance. It toggles pause and shows or
    /// hides the menu, and it needs pauseMenu_S to have been set by Start.
    /// </summary>
    public static void pauseBt_S()
    {
        game_manager_script.pause_bool = !game_manager_script.pause_bool;
        if (game_manager_script.pause_bool)
        {
            gui_script.pauseMenu_S.SetActiveRecursively(true);
        }
        else
        {
            gui_script.pauseMenu_S.SetActiveRecursively(false);
        }
    }

    public virtual void pauseBt()
    {
        game_manager_script.pause_bool = !game_manager_script.pause_bool;
        if (game_manager_script.pause_bool)
        {
            gui_script.pauseMenu_S.SetActiveRecursively(true);
        }
        else
        {
            gui_script.pauseMenu_S.SetActiveRecursively(false);
        }
    }

    public virtual void vueBt()
    {
        gui_script.camExt = !gui_script.camExt;
    }

    public virtual void resume()
    {
        // Always clears pause, whereas pauseBt toggles it.
        game_manager_script.pause_bool = false;
        this.pauseMenu.SetActiveRecursively(false);
    }

    public virtual void restart()
    {
        // Hides the in-race HUD first, then asks scene_manager_script to restart, and leaves
        // pause_bool false afterwards.
        if (SN_ingame_gui != null) SN_ingame_gui.SetActiveRecursively(false);
        scene_manager_script.restart();
        if (game_manager_script.pause_bool)
        {
            game_manager_script.pause_bool = false;
        }
    }

    public virtual void exit()
    {
        if (SN_ingame_gui != null) SN_ingame_gui.SetActiveRecursively(false);
        // Restores the normal time scale and shows the loading screen before the menu scene loads.
        Time.timeScale = 1f;
        scene_manager_script.playZik1();
        loadingScreen.active = true;
        if (scene_manager_script.plateforme == 0) Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        else if (scene_manager_script.plateforme == 3) Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        else Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
    }

    /// <summary>
    /// Results coroutine. The first call waits 0.1 s, hides the HUD, reads the final rank from
    /// scene_manager_script.pos and fills in the name, rank and medal. Later calls skip that block.
    /// Every call then waits 0.3 s and shows LBL.
    /// </summary>
    public virtual IEnumerator star()
    {
        if (!getRanks)
        {
            yield return new WaitForSeconds(0.1f);
            if (SN_ingame_gui != null)
            {
                if (SN_ingame_gui.active) SN_ingame_gui.SetActiveRecursively(false);
            }
            finalRank = scene_manager_script.pos;
                Debug.Log("finalRank:" + finalRank);
            LBL.SetActiveRecursively(false);
            getRanks = true;

            Name.text = scene_manager_script.player_name;
            rank.text = finalRank.ToString();
            med1.active = false;
            med2.active = false;
            med3.active = false;
            // Ranks 1 to 3 show the background with the matching medal. Any other rank, including
            // 0, shows the background alone.
            switch (finalRank)
            {
                case 1:
                    {
                        SN_RatingListBg.active = true;
                        med1.active = true;
                        break;
                    }
                case 2:
                    {
                        SN_RatingListBg.active = true;
                        med2.active = true;
                        break;
                    }
                case 3:
                    {
                        SN_RatingListBg.active = true;
                        med3.active = true;
                        break;
                    }
                default:
                    {
                        SN_RatingListBg.active = true;
                        med1.active = false;
                        med2.active = false;
                        med3.active = false;
                        break;
                    }
            }
        }
        yield return new WaitForSeconds(0.3f);
        LBL.SetActiveRecursively(true);
    }

    /// <summary>
    /// Clears pause and hides the pause menu and the optional menu before the results coroutine
    /// starts.
    /// </summary>
    public virtual void startEnd()
    {
        game_manager_script.pause_bool = false;
        this.pauseMenu.SetActiveRecursively(false);
        if (this.menu != null)
        {
            this.menu.SetActiveRecursively(false);
        }
        this.StartCoroutine(this.star());
    }

    /// <summary>
    /// Works like exit, but calls stopZik instead of playZik1 and leaves Time.timeScale and the HUD
    /// unchanged.
    /// </summary>
    public virtual void loader()
    {
        scene_manager_script.stopZik();
        loadingScreen.active = true;
        if (scene_manager_script.plateforme == 0) Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        else if (scene_manager_script.plateforme == 3) Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        else Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
    }
}
