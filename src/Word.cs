/*
 * Holds a paired human and alien string, with a flag that defaults to true.
 */
using UnityEngine;

public class Word : MonoBehaviour
{
    public string Human;
    public string Alien;
    public bool CanLearnRandomly = true;
}
