/*
 * Fixes the power plant to the nuclear unit type and forwards every other constructor argument
 * unchanged, so its output comes from that type's power production setting; it adds no members of
 * its own.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class NuclearPowerPlant : PowerPlantUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NuclearPowerPlant(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(UnitManager.UnitTypes.NuclearPowerPlant, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState)
        {
        }
    }
}
