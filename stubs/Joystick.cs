// Stand-in for the Joystick Pack's Joystick: the host sets the stick's axes. It is not the asset.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal;
    public float Vertical;
}
