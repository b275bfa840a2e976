/*
 * Each frame, reads the vertical and horizontal input axes and uses them to move the object along
 * its local right direction and spin it about the Z axis.
 */
using System;
using UnityEngine;

[Serializable]
public class SimpleTankController : MonoBehaviour
{
    public float forwardRate;
    public float turnRate;

    public SimpleTankController()
    {
        forwardRate = 3;
        turnRate = 2;
    }

    public virtual void Update()
    {
        float move = Input.GetAxis("Vertical") * forwardRate;
        float turn = Input.GetAxis("Horizontal") * turnRate;
        // Negating turn makes positive horizontal input rotate clockwise about Z; this angle is
        // applied once per frame, not scaled by Time.deltaTime.
        this.transform.Rotate(0, 0, -turn);
        // Scaling by Time.deltaTime makes forwardRate units per second: full input 1 times rate 3
        // moves the object 3 units each second.
        this.transform.position = this.transform.position + this.transform.right * move * Time.deltaTime;
    }

    public virtual void Main()
    {
    }
}
