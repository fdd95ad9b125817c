/*
 * Lays out a vertical stack of floors from the rooms the player has unlocked. The view raises
 * onStart from its Start. The mediator, subscribed in OnRegister, answers by reading the unlocked
 * room ids from configuration and passing them to Setup. Setup chains the matching extra floors
 * upward from the start floor, puts the roof on the next free position and hides the extra floors
 * that match no room.
 */
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

public class DynamicFloorsMediator : EventMediator
{
    #region Constructors
    
    [Inject] public DynamicFloorsView view { get; set; }
    [Inject] public Configuration configuration { get; set; }
    
    #endregion Constructors
    
    #region Core Methods
    
    public override void OnRegister()
    {
        base.OnRegister();
        
        // Start raises the view's onStart, which only reaches OnStart if this subscription is
        // already in place.
        view.onStart += OnStart;
    }

    private void OnDestroy()
    {
        // Unsubscribes so that the view's event keeps no reference to a destroyed mediator.
        view.onStart -= OnStart;
    }
    
    #endregion Core Methods
    
    #region Callbacks

    private void OnStart()
    {
        List<string> rooms = configuration.hiddenObject.GetUnlockedRoomIds();
        view.Setup(rooms);
    }
    
    #endregion Callbacks
    
}

public class DynamicFloorsView : View
{
    #region Inspector Variables
    
    public List<Floor> extraFloors;
    public List<GameObject> floorPositions;
    public Floor start;
    public Floor roof;
    
    #endregion Inspector Variables
    
    #region Delegates

    public event System.Action onStart = delegate {  };
    
    #endregion Delegates
    
    #region Core Methods
    
    protected override void Start()
    {
        base.Start();
        onStart();
    }

    #endregion Core Methods
    
    #region Public Methods
    
    /// <summary>
    /// Needs at least one entry in floorPositions, because the roof always takes
    /// floorPositions[count]. The chain begins at start, and each placed floor connects to the
    /// floor placed below it.
    /// </summary>
    public void Setup(List<string> roomIds)
    {
        Floor currentFloor = start;
        
        int count = 0;

        // A floor counts as active if any one of its roomIds is unlocked. FindAll keeps the order
        // of extraFloors, so the list order sets the stacking order.
        List<Floor> activeFloors = extraFloors.FindAll(obj =>
        {
            foreach (string roomId in obj.roomIds)
            {
                if (roomIds.Contains(roomId))
                {
                    return true;
                } 
            }

            return false;
        });
        
        // One position is kept back for the roof. With 4 positions and 2 active floors, the floors
        // go to positions 0 and 1 and the roof to 2. With 5 active floors, only 3 are placed and
        // the roof goes to position 3.
        for (count = 0; count < floorPositions.Count - 1 && count < activeFloors.Count; ++count)
        {
            Floor floor = activeFloors[count];
            GameObject position = floorPositions[count];
            
            floor.root.transform.position = position.transform.position;

            // Connects this floor's camera node connector to the connector of the floor below it.
            // That is start for the first floor.
            floor.cameraNodeConnector.ConnectBottom(currentFloor.cameraNodeConnector);

            currentFloor = floor;
        }

        // After the loop, count is the first unused position, so the roof sits directly above the
        // last placed floor.
        GameObject top = floorPositions[count];
        roof.root.transform.position = top.transform.position;
        roof.cameraNodeConnector.ConnectBottom(currentFloor.cameraNodeConnector);

        // Only floors with no unlocked room are disabled. Active floors beyond the available
        // positions stay enabled but are never moved or connected.
        foreach (var floor in extraFloors)
        {
            if (!activeFloors.Contains(floor))
            {
                floor.root.SetActive(false);
            }
        }
    }
    
    #endregion Public Methods
    
    #region Data types

    [Serializable]
    public class Floor
    {
        public List<string> roomIds;
        public GameObject root;
        public CameraNodeConnector cameraNodeConnector;
    }
    
    #endregion Data types
}
