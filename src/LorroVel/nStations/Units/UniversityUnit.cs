/*
 * Defines the university as an EducationUnit with no members of its own; its constructor fixes the
 * unit type to UnitTypes.University.
 */
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using UnityEngine;
using UnityEngine.UI;
using static LorroVel.nStations.Controllers.UnitManager;

namespace LorroVel.nStations.Units {
  public class UniversityUnit : EducationUnit {
    /// <summary>
    /// Unlike the other unit constructors shown, it takes a fifth handler, onAddedFloor, and
    /// forwards it with the rest to EducationUnit.
    /// </summary>
    public UniversityUnit(Vector3 destination, Vector3 origin, List<int> uiPathKeys,
      System.EventHandler<RequestGameObjectArgs> onRequestGameObject, System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction
      , System.EventHandler<StateChangeArgs> onChangingState, System.EventHandler<StateChangeArgs> onChangedState, System.EventHandler onAddedFloor
      )
      : base(UnitTypes.University, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, onAddedFloor) {
    }
  }
}
