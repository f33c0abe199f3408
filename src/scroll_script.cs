/*
 * Scrolls three sprites leftward in steps and wraps each back to the right so they loop. Start
 * fetches each PackedSprite and stores the inspector X positions as floats. Update moves all three
 * by the same amount every delayer seconds and repositions them with fixed Y and Z.
 */
using System;
using UnityEngine;

[Serializable]
public class scroll_script : MonoBehaviour
{
    public float delayer;
    public int move;
    public GameObject spt1;
    public int posX_1;
    public int posY_1;
    public float posZ_1;
    public GameObject spt2;
    public int posX_2;
    public int posY_2;
    public float posZ_2;
    public GameObject spt3;
    public int posX_3;
    public int posY_3;
    public float posZ_3;
    private PackedSprite scrt1;
    private PackedSprite scrt2;
    private PackedSprite scrt3;
    private float x_1;
    private float x_2;
    private float x_3;
    private float next;
    private float screenWidth;
    private float screenHeight;

    public virtual void Start()
    {
        // Fixed at 1, so every division by these leaves pixel values unchanged.
        this.screenWidth = 1;
        this.screenHeight = 1;
        print("Screen.width:" + Screen.width);
        print("Screen.height:" + Screen.height);
        this.scrt1 = this.spt1.GetComponent<PackedSprite>();
        this.scrt2 = this.spt2.GetComponent<PackedSprite>();
        this.scrt3 = this.spt3.GetComponent<PackedSprite>();
        this.x_1 = this.posX_1 / this.screenWidth;
        this.x_2 = this.posX_2 / this.screenWidth;
        this.x_3 = this.posX_3 / this.screenWidth;
        // The first step happens delayer seconds after Start.
        this.next = Time.time + this.delayer;
    }

    public virtual void Update()
    {
        // Moves only once every delayer seconds, by the distance of the time since the last move.
        if (Time.time >= this.next)
        {
            // next minus delayer is the time of the previous step. For example, with move 60 and
            // delayer 0.05, next is 1.05, so a step at time 1.07 gives 60 × (1.07 − 1.00) = 4.2.
            var distance = (this.move / this.screenWidth) * (Time.time - (this.next - this.delayer));
            this.next = Time.time + this.delayer;
            this.x_1 -= distance;
            this.x_2 -= distance;
            this.x_3 -= distance;
            // Past -1100 a sprite jumps 3000 to the right, so -1102.2 becomes 1897.8; the else
            // chain wraps at most one sprite per step.
            if (this.x_1 <= (-1100 / this.screenWidth))
            {
                this.x_1 += (3000 / this.screenWidth);
            }
            else
            {
                if (this.x_2 <= (-1100 / this.screenWidth))
                {
                    this.x_2 += (3000 / this.screenWidth);
                }
                else
                {
                    if (this.x_3 <= (-1100 / this.screenWidth))
                    {
                        this.x_3 += (3000 / this.screenWidth);
                    }
                }
            }
            // X is floored to whole pixels, and Y is the inspector value divided by 1.
            this.scrt1.PositionOnScreen(Mathf.FloorToInt(this.x_1), (int)(this.posY_1 / this.screenHeight), this.posZ_1);
            this.scrt2.PositionOnScreen(Mathf.FloorToInt(this.x_2), (int)(this.posY_2 / this.screenHeight), this.posZ_2);
            this.scrt3.PositionOnScreen(Mathf.FloorToInt(this.x_3), (int)(this.posY_3 / this.screenHeight), this.posZ_3);
        }
    }
}
