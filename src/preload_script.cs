/*
 * Sets up a full-screen loading image and then loads the scene_manager scene additively. hide
 * later makes the image transparent.
 */
using System;
using UnityEngine;

[Serializable]
public class preload_script : MonoBehaviour
{
    public GUITexture loading_S;
    [NonSerialized]
    public static GUITexture loading;
    public Texture2D textureMini;

    public virtual void Awake()
    {
        if (loading_S != null)
        {
            // Screens 490 pixels wide or narrower get the smaller texture.
            if (Screen.width <= 490)
            {
                loading_S.texture = this.textureMini;
            }
            preload_script.loading = loading_S;
            loading_S.pixelInset = new Rect(-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
        }
        Application.LoadLevelAdditive("scene_manager");
    }

    public static void hide()
    {
        if (preload_script.loading != null)
        {
            // Clearing the colour hides the image without deactivating it.
            preload_script.loading.color = Color.clear;
        }
    }
}
