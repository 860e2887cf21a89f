/*
 * Inter-colony market unit: a DepartmentBaseUnit whose unit type is InterColonyMarket, which is
 * the key for its department settings. Its department kind is set to MarketPlace rather than
 * InterColony. The remaining constructor arguments pass through unchanged.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class InterColonyMarketUnit : DepartmentBaseUnit
    {
        public InterColonyMarketUnit(
            Vector3 destination,
            Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                UnitManager.UnitTypes.InterColonyMarket,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                DepartmentTypes.MarketPlace
            )
        { }
    }
}
