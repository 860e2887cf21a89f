/*
 * Fixes the power plant to the SolarPowerPlant type, so it joins the Power group and takes its
 * output from that type's power production setting; every other argument is forwarded unchanged.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class SolarPowerPlantUnit : PowerPlantUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SolarPowerPlantUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(UnitManager.UnitTypes.SolarPowerPlant, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState)
        {
        }
    }
}
