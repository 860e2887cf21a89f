/*
 * Single-floor base for recreation units. The constructor passes the Joy group and 100 to
 * SingleFloorUnit, then looks up the recreation settings for the given unit type in
 * DefaultUnitSettings. Those settings are kept in a settable property. Subclasses such as
 * FaithCenterUnit fix the unit type.
 */
using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using static LorroVel.nStations.Units.DefaultUnitSettings;

namespace LorroVel.nStations.Units
{
    public class JoyUnit : SingleFloorUnit
    {
        public RecreationSettings m_RecreationSettings { get; set; }

        public JoyUnit(
            UnitManager.UnitTypes unitType,
            UnityEngine.Vector3 destination,
            UnityEngine.Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState
        ) : base(
                unitType,
                destination,
                origin,
                uiPathKeys,
                onRequestGameObject,
                onRequestGameObjectDestruction,
                onChangingState,
                onChangedState,
                UnitManager.GroupTypes.Joy,
                100
        )
        {
            // This runs after the base constructor, so the settings are not yet set while
            // SingleFloorUnit is initializing.
            m_RecreationSettings = GetInstance().m_RecreationSettings[unitType];
        }
    }
}
