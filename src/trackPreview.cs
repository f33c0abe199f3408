/*
 * Publishes the inspector's list of preview points, each with start, end and target objects and a
 * process time, through a static array set in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class previewPoint
{
    public GameObject startPos;
    public GameObject endPos;
    public GameObject targetPoint;
    public float processTime;
}

[Serializable]
public class trackPreview : MonoBehaviour
{
    public previewPoint[] previewArray;
    [NonSerialized]
    public static previewPoint[] previewPointsArray;

    public virtual void Awake()
    {
        trackPreview.previewPointsArray = this.previewArray;
    }
}
