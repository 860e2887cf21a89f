/*
 * Declares the administration building as a single-floor unit that adds no behaviour of its own.
 * Its constructor forwards the position, UI path keys and four event handlers to SingleFloorUnit,
 * and fixes the unit type and group itself.
 */
using System;
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public class AdministrationBuilding : SingleFloorUnit
    {
        /// <summary>
        /// Unit type Administration, group Adm and the constant 100 are fixed here, so callers
        /// choose only placement and handlers.
        /// </summary>
        public AdministrationBuilding(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
                                      EventHandler<RequestGameObjectArgs> onRequestGameObject,
                                      EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                                      EventHandler<BaseUnit.StateChangeArgs> onChangingState,
                                      EventHandler<BaseUnit.StateChangeArgs> onChangedState)

            : base(UnitManager.UnitTypes.Administration, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState,
                  onChangedState, UnitManager.GroupTypes.Adm, 100)
        { }
    }
}
