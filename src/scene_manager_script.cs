/*
 * Keeps game-wide state in static fields so that static methods and message handlers in any scene
 * can reach it once Awake has cached this component's inspector references; the object is kept
 * alive across scene loads. Awake reads the system language, fills the localized text lists from
 * an XML asset, restores saved volume and sensitivity values, loads the menu scene and starts the
 * first music clip. Scene loading goes through a queue of names: loadQueue checks streaming,
 * Update polls progress while loadingFrame is set, and finishLoad adds every queued scene
 * additively. Option setters write to both the statics and PlayerPrefs, and Update applies volume
 * changes to the music source.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class scene_manager_script : MonoBehaviour
{
    /// <summary>
    /// Copied into a static in Awake, where it starts disabled; loadingOn and loadingOff toggle
    /// both loading cameras together.
    /// </summary>
    public UnityEngine.Camera loading_guiCam;
    [NonSerialized]
    private static UnityEngine.Camera loading_guiCam_static;
    public UnityEngine.Camera loading_guiCam2;
    [NonSerialized]
    private static UnityEngine.Camera loading_guiCam2_static;
    /// <summary>
    /// Set in Awake to 2 for the web player and 3 otherwise.
    /// </summary>
    [NonSerialized]
    public static int plateforme;
    [NonSerialized]
    public static string player_name;
    /// <summary>
    /// Holds the system language name; textID uses the French list only when this equals "French".
    /// </summary>
    [NonSerialized]
    public static string langue;
    public UnityEngine.TextAsset texte;

    /// <summary>
    /// Localized strings in document order: index n is the n-th fr tag (or en tag for the English
    /// list) in the text asset, which textID looks up by id.
    /// </summary>
    [NonSerialized]
    public static UnityScript.Lang.Array DataArrayFr = new UnityScript.Lang.Array();

    [NonSerialized]
    public static UnityScript.Lang.Array DataArrayEn = new UnityScript.Lang.Array();

    /// <summary>
    /// Ranking lists 1 to 3 are refilled by XMLRanking; names and scores sit in separate lists, so
    /// entry i of one pairs with entry i of the other only when every entry has both tags.
    /// </summary>
    [NonSerialized]
    public static UnityScript.Lang.Array rankName1 = new UnityScript.Lang.Array();

    [NonSerialized]
    public static UnityScript.Lang.Array rankScore1 = new UnityScript.Lang.Array();

    [NonSerialized]
    public static UnityScript.Lang.Array rankName2 = new UnityScript.Lang.Array();

    [NonSerialized]
    public static UnityScript.Lang.Array rankScore2 = new UnityScript.Lang.Array();

    [NonSerialized]
    public static UnityScript.Lang.Array rankName3 = new UnityScript.Lang.Array();

    [NonSerialized]
    public static UnityScript.Lang.Array rankScore3 = new UnityScript.Lang.Array();

    [NonSerialized]
    public static int pos = 6;
    [NonSerialized]
    public static int truck;

    [NonSerialized]
    public static UnityScript.Lang.Array truckTab = new UnityScript.Lang.Array();

    /// <summary>
    /// Six zero entries; SN_setInitValues replaces the array with a fresh one of six zeros.
    /// </summary>
    [NonSerialized]
    public static UnityScript.Lang.Array playersPts = new UnityScript.Lang.Array(new object[]
    {
        0,
        0,
        0,
        0,
        0,
        0
    });
    [NonSerialized]
    public static int gameMode;
    [NonSerialized]
    public static int track;
    [NonSerialized]
    public static int diff;
    [NonSerialized]
    public static int champTrack;
    [NonSerialized]
    public static float score = 10000000;
    /// <summary>
    /// Counts the queued scenes that could not yet be loaded from the stream when loadQueue ran.
    /// </summary>
    [NonSerialized]
    public static float itemToLoad;
    /// <summary>
    /// Holds scene names as strings; callers push names and then call loadQueue, and finishLoad
    /// empties the queue.
    /// </summary>
    [NonSerialized]
    public static UnityScript.Lang.Array queue = new UnityScript.Lang.Array();
    /// <summary>
    /// While true, Update polls streaming progress every frame.
    /// </summary>
    [NonSerialized]
    public static bool loadingFrame;
    /// <summary>
    /// Holds a sum of streaming progress fractions, each from 0 to 1, not a byte count.
    /// </summary>
    [NonSerialized]
    public static float bytesLoaded;
    [NonSerialized]
    public static string tempName;
    public UnityEngine.AudioSource musiqueSource;
    [NonSerialized]
    public static UnityEngine.AudioSource musiqueSource_S;
    /// <summary>
    /// Last volumes applied to the music source; Update compares them with the statics to detect a
    /// change.
    /// </summary>
    private float musiqueVolumeTemp;
    private float generalVolumeTemp;
    public UnityEngine.AudioClip zik1;
    public UnityEngine.AudioClip zik2;
    [NonSerialized]
    public static UnityEngine.AudioClip zik1_S;
    [NonSerialized]
    public static UnityEngine.AudioClip zik2_S;
    public UIPanelManager panM;
    [NonSerialized]
    public static UIPanelManager panM_S;
    [NonSerialized]
    public static float volumeGeneral = 0.5f;
    [NonSerialized]
    public static float volumeMusique = 0.5f;
    [NonSerialized]
    public static float volumeFx = 0.5f;
    [NonSerialized]
    public static float sensitivity = 0.5f;

    public UnityEngine.GUITexture loading_S;
    public UnityEngine.Texture2D textureMini;
    [NonSerialized]
    public static UnityEngine.GUITexture loading_Static;

    /// <summary>
    /// Must run before any static method that uses the cached camera, music or panel references,
    /// since those statics are set only here.
    /// </summary>
    public virtual void Awake()
    {
        // Inspector references are copied into statics so that static methods can reach them.
        scene_manager_script.loading_guiCam_static = this.loading_guiCam;
        scene_manager_script.loading_guiCam_static.enabled = false;
        scene_manager_script.loading_guiCam2_static = this.loading_guiCam2;
        scene_manager_script.loading_guiCam2_static.enabled = false;
        // Keeps this component's object across LoadLevel calls, so the cached statics keep
        // pointing at live objects.
        UnityEngine.Object.DontDestroyOnLoad(this);
        scene_manager_script.langue = UnityEngine.Application.systemLanguage.ToString();
        if (UnityEngine.Application.isWebPlayer)
        {
            scene_manager_script.plateforme = 2;
        }
        else
        {
            scene_manager_script.plateforme = 3;
        }
        XMLData();
        // Each key is written by the matching SN_set method, so saved values replace the 0.5
        // defaults on the next start.
        if (UnityEngine.PlayerPrefs.HasKey("general"))
        {
            scene_manager_script.volumeGeneral = UnityEngine.PlayerPrefs.GetFloat("general");
        }
        if (UnityEngine.PlayerPrefs.HasKey("musique"))
        {
            scene_manager_script.volumeMusique = UnityEngine.PlayerPrefs.GetFloat("musique");
        }
        if (UnityEngine.PlayerPrefs.HasKey("fx"))
        {
            scene_manager_script.volumeFx = UnityEngine.PlayerPrefs.GetFloat("fx");
        }
        if (UnityEngine.PlayerPrefs.HasKey("sensitivity"))
        {
            scene_manager_script.sensitivity = UnityEngine.PlayerPrefs.GetFloat("sensitivity");
        }

        // Each branch loads the same menu scene.
        if (scene_manager_script.plateforme == 0)
        {
            UnityEngine.Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
            UnityEngine.Debug.Log("Level loaded : " + SN_Constants.nameOfGUIMenuSceneToUse);

        }
        else
        {
            if (scene_manager_script.plateforme == 3)
            {
                UnityEngine.Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
                UnityEngine.Debug.Log("Level loaded : " + SN_Constants.nameOfGUIMenuSceneToUse);
            }
            else
            {
                UnityEngine.Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
                UnityEngine.Debug.Log("Level loaded : " + SN_Constants.nameOfGUIMenuSceneToUse);
            }
        }

        this.generalVolumeTemp = scene_manager_script.volumeGeneral;
        this.musiqueVolumeTemp = scene_manager_script.volumeMusique;
        // The effective music volume is the product of both sliders: for example, 0.5 general and
        // 0.8 music give 0.4.
        this.musiqueSource.volume = 1 * scene_manager_script.volumeGeneral * scene_manager_script.volumeMusique;
        this.musiqueSource.clip = this.zik1;
        this.musiqueSource.Play();
        scene_manager_script.musiqueSource_S = this.musiqueSource;
        scene_manager_script.zik1_S = this.zik1;
        scene_manager_script.zik2_S = this.zik2;
        scene_manager_script.panM_S = this.panM;
    }

    public virtual void Update()
    {
        // Streaming progress is summed across the whole queue every frame, and the queued scenes
        // are added only once every one of them has fully streamed.
        if (scene_manager_script.loadingFrame)
        {
            // Reset every frame because the loop below sums from scratch.
            scene_manager_script.bytesLoaded = 0;
            for (int i = 0; i <= scene_manager_script.queue.length - 1; i++)
            {
                scene_manager_script.tempName = (string)scene_manager_script.queue[i];
                scene_manager_script.bytesLoaded += UnityEngine.Application.GetStreamProgressForLevel(scene_manager_script.tempName);
            }
            // The sum covers every queued scene, loadable ones included, so it is compared with
            // the queue's length, not with itemToLoad.
            if (scene_manager_script.bytesLoaded == scene_manager_script.queue.length)
            {
                scene_manager_script.loadingFrame = false;
                finishLoad();
            }
        }
        // The volume setters change only the statics; this check applies a change once and then
        // caches the new values.
        if (this.musiqueVolumeTemp != scene_manager_script.volumeMusique || this.generalVolumeTemp != scene_manager_script.volumeGeneral)
        {
            this.generalVolumeTemp = scene_manager_script.volumeGeneral;
            this.musiqueVolumeTemp = scene_manager_script.volumeMusique;
            this.musiqueSource.volume = 1 * scene_manager_script.volumeGeneral * scene_manager_script.volumeMusique;
        }
    }

    public virtual void XMLData()
    {
        // Read("texte") walks the children of the current texte element until that element closes.
        var xmlReader = new TinyXmlReader(this.texte.text);
        while (xmlReader.Read())
        {
            if ((xmlReader.tagName == "texte" && xmlReader.isOpeningTag))
            {
                while (xmlReader.Read("texte"))
                {
                    if ((xmlReader.tagName == "fr" && xmlReader.isOpeningTag))
                    {
                        // Fr and en tags are pushed independently, so a texte block missing one of
                        // them shifts the indexes for that language.
                        scene_manager_script.DataArrayFr.Push(xmlReader.content);
                    }
                    if ((xmlReader.tagName == "en" && xmlReader.isOpeningTag))
                    {
                        scene_manager_script.DataArrayEn.Push(xmlReader.content);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses args.unparsedData and writes the results back into the same args object as string
    /// arrays.
    /// </summary>
    public virtual void SN_XMLRanking(SN_RankingListMenuMessageArgs args)
    {
        XMLRanking(args.unparsedData);
        // ToBuiltin turns each list into a string[]; the casts rely on every pushed item being a
        // string.
        args.rankName1 = (string[])scene_manager_script.rankName1.ToBuiltin(typeof(string));
        args.rankScore1 = (string[])scene_manager_script.rankScore1.ToBuiltin(typeof(string));
        args.rankName2 = (string[])scene_manager_script.rankName2.ToBuiltin(typeof(string));
        args.rankScore2 = (string[])scene_manager_script.rankScore2.ToBuiltin(typeof(string));
        args.rankName3 = (string[])scene_manager_script.rankName3.ToBuiltin(typeof(string));
        args.rankScore3 = (string[])scene_manager_script.rankScore3.ToBuiltin(typeof(string));
    }

    public static void XMLRanking(string t)
    {
        // Clearing first keeps repeated calls from appending to the previous ranking.
        scene_manager_script.rankName1.Clear();
        scene_manager_script.rankScore1.Clear();
        scene_manager_script.rankName2.Clear();
        scene_manager_script.rankScore2.Clear();
        scene_manager_script.rankName3.Clear();
        scene_manager_script.rankScore3.Clear();
        var xmlReader = new TinyXmlReader(t);
        while (xmlReader.Read())
        {
            // Each rankN block fills only its own pair of lists; name or score tags outside any
            // rankN block are skipped by the outer loop.
            if ((xmlReader.tagName == "rank1" && xmlReader.isOpeningTag))
            {
                while (xmlReader.Read("rank1"))
                {
                    if ((xmlReader.tagName == "name" && xmlReader.isOpeningTag))
                    {
                        scene_manager_script.rankName1.Push(xmlReader.content);
                    }
                    if ((xmlReader.tagName == "score" && xmlReader.isOpeningTag))
                    {
                        scene_manager_script.rankScore1.Push(xmlReader.content);
                    }
                }
            }
            if ((xmlReader.tagName == "rank2" && xmlReader.isOpeningTag))
            {
                while (xmlReader.Read("rank2"))
                {
                    if ((xmlReader.tagName == "name" && xmlReader.isOpeningTag))
                    {
                        scene_manager_script.rankName2.Push(xmlReader.content);
                    }
                    if ((xmlReader.tagName == "score" && xmlReader.isOpeningTag))
                    {
                        scene_manager_script.rankScore2.Push(xmlReader.content);
                    }
                }
            }
            if ((xmlReader.tagName == "rank3" && xmlReader.isOpeningTag))
            {
                while (xmlReader.Read("rank3"))
                {
                    if ((xmlReader.tagName == "name" && xmlReader.isOpeningTag))
                    {
                        scene_manager_script.rankName3.Push(xmlReader.content);
                    }
                    if ((xmlReader.tagName == "score" && xmlReader.isOpeningTag))
                    {
                        scene_manager_script.rankScore3.Push(xmlReader.content);
                    }
                }
            }
        }
    }

    public static void gotoPage(string destination)
    {
        UnityEngine.Application.LoadLevel(destination);
    }

    /// <summary>
    /// Must be called after the queue is filled. For example, with two queued names and one already
    /// streamed, itemToLoad is 1 and loading waits for Update; with both streamed, itemToLoad is 0
    /// and the scenes load at once.
    /// </summary>
    public static void loadQueue()
    {
        int i = 0;
        scene_manager_script.itemToLoad = 0;
        while (i <= scene_manager_script.queue.length - 1)
        {
            scene_manager_script.tempName = (string)scene_manager_script.queue[i];
            if (!(UnityEngine.Application.CanStreamedLevelBeLoaded(scene_manager_script.tempName)))
            {
                scene_manager_script.itemToLoad += 1;
            }
            i++;
        }
        // Any scene still streaming defers loading to Update; otherwise the queue loads right
        // away.
        if (!(scene_manager_script.itemToLoad <= 0))
        {
            scene_manager_script.loadingFrame = true;
            scene_manager_script.bytesLoaded = 0;
        }
        else
        {
            finishLoad();
        }
    }

    /// <summary>
    /// Adds the scenes in queue order without unloading the current one, then empties the queue so
    /// a later loadQueue starts fresh.
    /// </summary>
    public static void finishLoad()
    {
        for (int i = 0; i <= scene_manager_script.queue.length - 1; i++)
        {
            scene_manager_script.tempName = (string)scene_manager_script.queue[i];
            UnityEngine.Application.LoadLevelAdditive(scene_manager_script.tempName);
        }
        scene_manager_script.queue.Clear();
    }

    /// <summary>
    /// Any language value other than "French" falls through to the English list; id indexes the
    /// lists filled by XMLData.
    /// </summary>
    public static string textID(int id)
    {
        string texte = null;
        string text = scene_manager_script.langue;
        if (text == "French")
        {
            texte = (string)scene_manager_script.DataArrayFr[id];
        }
        else
        {
            if (text == "en")
            {
                texte = (string)scene_manager_script.DataArrayEn[id];
            }
            else
            {
                texte = (string)scene_manager_script.DataArrayEn[id];
            }
        }
        return texte;
    }

    /// <summary>
    /// Truncates toward zero: with a width of 1024 pixels, 50 gives 512 and 33 gives 337 (from
    /// 337.92).
    /// </summary>
    public static int scaleX(int percent)
    {
        return (int)(UnityEngine.Screen.width * 0.01f * percent);
    }

    public static int scaleY(int percent)
    {
        return (int)(UnityEngine.Screen.height * 0.01f * percent);
    }
    /// <summary>
    /// Enables the loading cameras before the game_manager scene is loaded.
    /// </summary>
    public static void restart()
    {
        scene_manager_script.loadingOn();
        UnityEngine.Application.LoadLevel("game_manager");
    }

    public static void loadingOn()
    {
        scene_manager_script.loading_guiCam_static.enabled = true;
        scene_manager_script.loading_guiCam2_static.enabled = true;
    }

    /// <summary>
    /// Resets the chosen truck, mode, track, difficulty and championship track to 0, and the six
    /// point entries to zero; player_name and score are left as they are.
    /// </summary>
    public virtual void SN_setInitValues()
    {
        scene_manager_script.truck = 0;
        scene_manager_script.gameMode = 0;
        scene_manager_script.track = 0;
        scene_manager_script.diff = 0;
        scene_manager_script.champTrack = 0;
        scene_manager_script.playersPts = new UnityScript.Lang.Array(new object[]
        {
            0,
            0,
            0,
            0,
            0,
            0
        });
    }

    /// <summary>
    /// Fills the args in place with the current option values, in the order general, music,
    /// effects, sensitivity.
    /// </summary>
    public virtual void SN_getOptionsSliderValues(SN_OptionsMenuSliderInitValuesMessageArgs args)
    {
        args.slider1InitValue = scene_manager_script.volumeGeneral;
        args.slider2InitValue = scene_manager_script.volumeMusique;
        args.slider3InitValue = scene_manager_script.volumeFx;
        args.slider4InitValue = scene_manager_script.sensitivity;
    }

    /// <summary>
    /// Writes both the static and PlayerPrefs; Update applies the new volume to the music source on
    /// the next frame.
    /// </summary>
    public virtual void SN_setVolumeGeneral(float newVal)
    {
        scene_manager_script.volumeGeneral = newVal;
        UnityEngine.PlayerPrefs.SetFloat("general", newVal);
    }

    public virtual void SN_setVolumeMusique(float newVal)
    {
        scene_manager_script.volumeMusique = newVal;
        UnityEngine.PlayerPrefs.SetFloat("musique", newVal);
    }

    public virtual void SN_setVolumeFx(float newVal)
    {
        scene_manager_script.volumeFx = newVal;
        UnityEngine.PlayerPrefs.SetFloat("fx", newVal);
    }

    public virtual void SN_setSensitivity(float newVal)
    {
        scene_manager_script.sensitivity = newVal;
        UnityEngine.PlayerPrefs.SetFloat("sensitivity", newVal);
    }

    public virtual void SN_setGameMode(int paramNum)
    {
        scene_manager_script.gameMode = paramNum;
    }

    public virtual void SN_setChosenTrack(int trackNum)
    {
        scene_manager_script.track = trackNum;
    }

    public virtual void SN_setChosenTruck(int truckNum)
    {
        scene_manager_script.truck = truckNum;
    }

    public virtual void SN_setChosenDifficulty(int difficultyNum)
    {
        scene_manager_script.diff = difficultyNum;
    }

    public virtual void SN_setPlayerName(string name)
    {
        scene_manager_script.player_name = name;
    }

    public virtual void SN_setSceneManagerInitSettingsForTesting()
    {
    }

    /// <summary>
    /// Has the same effect as the static loadingOn, but as an instance method.
    /// </summary>
    public virtual void SN_loadingOn()
    {
        scene_manager_script.loading_guiCam_static.enabled = true;
        scene_manager_script.loading_guiCam2_static.enabled = true;
    }

    public static void loadingOff()
    {
        scene_manager_script.loading_guiCam_static.enabled = false;
        scene_manager_script.loading_guiCam2_static.enabled = false;
    }

    /// <summary>
    /// Returns if Awake has not yet cached the music source.
    /// </summary>
    public static void playZik1()
    {
        if (scene_manager_script.musiqueSource_S == null)
        {
            return;
        }
        // The clip is swapped only when a different one is set, so repeated calls don't restart
        // the track.
        if (scene_manager_script.musiqueSource_S.clip != scene_manager_script.zik1_S)
        {
            scene_manager_script.musiqueSource_S.Stop();
            scene_manager_script.musiqueSource_S.clip = scene_manager_script.zik1_S;
            scene_manager_script.musiqueSource_S.Play();
        }
    }

    /// <summary>
    /// Restarts playback from the beginning only when a clip other than the second one is set.
    /// </summary>
    public static void playZik2()
    {
        if (scene_manager_script.musiqueSource_S.clip != scene_manager_script.zik2_S)
        {
            scene_manager_script.musiqueSource_S.Stop();
            scene_manager_script.musiqueSource_S.clip = scene_manager_script.zik2_S;
            scene_manager_script.musiqueSource_S.Play();
        }
    }

    /// <summary>
    /// Stops the shared source without changing its clip, so a later playZik call for that same
    /// clip won't start it again.
    /// </summary>
    public static void stopZik()
    {
        scene_manager_script.musiqueSource_S.Stop();
    }
}
