/*
 * Base for a mission location. Subclasses override the skin, arrival, drive and mission hooks. The
 * base reports its first collision through onLocationReached and, by default, finishes a started
 * mission at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionLocation : MonoBehaviour
{
    protected enum State
    {
        None,
        LocationReached
    }

    public string id;

    public MissionTypeId type;

    public SceneryElement scenery;

    public CameraNode cameraNode;

    public CameraNode celebrationCameraNode;

    /// <summary>
    /// Latches to LocationReached after the first collision, so onLocationReached fires only once
    /// per instance.
    /// </summary>
    protected MissionLocation.State _state;

    /// <summary>
    /// Both callbacks start as empty delegates, so invoking them with no subscribers is harmless.
    /// </summary>
    public Action onLocationReached = delegate
    {
    };

    public Action onMissionFinished = delegate
    {
    };

    public virtual bool missionActive
    {
        get
        {
            return false;
        }
    }

    public virtual void SetUpCharacterSkins(List<CharacterSkinData> skinData)
    {
    }

    public virtual void OnArrivedAtMissionLocation()
    {
    }

    public virtual void StartDrive()
    {
    }

    /// <summary>
    /// The default ignores the duration and finishes immediately; overriding types decide when to
    /// invoke onMissionFinished.
    /// </summary>
    public virtual void StartMission(float missionDuration)
    {
        this.onMissionFinished();
    }

    public void OnCollision()
    {
        if (this._state == MissionLocation.State.None)
        {
            Debug.LogFormat("[MissionLocation::OnCollision] Reached location id={0}", new object[]
            {
                this.id
            });
            this.onLocationReached();
            this._state = MissionLocation.State.LocationReached;
        }
    }

    /// <summary>
    /// Virtual so subclasses can add data; the base fills only id and type.
    /// </summary>
    public virtual MissionLocationData ToData()
    {
        return new MissionLocationData
        {
            id = this.id,
            type = this.type
        };
    }
}
