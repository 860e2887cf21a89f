/*
 * Grains farm unit: a ProductionUnit subclass whose constructor fixes the unit type to GrainsFarm.
 * Placement, UI path keys and the four event handlers are forwarded unchanged. It adds no state or
 * behavior of its own.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class GrainsFarmUnit : ProductionUnit
    {
        public GrainsFarmUnit(
            Vector3 destination,
            Vector3 origin,
            List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                UnitManager.UnitTypes.GrainsFarm,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState
            )
        { }
    }
}
