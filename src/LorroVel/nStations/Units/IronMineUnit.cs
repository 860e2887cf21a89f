/*
 * Iron mine unit: an ExtractionUnit that fixes the unit type to IronMine. The resource kind and
 * maximum yield it copies therefore come from the IronMine entry of the extractor settings. Every
 * other argument is forwarded unchanged.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class IronMineUnit : ExtractionUnit
    {
        public IronMineUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                UnitManager.UnitTypes.IronMine,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState
            )
        { }
    }
}
