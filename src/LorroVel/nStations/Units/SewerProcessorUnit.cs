using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    /// <summary>
    /// Sanitary unit fixed to the sewer processor type and given the Sewer sanitary type.
    /// </summary>
    public class SewerProcessorUnit : SanitaryUnit
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SewerProcessorUnit(Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(UnitManager.UnitTypes.SewerProcessor, destination, origin, uiPathKeys, SanitaryTypes.Sewer, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState)
        {
        }
    }
}
