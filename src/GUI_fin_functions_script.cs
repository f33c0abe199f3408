using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Object = UnityEngine.Object;
using Array = UnityScript.Lang.Array;
using System.Runtime.CompilerServices;

[Serializable]
public class GUI_fin_functions_script : MonoBehaviour
{
    private bool toggleSub;
    private int rank;
    public SpriteText msg;
    public UILabel trackNum;
    public GameObject menuClassement;
    public GameObject menuChampionnat;
    public GameObject menuMail;
    public UIInput txtFld;
    public UILabel log;
    public GameObject[] tabSel;
    public UILabel[] msgTab;
    private Array tab1;
    private Array tabP;
    public int[] rewardTab;
    public AudioSource musiqueSource;

    public GUI_fin_functions_script()
    {
        rank = 5;
        tab1 = new Array();
        tabP = new Array();
    }

    public virtual void Awake()
    {
        musiqueSource.volume = 1 * global::scene_manager_script.volumeGeneral;
        global::scene_manager_script.playZik1();
        if (msg != null)
        {
            msg.Text = "Welcome - " + global::scene_manager_script.player_name;
        }
        trackNum.text = global::scene_manager_script.champTrack + "/3";
        menuChampionnat.SetActiveRecursively(false);
        menuMail.SetActiveRecursively(false);
        selectRank(global::scene_manager_script.pos);
        // setTabPerTime drains truckTab while sorting, so tab1 holds the only ordered copy.
        tab1 = setTabPerTime(global::scene_manager_script.truckTab);
        this.fillTab(tab1);
        return;
    }

    public virtual void Update()
    {
        // Applied every frame so that changes to volumeGeneral take effect right away.
        musiqueSource.volume = 1 * global::scene_manager_script.volumeGeneral;
        return;
    }

    public virtual void home( bool  @checked)
    {
        if (!@checked)
        {
            return;
        }
        // Every platform branch loads the same menu scene.
        if (scene_manager_script.plateforme == 0)
        {
            UnityEngine.Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        }
        else if (scene_manager_script.plateforme == 3)
        {
            UnityEngine.Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        }
        else
        {
            UnityEngine.Application.LoadLevel(SN_Constants.nameOfGUIMenuSceneToUse);
        }
        return;
    }

    public virtual void restart( bool  @checked)
    {
        bool r = true;
        if (!@checked)
        {
            return;
        }
        // Only when the championship table is showing have this race's points been added, so they
        // are taken back out of totalPoints and the stored totals before the race is replayed.
        if (menuChampionnat.active == r)
        {
            truckClass a = null;
            int i = 0;
            while (i < global::game_manager_script.truckArray.Length)
            {
                a = game_manager_script.truckArray[i];
                int n = a.points;
                a.totalPoints = a.totalPoints - n;
                scene_manager_script.playersPts[i] = (object)a.totalPoints;
                i++;
            }
        }
        global::scene_manager_script.restart();
        return;
    }

    public virtual void submit( bool  @checked)
    {
        toggleSub = @checked;
        if (toggleSub)
        {
            menuMail.SetActiveRecursively(true);
            // Prefills the address saved by an earlier successful validMail.
            if (PlayerPrefs.HasKey("email"))
            {
                txtFld.text = PlayerPrefs.GetString("email");
            }
        }
        else
        {
            menuMail.SetActiveRecursively(false);
        }
        return;
    }

    public virtual void next( bool  @checked)
    {
        if (!@checked)
        {
            return;
        }
        if (global::scene_manager_script.gameMode == 3)
        {
            menuChampionnat.SetActiveRecursively(true);
            menuClassement.SetActiveRecursively(false);
            menuMail.SetActiveRecursively(false);
            int a = 0;
            // tab1 is in finishing order, so rewardTab[a] is the reward for place a+1. rewardTab
            // needs at least as many entries as there are trucks.
            while (a < tab1.length)
            {
                truckClass i = null;
                object s = tab1[a];
                if (!(s is truckClass))
                {
                    s = RuntimeServices.Coerce(s, typeof(truckClass));
                }
                i = (truckClass)s;
                i.points = rewardTab[a];
                i.totalPoints = i.totalPoints + rewardTab[a];
                a++;
            }
            int n = 0;
            // Adds the totals carried over from earlier races in playersPts, then stores the new
            // sum back so the next race starts from it.
            while (n < global::game_manager_script.truckArray.Length)
            {
                truckClass t = global::game_manager_script.truckArray[n];
                int r = RuntimeServices.UnboxInt32(scene_manager_script.playersPts[n]);
                t.totalPoints = t.totalPoints + r;
                scene_manager_script.playersPts[n] = (object)t.totalPoints;
                n++;
            }
            tabP = setTabPerPoint((Array)game_manager_script.truckArray);
            this.fillTab2(tabP);
            selectRank(getRank(tabP));
        }
        else
        {
            home(true);
        }
        return;
    }

    public virtual void next2( bool  @checked)
    {
        if (!@checked)
        {
            return;
        }
        // A championship has 3 tracks. After the third, the player goes back to the menu.
        if (global::scene_manager_script.champTrack != 3)
        {
            global::scene_manager_script.champTrack++;
            global::scene_manager_script.restart();
        }
        else
        {
            home(true);
        }
        return;
    }

    public virtual void validMail()
    {
        bool a = false;
        // Only a loose check for at least 3 characters and an '@'.
        if (txtFld.text.Length >= 3 && txtFld.text.IndexOf("@") != (-1))
        {
            a = true;
        }
        if (!a)
        {
            ((Component)log).gameObject.active = true;
            log.text = "invalid email.";
            // Each message hides itself after 3 seconds.
            this.Invoke("hideLog", 3f);
        }
        else
        {
            // The address is saved before sending, so it is prefilled next time even if sending
            // fails.
            PlayerPrefs.SetString("email", txtFld.text);
            // Platform 2 sends without checking reachability first; a failure then shows up as a
            // download error.
            if (global::scene_manager_script.plateforme != 2)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    this.StartCoroutine(this.sendScore());
                }
                else
                {
                    ((Component)log).gameObject.active = true;
                    log.text = "check your device connection.";
                    this.Invoke("hideLog", 3f);
                }
            }
            else
            {
                this.StartCoroutine(this.sendScore());
            }
        }
        return;
    }

    public virtual void decoName()
    {
        // Clears both the saved name and email so that the next session asks for them again.
        PlayerPrefs.DeleteKey("Player Name");
        PlayerPrefs.DeleteKey("email");
        scene_manager_script.player_name = string.Empty;
        home(true);
        return;
    }

    public virtual IEnumerator sendScore()
    {
        ((Component)log).gameObject.active = true;
        log.text = "submitting score ...";
        // Email and player name go through EscapeURL so '@', '&' or spaces cannot break the query
        // string; track and score are numbers and are appended as they are.
        WWW download = new WWW("http://scores.example/apis/apitruck.php?action=savescore&email=" + WWW.EscapeURL(PlayerPrefs.GetString("email")) + "&scoreid=" + global::scene_manager_script.track + "&score=" + global::scene_manager_script.score + "&pseudo=" + WWW.EscapeURL(scene_manager_script.player_name));
        yield return download;
        // On failure the mail menu stays open so the player can retry.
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
        yield break;
    }

    /// <summary>
    /// The parameter is not read; the search runs over tabP. The player's name must be present in
    /// tabP, because the loop only stops on a match. Returns a 1-based place.
    /// </summary>
    public virtual int getRank( Array t)
    {
        int a = 0;
        string i = string.Empty;
        truckClass n = null;
        object r = tabP[a];
        if (!(r is truckClass))
        {
            r = RuntimeServices.Coerce(r, typeof(truckClass));
        }
        n = (truckClass)r;
        while (n.Name != scene_manager_script.player_name)
        {
            a++;
            object s = tabP[a];
            if (!(s is truckClass))
            {
                s = RuntimeServices.Coerce(s, typeof(truckClass));
            }
            n = (truckClass)s;
        }
        return a + 1;
    }

    /// <summary>
    /// Selection sort by ascending totalTime. It empties the array it is given: `a` is the same
    /// reference as `tab`, and each pick is removed from it. With a strict '&gt;', equal times keep
    /// their original order.
    /// </summary>
    public virtual Array setTabPerTime( Array tab)
    {
        Array a = new Array();
        Array i = new Array();
        int n;
        n = 0;
        float r;
        r = 0f;
        int s;
        s = 0;
        truckClass t = null;
        a = tab;
        s = a.length;
        int v = 0;
        while (v < s)
        {
            object x = a[0];
            if (!(x is truckClass))
            {
                x = RuntimeServices.Coerce(x, typeof(truckClass));
            }
            t = (truckClass)x;
            r = t.totalTime;
            n = 0;
            int w = 0;
            while (w < a.length)
            {
                object y = a[w];
                if (!(y is truckClass))
                {
                    y = RuntimeServices.Coerce(y, typeof(truckClass));
                }
                t = (truckClass)y;
                if (r > t.totalTime)
                {
                    r = t.totalTime;
                    n = w;
                }
                w++;
            }
            i.Push(a[n]);
            ((System.Collections.CollectionBase)a).RemoveAt(n);
            v++;
        }
        return i;
    }

    /// <summary>
    /// Same selection sort by descending totalPoints. A strict '&lt;' keeps the earlier truck first
    /// on a tie, and each pick is removed from the array passed in.
    /// </summary>
    public virtual Array setTabPerPoint( Array tab)
    {
        Array a = new Array();
        Array i = new Array();
        int n;
        n = 0;
        float r;
        r = 0f;
        int s;
        s = 0;
        truckClass t = null;
        a = tab;
        s = a.length;
        int v = 0;
        while (v < s)
        {
            object y = a[0];
            if (!(y is truckClass))
            {
                y = RuntimeServices.Coerce(y, typeof(truckClass));
            }
            t = (truckClass)y;
            int w = t.totalPoints;
            n = 0;
            int x = 0;
            while (x < a.length)
            {
                object z = a[x];
                if (!(z is truckClass))
                {
                    z = RuntimeServices.Coerce(z, typeof(truckClass));
                }
                t = (truckClass)z;
                if (w < t.totalPoints)
                {
                    w = t.totalPoints;
                    n = x;
                }
                x++;
            }
            i.Push(a[n]);
            ((System.Collections.CollectionBase)a).RemoveAt(n);
            v++;
        }
        return i;
    }

    /// <summary>
    /// Fills three labels per driver (name, best lap, total time), so msgTab needs three entries
    /// per truck.
    /// </summary>
    public virtual void fillTab( Array tab)
    {
        int a = 0;
        truckClass i;
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(tab);
        while (enumerator.MoveNext())
        {
            object r = enumerator.Current;
            if (!(r is truckClass))
            {
                r = RuntimeServices.Coerce(r, typeof(truckClass));
            }
            i = (truckClass)r;
            msgTab[a].text = i.Name;
            UnityRuntimeServices.Update(enumerator, i);
            a++;
            msgTab[a].text = transformInTime(i.bestLap);
            UnityRuntimeServices.Update(enumerator, i);
            a++;
            msgTab[a].text = transformInTime(i.totalTime);
            UnityRuntimeServices.Update(enumerator, i);
            a++;
        }
        return;
    }

    /// <summary>
    /// Championship layout: name, running total, then the points from this race.
    /// </summary>
    public virtual void fillTab2( Array tab)
    {
        int a = 0;
        truckClass i;
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(tab);
        while (enumerator.MoveNext())
        {
            object r = enumerator.Current;
            if (!(r is truckClass))
            {
                r = RuntimeServices.Coerce(r, typeof(truckClass));
            }
            i = (truckClass)r;
            msgTab[a].text = i.Name;
            UnityRuntimeServices.Update(enumerator, i);
            a++;
            msgTab[a].text = i.totalPoints.ToString();
            UnityRuntimeServices.Update(enumerator, i);
            a++;
            msgTab[a].text = i.points.ToString();
            UnityRuntimeServices.Update(enumerator, i);
            a++;
        }
        return;
    }

    /// <summary>
    /// Ranks are 1-based. A rank of 0 or above tabSel.Length leaves every highlight off.
    /// </summary>
    public virtual void selectRank( int i)
    {
        int a;
        a = 0;
        while (a < tabSel.Length)
        {
            if (a == i - 1)
            {
                tabSel[a].active = true;
            }
            else
            {
                tabSel[a].active = false;
            }
            a++;
        }
        return;
    }

    /// <summary>
    /// Formats seconds as minutes' seconds'' milliseconds. For example, 125.25 gives "02' 05''
    /// 250". Values of 3000 or more show "---".
    /// </summary>
    public virtual string transformInTime( float t)
    {
        int a;
        a = 0;
        int i;
        i = 0;
        int n;
        n = 0;
        string r = string.Empty;
        string s = string.Empty;
        string v = string.Empty;
        string w;
        if (t >= 3000)
        {
            w = "---";
        }
        else
        {
            a = (int)global::UnityEngine.Mathf.Floor((t - global::UnityEngine.Mathf.Floor(t)) * 1000);
            n = (int)global::UnityEngine.Mathf.Floor(global::UnityEngine.Mathf.Floor(t) / 60);
            i = (int)(global::UnityEngine.Mathf.Floor(t) - n * 60);
            r = n.ToString();
            if (r.Length == 1)
            {
                r = "0" + r;
            }
            s = i.ToString();
            if (s.Length == 1)
            {
                s = "0" + s;
            }
            v = a.ToString();
            if (v.Length == 1)
            {
                v = "00" + v;
            }
            else
            {
                if (v.Length == 2)
                {
                    v = "0" + v;
                }
            }
            w = r + "' " + s + "'' " + v;
        }
        return w;
    }

    public virtual void hideLog()
    {
        ((Component)log).gameObject.active = false;
        return;
    }
}
