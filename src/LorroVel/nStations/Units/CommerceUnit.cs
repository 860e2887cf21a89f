/*
 * A multi-floor unit placed in the commerce group. On construction it looks up commerce-specific
 * settings by unit type from the shared settings instance, on top of the general settings the base
 * applies.
 */
using System.Collections.Generic;
using UnityEngine;
using LorroVel.nStations.Controllers;

namespace LorroVel.nStations.Units
{
    /// <summary>
    /// Commerce unit.
    /// </summary>
    public class CommerceUnit : MultiFloorUnit
    {
        public CommerceUnit(UnitManager.UnitTypes unitType, Vector3 destination, Vector3 origin, List<int> uiPathKeys,
                        System.EventHandler<RequestGameObjectArgs> onRequestGameObject, System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                        System.EventHandler<StateChangeArgs> onChangingState, System.EventHandler<StateChangeArgs> onChangedState, System.EventHandler onAddedFloor) :
            base(unitType, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState,
                 onChangedState, onAddedFloor, UnitManager.GroupTypes.Commerce)
        {
            // This runs after the base constructor, so m_CommerceSettings is still null during the
            // base's initial SetState(Arriving) call.
            m_CommerceSettings = DefaultUnitSettings.GetInstance().m_CommerceSettings[unitType];
        }

        public DefaultUnitSettings.CommerceSettings m_CommerceSettings { get; set; }
    }
}
