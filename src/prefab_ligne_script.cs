/*
 * Fills one results row with a rank, a player name and a time given in seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class prefab_ligne_script : MonoBehaviour
{
    public SpriteText playerRank;
    public SpriteText playerName;
    public SpriteText playerTime;
    private int milliSec;
    private int second;
    private int minute;
    private string string1 = string.Empty;
    private string string2 = string.Empty;
    private string string3 = string.Empty;

    /// <summary>
    /// Formats the time like gui_script's HUD, except that minutes are not padded and no spaces are
    /// added, so 65.25 becomes "1'05''250".
    /// </summary>
    public virtual void fill(int num, string pName, float pTime)
    {
        this.playerRank.Text = num.ToString();
        this.playerName.Text = pName;
        this.milliSec = (int) Mathf.Floor((pTime - Mathf.Floor(pTime)) * 1000f);
        this.minute = (int) Mathf.Floor((Mathf.Floor(pTime) / 60f));
        this.second = (int) (Mathf.Floor(pTime) - (this.minute * 60));
        this.string1 = this.minute.ToString();
        this.string2 = this.second.ToString();
        if (this.string2.Length == 1)
        {
            this.string2 = "0" + this.string2;
        }
        // Milliseconds are padded to three digits and seconds to two. Minutes are left unpadded,
        // so 5 minutes shows as "5".
        this.string3 = this.milliSec.ToString();
        if (this.string3.Length == 1)
        {
            this.string3 = "00" + this.string3;
        }
        else if (this.string3.Length == 2)
        {
            this.string3 = "0" + this.string3;
        }
        this.playerTime.Text = this.string1 + "'" + this.string2 + "''" + this.string3;
    }
}
