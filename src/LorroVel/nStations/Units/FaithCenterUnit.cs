/*
 * Faith center unit: a JoyUnit whose constructor fixes the unit type to FaithCenter and forwards
 * the rest. Its recreation settings are therefore the FaithCenter entry, and its group is the Joy
 * group that JoyUnit passes on.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class FaithCenterUnit : JoyUnit
    {
        public FaithCenterUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                UnitManager.UnitTypes.FaithCenter,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState
            )
        { }
    }
}
