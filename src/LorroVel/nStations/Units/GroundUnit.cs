/*
 * Ground tile unit: a single-floor unit with no state of its own. Its constructor fixes both the
 * unit type and the group to Ground and passes 100 as the last base argument. It forwards
 * placement, UI path keys and the four event handlers, and it reads no settings itself.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class GroundUnit : SingleFloorUnit
    {
        public GroundUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                UnitManager.UnitTypes.Ground,
                destination,
                origin,
                uiPathKeys,
                onRequestGameObject,
                onRequestGameObjectDestruction,
                onChangingState,
                onChangedState,
                UnitManager.GroupTypes.Ground,
                100
            )
        { }
    }
}
