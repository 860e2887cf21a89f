/*
 * Defines the uranium mine as an ExtractionUnit with no members of its own; its constructor fixes
 * the unit type to UnitTypes.UraniumMine.
 */
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using UnityEngine;
using UnityEngine.UI;
using static LorroVel.nStations.Controllers.UnitManager;

namespace LorroVel.nStations.Units {
  public class UraniumMineUnit : ExtractionUnit {
    /// <summary>
    /// Positions, UI path keys and the four event handlers pass straight to the ExtractionUnit
    /// constructor, in its parameter order.
    /// </summary>
    public UraniumMineUnit(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
      System.EventHandler<RequestGameObjectArgs> onRequestGameObject, System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction
      , System.EventHandler<StateChangeArgs> onChangingState, System.EventHandler<StateChangeArgs> onChangedState
      )
      : base(UnitTypes.UraniumMine, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState) {
    }
  }
}
