/*
 * Empty marker component; puddles look for it to detect wheels.
 */
using UnityEngine;

public class TruckWheel : MonoBehaviour
{
    
}
