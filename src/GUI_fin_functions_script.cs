/*
 * Runs the end-of-race screen. On wake it sorts the race's trucks by total time, writes name, best
 * lap and total time into the label grid, and highlights the player's finishing place. In
 * championship mode (gameMode 3), the next button turns that finishing order into reward points,
 * merges them with totals kept in scene_manager_script.playersPts, re-sorts by points and refills
 * the same grid. Restart takes those points away again before rerunning the race. Other buttons go
 * home, move to the next championship track, or collect an email and send the score in a
 * coroutine, with status shown in a log label that hides after three seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using Array = UnityScript.Lang.Array;

[Serializable]
public class GUI_fin_functions_script : MonoBehaviour
{
    /// <summary>
    /// Holds the last state passed to submit and is cleared after a successful send.
    /// </summary>
    private bool toggleSub;
    private int rank = 5;
    public SpriteText msg;
    public UILabel trackNum;
    public GameObject menuClassement;
    public GameObject menuChampionnat;
    public GameObject menuMail;
    public UIInput txtFld;
    public UILabel log;
    public GameObject[] tabSel;
    public UILabel[] msgTab;
    /// <summary>
    /// Finishing order built in Awake; next reads it to hand out rewards by place.
    /// </summary>
    private Array tab1 = new Array();
    /// <summary>
    /// Championship standings with the highest totalPoints first; getRank searches it, so next must
    /// fill it before ranking.
    /// </summary>
    private Array tabP = new Array();
    /// <summary>
    /// Indexed by finishing place, so entry 0 is the reward for first.
    /// </summary>
    public int[] rewardTab;
    public AudioSource musiqueSource;

    public virtual void Awake()
    {
        // Update sets this again every frame, so volume changes made elsewhere reach this screen.
        musiqueSource.volume = 1 * scene_manager_script.volumeGeneral;
        scene_manager_script.playZik1();
        if (msg != null)
        {
            msg.Text = "Welcome - " + scene_manager_script.player_name;
        }
        trackNum.text = scene_manager_script.champTrack + "/3";
        menuChampionnat.SetActiveRecursively(false);
        menuMail.SetActiveRecursively(false);
        // pos is 1-based; selectRank lights tabSel[pos - 1].
        selectRank(scene_manager_script.pos);
        // The sorted result is kept in tab1 because setTabPerTime removes every truck from the
        // array it receives.
        tab1 = setTabPerTime(scene_manager_script.truckTab);
        this.fillTab(tab1);
    }

    public virtual void Update()
    {
        musiqueSource.volume = 1 * scene_manager_script.volumeGeneral;
    }

    public virtual void home( bool  @checked)
    {
        // Only a true state acts, so the same callback can fire on uncheck without leaving the
        // scene.
        if (!@checked)
        {
            return;
        }
        if (scene_manager_script.plateforme == 0)
        {
            Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        }
        else if (scene_manager_script.plateforme == 3)
        {
            Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        }
        else
        {
            Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        }
    }

    public virtual void restart( bool  @checked)
    {
        if (!@checked)
        {
            return;
        }
        // The championship menu is only shown after next has credited points, so this undoes that.
        // Each truck loses this race's points and the reduced total goes back into playersPts, so
        // the rerun does not count the race twice.
        if (menuChampionnat.active)
        {
            truckClass truck = null;
            int i = 0;
            while (i < game_manager_script.truckArray.Length)
            {
                truck = game_manager_script.truckArray[i];
                truck.totalPoints = truck.totalPoints - truck.points;
                scene_manager_script.playersPts[i] = truck.totalPoints;
                i++;
            }
        }
        scene_manager_script.restart();
    }

    public virtual void submit( bool  @checked)
    {
        toggleSub = @checked;
        if (toggleSub)
        {
            menuMail.SetActiveRecursively(true);
            if (PlayerPrefs.HasKey("email"))
            {
                txtFld.text = PlayerPrefs.GetString("email");
            }
        }
        else
        {
            menuMail.SetActiveRecursively(false);
        }
    }

    public virtual void next( bool  @checked)
    {
        if (!@checked)
        {
            return;
        }
        // Mode 3 is the championship; any other mode goes straight back to the menu.
        if (scene_manager_script.gameMode == 3)
        {
            menuChampionnat.SetActiveRecursively(true);
            menuClassement.SetActiveRecursively(false);
            menuMail.SetActiveRecursively(false);
            int place = 0;
            // tab1 is in finishing order, so rewardTab[place] is the reward for place + 1. rewardTab
            // needs at least as many entries as there are trucks.
            while (place < tab1.length)
            {
                truckClass truck = (truckClass)tab1[place];
                truck.points = rewardTab[place];
                truck.totalPoints = truck.totalPoints + rewardTab[place];
                place++;
            }
            // Rewards were added through tab1, but this loop reads trucks through truckArray and
            // indexes playersPts by that array's order, so both must hold the same truck objects.
            // Example: a truck with totalPoints 10 after its reward and 12 stored from earlier
            // races ends at 22, and playersPts[n] stores 22.
            int n = 0;
            while (n < game_manager_script.truckArray.Length)
            {
                truckClass truck = game_manager_script.truckArray[n];
                int earlierPoints = (int)scene_manager_script.playersPts[n];
                truck.totalPoints = truck.totalPoints + earlierPoints;
                scene_manager_script.playersPts[n] = truck.totalPoints;
                n++;
            }
            tabP = setTabPerPoint(game_manager_script.truckArray);
            this.fillTab2(tabP);
            // getRank searches tabP, so tabP must be assigned before this call.
            selectRank(getRank(tabP));
        }
        else
        {
            home(true);
        }
    }

    public virtual void next2( bool  @checked)
    {
        if (!@checked)
        {
            return;
        }
        // At champTrack 2 this moves to 3 and restarts the race; at 3 the championship is over and
        // the player goes home.
        if (scene_manager_script.champTrack != 3)
        {
            scene_manager_script.champTrack++;
            scene_manager_script.restart();
        }
        else
        {
            home(true);
        }
    }

    public virtual void validMail()
    {
        bool valid = false;
        // A minimal check of at least three characters and an @ anywhere, so "a@b" passes.
        if (txtFld.text.Length >= 3 && txtFld.text.IndexOf("@") != -1)
        {
            valid = true;
        }
        if (!valid)
        {
            log.gameObject.active = true;
            log.text = "invalid email.";
            // Invoke finds hideLog by name, so renaming that method stops the timed hide.
            this.Invoke("hideLog", 3f);
        }
        else
        {
            PlayerPrefs.SetString("email", txtFld.text);
            // Platform 2 sends without the reachability check; on other platforms an offline
            // device gets a connection message instead.
            if (scene_manager_script.plateforme != 2)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    this.StartCoroutine(this.sendScore());
                }
                else
                {
                    log.gameObject.active = true;
                    log.text = "check your device connection.";
                    this.Invoke("hideLog", 3f);
                }
            }
            else
            {
                this.StartCoroutine(this.sendScore());
            }
        }
    }

    public virtual void decoName()
    {
        // With both keys gone, submit no longer prefills the email field, and the in-memory name
        // is blank.
        PlayerPrefs.DeleteKey("Player Name");
        PlayerPrefs.DeleteKey("email");
        scene_manager_script.player_name = string.Empty;
        home(true);
    }

    public virtual IEnumerator sendScore()
    {
        log.gameObject.active = true;
        log.text = "submitting score ...";
        // The email and player name are URL-escaped; track and score are appended as their
        // ToString text.
        WWW download = new WWW("http://scores.example/apis/apitruck.php?action=savescore&email=" + WWW.EscapeURL(PlayerPrefs.GetString("email")) + "&scoreid=" + scene_manager_script.track + "&score=" + scene_manager_script.score + "&pseudo=" + WWW.EscapeURL(scene_manager_script.player_name));
        yield return download;
        // Yielding the WWW resumes once the request completes. A non-null error counts as failure
        // and leaves the mail menu open for another try.
        if (download.error != null)
        {
            log.text = "submit fail.";
            this.Invoke("hideLog", 3f);
        }
        else
        {
            log.text = "score successfully sent.";
            this.Invoke("hideLog", 3f);
            toggleSub = false;
            menuMail.SetActiveRecursively(false);
        }
    }

    public virtual int getRank( Array t)
    {
        int index = 0;
        // Scans from first place until a truck's Name equals player_name and returns its 1-based
        // place; the player's name must appear in tabP.
        truckClass truck = (truckClass)tabP[index];
        while (truck.Name != scene_manager_script.player_name)
        {
            index++;
            truck = (truckClass)tabP[index];
        }
        return index + 1;
    }

    /// <summary>
    /// Selection sort by ascending totalTime. It empties the array it is given: each pick is removed
    /// from `tab`. With a strict '&gt;', equal times keep
    /// their original order.
    /// </summary>
    public virtual Array setTabPerTime( Array tab)
    {
        Array sorted = new Array();
        int fastest = 0;
        float bestTime = 0f;
        truckClass truck = null;
        int count = tab.length;
        int i = 0;
        // Example: times 62.5, 60.1, 61.0 first pick index 1 (60.1). Of the remaining 62.5, 61.0,
        // index 1 (61.0) comes next, then 62.5.
        while (i < count)
        {
            // Each pass starts with the first remaining truck as the current best.
            truck = (truckClass)tab[0];
            bestTime = truck.totalTime;
            fastest = 0;
            int j = 0;
            while (j < tab.length)
            {
                truck = (truckClass)tab[j];
                if (bestTime > truck.totalTime)
                {
                    bestTime = truck.totalTime;
                    fastest = j;
                }
                j++;
            }
            sorted.Push(tab[fastest]);
            tab.RemoveAt(fastest);
            i++;
        }
        return sorted;
    }

    /// <summary>
    /// Selection sort by descending totalPoints that removes each pick from tab, so the given array
    /// ends empty. The strict &lt; keeps the earlier truck first on ties. Example: points 8, 15, 8
    /// give 15, then the first 8, then the second.
    /// </summary>
    public virtual Array setTabPerPoint( Array tab)
    {
        Array sorted = new Array();
        int leader = 0;
        truckClass truck = null;
        int count = tab.length;
        int i = 0;
        while (i < count)
        {
            truck = (truckClass)tab[0];
            int mostPoints = truck.totalPoints;
            leader = 0;
            int j = 0;
            while (j < tab.length)
            {
                truck = (truckClass)tab[j];
                if (mostPoints < truck.totalPoints)
                {
                    mostPoints = truck.totalPoints;
                    leader = j;
                }
                j++;
            }
            sorted.Push(tab[leader]);
            tab.RemoveAt(leader);
            i++;
        }
        return sorted;
    }

    public virtual void fillTab( Array tab)
    {
        int label = 0;
        // Three labels per truck, row by row: name, best lap, total time; msgTab needs three
        // entries for each truck.
        foreach (truckClass truck in tab)
        {
            msgTab[label].text = truck.Name;
            label++;
            msgTab[label].text = transformInTime(truck.bestLap);
            label++;
            msgTab[label].text = transformInTime(truck.totalTime);
            label++;
        }
    }

    public virtual void fillTab2( Array tab)
    {
        int label = 0;
        // Same three-label rows as fillTab, holding name, championship total and this race's
        // points.
        foreach (truckClass truck in tab)
        {
            msgTab[label].text = truck.Name;
            label++;
            msgTab[label].text = truck.totalPoints.ToString();
            label++;
            msgTab[label].text = truck.points.ToString();
            label++;
        }
    }

    public virtual void selectRank( int place)
    {
        int index = 0;
        while (index < tabSel.Length)
        {
            // place is 1-based; a place of 0, or one above tabSel.Length, leaves every marker off.
            if (index == place - 1)
            {
                tabSel[index].active = true;
            }
            else
            {
                tabSel[index].active = false;
            }
            index++;
        }
    }

    public virtual string transformInTime( float t)
    {
        int milliSec = 0;
        int second = 0;
        int minute = 0;
        string string1 = string.Empty;
        string string2 = string.Empty;
        string string3 = string.Empty;
        string time;
        // Times of 3000 seconds or more print as "---".
        if (t >= 3000)
        {
            time = "---";
        }
        else
        {
            // Example: 75.25 gives milliSec 250, minute 1 and second 15, so the result is "01'
            // 15'' 250". Minutes and seconds are padded to two digits, milliseconds to three.
            milliSec = (int)Mathf.Floor((t - Mathf.Floor(t)) * 1000);
            minute = (int)Mathf.Floor(Mathf.Floor(t) / 60);
            second = (int)(Mathf.Floor(t) - minute * 60);
            string1 = minute.ToString();
            if (string1.Length == 1)
            {
                string1 = "0" + string1;
            }
            string2 = second.ToString();
            if (string2.Length == 1)
            {
                string2 = "0" + string2;
            }
            string3 = milliSec.ToString();
            if (string3.Length == 1)
            {
                string3 = "00" + string3;
            }
            else
            {
                if (string3.Length == 2)
                {
                    string3 = "0" + string3;
                }
            }
            time = string1 + "' " + string2 + "'' " + string3;
        }
        return time;
    }

    public virtual void hideLog()
    {
        log.gameObject.active = false;
    }
}
