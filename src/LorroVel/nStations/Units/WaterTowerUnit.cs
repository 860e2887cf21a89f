/*
 * Defines the water tower as an ExtractionUnit with no members of its own; its constructor fixes
 * the unit type to UnitTypes.WaterTower.
 */
using UnityEngine;
using UnityEngine.UI;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using System.Collections.Generic;
using static LorroVel.nStations.Controllers.UnitManager;

namespace LorroVel.nStations.Units {
  public class WaterTowerUnit : ExtractionUnit {
    /// <summary>
    /// Positions, UI path keys and the four event handlers pass straight to the ExtractionUnit
    /// constructor, in its parameter order.
    /// </summary>
    public WaterTowerUnit(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
      System.EventHandler<RequestGameObjectArgs> onRequestGameObject, System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction
      , System.EventHandler<StateChangeArgs> onChangingState, System.EventHandler<StateChangeArgs> onChangedState
      )
      : base(UnitTypes.WaterTower, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState) {
    }
  }
}
