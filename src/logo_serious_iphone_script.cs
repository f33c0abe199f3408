/*
 * Shows a logo for two seconds and then leaves for scene_preload. OnGUI draws the logo and sets
 * logoDrawn once the time is up. Update then hands the scene change to Blackbox when the device
 * has network access, or loads the scene directly when it has none.
 */
using System;
using UnityEngine;

[Serializable]
public class logo_serious_iphone_script : MonoBehaviour
{
    private bool logoDrawn;
    public Texture logoTexture;
    private float adShowingOffsetTime;
    private float targetX;
    private float targetY;

    public virtual void Start()
    {
        this.adShowingOffsetTime = Time.time;
    }

    public virtual void Update()
    {
        if (this.logoDrawn)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Blackbox.sceneToLoadAfterAdIntermission = "scene_preload";
                Blackbox.displayAdNow = true;
            }
            else
            {
                Application.LoadLevel("scene_preload");
            }
        }
    }

    public virtual void OnGUI()
    {
        float scale;
        if (Time.time <= (this.adShowingOffsetTime + 2f))
        {
            if ((this.logoTexture != null) && (this.logoTexture.width > 2))
            {
                // Scales the logo to the full screen width and centres it vertically when it fits.
                // A 480x200 texture on a 960x640 screen gets scale 2, height 400 and targetY 120.
                scale = Screen.width * 1f / this.logoTexture.width;
                Debug.Log(Screen.width + "+" + this.logoTexture.width + "+" + scale);
                if ((this.logoTexture.height * scale) < Screen.height)
                {
                    this.targetY = (Screen.height / 2) - ((this.logoTexture.height * scale) / 2f);
                }
                else
                {
                    this.targetY = 0f;
                }
                GUI.DrawTexture(new Rect(0f, this.targetY, Screen.width, this.logoTexture.height * scale), this.logoTexture);
            }
        }
        else
        {
            this.logoDrawn = true;
        }
    }
}
