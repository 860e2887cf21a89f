/*
 * Defines the stadium building as a JoyUnit with no members of its own; its constructor fixes the
 * unit type to UnitTypes.Stadium.
 */
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using UnityEngine;
using UnityEngine.UI;
using static LorroVel.nStations.Controllers.UnitManager;

namespace LorroVel.nStations.Units {
  public class StadiumUnit : JoyUnit {
    /// <summary>
    /// Positions, UI path keys and the four event handlers pass straight to the JoyUnit
    /// constructor, in its parameter order.
    /// </summary>
    public StadiumUnit(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
      System.EventHandler<RequestGameObjectArgs> onRequestGameObject, System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction
      , System.EventHandler<StateChangeArgs> onChangingState, System.EventHandler<StateChangeArgs> onChangedState
      )
      : base(UnitTypes.Stadium, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState) {
    }
  }
}
