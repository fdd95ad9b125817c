/*
 * Holds the scene's mission locations; Reset gives an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionLocationsController : MonoBehaviour
{
    public List<MissionLocation> locations;

    private void Reset()
    {
        this.locations = new List<MissionLocation>();
    }
}
