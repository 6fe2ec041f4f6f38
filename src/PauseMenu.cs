/*
 * Holds only a static pause flag, false until set.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public static bool isOn = false;
}
