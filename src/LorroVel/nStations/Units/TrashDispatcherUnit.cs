/*
 * Defines the trash dispatcher as a SanitaryUnit with no members of its own; its constructor fixes
 * the unit type and the sanitary kind.
 */
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using UnityEngine;
using UnityEngine.UI;
using static LorroVel.nStations.Controllers.UnitManager;

namespace LorroVel.nStations.Units {
  public class TrashDispatcherUnit : SanitaryUnit {
    /// <summary>
    /// The other arguments pass straight to SanitaryUnit, with SanitaryTypes.Trash inserted after
    /// the UI path keys and before the four handlers.
    /// </summary>
    public TrashDispatcherUnit(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
      System.EventHandler<RequestGameObjectArgs> onRequestGameObject, System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction
      , System.EventHandler<StateChangeArgs> onChangingState, System.EventHandler<StateChangeArgs> onChangedState
      )
      : base(UnitTypes.TrashDispatcher, destination, origin, uiPathKeys, SanitaryTypes.Trash, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState) {
    }
  }
}
