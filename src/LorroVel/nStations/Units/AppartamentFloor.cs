/*
 * Declares an apartment floor as a liveable unit whose constructor fixes the unit type to
 * Apartments and passes everything else to LiveableUnit unchanged.
 */
using System;
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{

    public class AppartamentFloor : LiveableUnit
    {
        /// <summary>
        /// Unlike the single-floor units, this takes an extra onAddedFloor handler and passes it
        /// through to LiveableUnit; no group or constant is supplied here.
        /// </summary>
        public AppartamentFloor(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
                                      EventHandler<RequestGameObjectArgs> onRequestGameObject,
                                      EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                                      EventHandler<BaseUnit.StateChangeArgs> onChangingState,
                                      EventHandler<BaseUnit.StateChangeArgs> onChangedState,
                                      EventHandler onAddedFloor)

                    : base(UnitManager.UnitTypes.Apartments, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState,
                            onChangedState, onAddedFloor)
        { }
    }
}
