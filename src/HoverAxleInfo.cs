/*
 * One axle: its left and right hover pads, and whether it drives and steers.
 */
using System;

[Serializable]
public class HoverAxleInfo
{
    public HoverPad left;
    public HoverPad right;
    public bool motor;
    public bool steering;
}
