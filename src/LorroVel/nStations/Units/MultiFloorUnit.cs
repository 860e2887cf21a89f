/*
 * Builds and keeps a unit whose model is made of stacked pieces. For the Landing, TakeOff, Red and
 * Blue stages it is one Full piece; for Done, LevelUp and LevelDown it is a base, a top and one
 * floor piece per floor. CreateNewInstances picks the pieces for a stage, requests them through
 * RequestGameObject, places them via Move and then plays their sounds, while _doMove stacks floors
 * by their list index. AddFloor charges the player, raises the floor count, switches to the
 * AddingFloor state and then raises OnAddedFloor. Both the unit's height and the point cost of a
 * new floor grow with the floor count.
 */
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public abstract class MultiFloorUnit : BaseUnit
    {
        /// <summary>
        /// Informs all interested subscribers that the unit finished building another floor.
        /// </summary>
        public System.EventHandler OnAddedFloor;

        /// <summary>
        /// The top floor.
        /// </summary>
        GameObject m_Top = null;

        /// <summary>
        /// The base of the facility.
        /// </summary>
        GameObject m_Base = null;

        /// <summary>
        /// A full floor.
        /// </summary>
        GameObject m_Full = null;

        /// <summary>
        /// List of floors (excluding top and base).
        /// </summary>
        System.Collections.Generic.List<GameObject> m_Floors = new System.Collections.Generic.List<GameObject>();

        /// <summary>
        /// Constructor
        /// </summary>
        public MultiFloorUnit(LorroVel.nStations.Controllers.UnitManager.UnitTypes unitType,
                Vector3 destination,
                Vector3 origin,
                System.Collections.Generic.List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState,
                System.EventHandler onAddedFloor,
                LorroVel.nStations.Controllers.UnitManager.GroupTypes group = LorroVel.nStations.Controllers.UnitManager.GroupTypes.Others,
                int steps = 100) : base(unitType, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, group, steps)
        {
            // The unit starts with one floor; m_Height, m_PointsToAddFloor and the floor loops all
            // scale from this count.
            m_NumberOfFloors = 1;
            OnAddedFloor = onAddedFloor;

            // Both floor states get an animation-time table holding one entry, 10 under key 0.
            m_TimeToAnimate.Add(UnitStates.RemovingFloor, new System.Collections.Generic.Dictionary<int, float>());
            m_TimeToAnimate[UnitStates.RemovingFloor].Add(0, 10);

            m_TimeToAnimate.Add(UnitStates.AddingFloor, new System.Collections.Generic.Dictionary<int, float>());
            m_TimeToAnimate[UnitStates.AddingFloor].Add(0, 10);

            // The capacity for this unit type is read once, at construction, from the multi-floor
            // capacity settings.
            m_BaseCapacity = DefaultUnitSettings.GetInstance().m_MultiFloorCapacitySettings[unitType].m_Capacity;
        }

        /// <summary>
        /// Single-floor height plus one floor height per floor, both taken for the current type and
        /// level; e.g. with 5 and 3, two floors give 5 + 2 × 3 = 11.
        /// </summary>
        public override float m_Height { get => DefaultUnitSettings.GetInstance().m_SingleFloorHeightSettings[m_UnitType][m_Level] + m_NumberOfFloors * DefaultUnitSettings.GetInstance().m_FloorHeightSettings[m_UnitType][m_Level]; }

        /// <summary>
        /// The flag is cleared by CreateNewInstances on every rebuild of the model.
        /// </summary>
        public void SetCanAddFloor(bool _canAddFloor)
        {
            canAddFloor = _canAddFloor;
        }

        /// <summary>
        /// Equals (floors × level)^1.5, rounded: one floor at level 1 costs 1, two floors at level
        /// 2 give 4 × 2 = 8, three floors at level 3 give 9 × 3 = 27, and level 0 costs nothing.
        /// </summary>
        public int m_PointsToAddFloor { get => Mathf.RoundToInt(m_NumberOfFloors * m_Level * Mathf.Sqrt((m_NumberOfFloors * m_Level))); }

        public void AddFloor(GameManager gameManager)
        {
            // Points are charged before the count rises, so the price is the one for the current
            // floor count; moving the increment above this line would charge the higher price of
            // the next count.
            gameManager.ConsumeLevelUpPoints(m_PointsToAddFloor);
            gameManager.m_Money -= m_TotalCostToLevelUp;
            m_NumberOfFloors += 1;

            // The state switch comes after the increment, so whatever it sets off already sees the
            // new floor count; OnAddedFloor subscribers are told last.
            SetState(UnitStates.AddingFloor, false);
            OnAddedFloor?.Invoke(this, System.EventArgs.Empty);
        }

        public void RemoveFloor()
        {
            // Only the state changes; this method leaves m_NumberOfFloors as it is.
            SetState(UnitStates.RemovingFloor, false);
        }

        /// <summary>
        /// Play the building's sound for a given stage.
        /// </summary>
        public void Play(Stages newStage)
        {
            switch (newStage)
            {
                case Stages.Landing:
                case Stages.TakeOff:
                    Play(m_Full);
                    break;
                case Stages.LevelUp:
                case Stages.LevelDown:
                    Play(m_Top);
                    Play(m_Base);
                    // Indexes m_Floors by the floor count, so the list must hold at least
                    // m_NumberOfFloors pieces.
                    for (var i = 0; i < m_NumberOfFloors; i++)
                    {
                        Play(m_Floors[i]);
                    }
                    break;
                case Stages.AddingFloor:
                    // Sounds the piece at index m_NumberOfFloors - 1, e.g. index 2 with three
                    // floors.
                    Play(m_Floors[m_NumberOfFloors - 1]);
                    break;
                case Stages.RemovingFloor:
                    Play(m_Floors[m_NumberOfFloors - 1]);
                    break;
                // These stages play no sound.
                case Stages.Done:
                case Stages.Red:
                case Stages.Blue:
                    break;
            }
        }

        /// <summary>
        /// Play the main game object sound (if it has an audio source).
        /// </summary>
        public void Play(GameObject go)
        {
            // Searches the object and its children for an AudioSource; without one, nothing plays.
            var audio = go.GetComponentInChildren<AudioSource>();
            if (audio != null)
            {
                // The volume is read from the preferences at every call, so a changed effects
                // volume applies to the next sound.
                audio.volume = LorroVel.nStations.DataManagement.Preferences.GetInstance().m_FxSoundVolume;
                audio.Play();
            }
        }

        /// <summary>
        /// Implementation of the Create logic.
        /// </summary>
        public override void CreateNewInstances(Stages newStage)
        {
            // Both upgrade flags are cleared before any rebuild, whatever the stage.
            SetCanLevelUp(false);
            SetCanAddFloor(false);

            switch (newStage)
            {
                case Stages.Landing:
                case Stages.TakeOff:
                case Stages.Red:
                case Stages.Blue:
                    // Old pieces are destroyed first, so only the single Full piece is left for
                    // _doMove, which stops at it.
                    RemovePreviousInstances();
                    m_Full = RequestGameObject(PrefabParts.Full, newStage, m_Level);
                    m_Full.SetActive(true);
                    break;
                case Stages.Done:
                case Stages.LevelUp:
                case Stages.LevelDown:
                    RemovePreviousInstances();
                    m_Base = RequestGameObject(PrefabParts.Base, newStage, m_Level);
                    m_Base.SetActive(true);
                    m_Top = RequestGameObject(PrefabParts.Top, newStage, m_Level);
                    m_Top.SetActive(true);
                    // RemovePreviousInstances has just emptied m_Floors, so slot i receives the
                    // i-th new floor and the list ends with m_NumberOfFloors pieces in stacking
                    // order.
                    for (var i = 0; i < m_NumberOfFloors; i++)
                    {
                        var go = RequestGameObject(PrefabParts.Floor, newStage, m_Level);
                        go.SetActive(true);
                        if (m_Floors.Count <= i)
                        {
                            m_Floors.Add(go);
                        }
                        else
                        {
                            m_Floors[i] = go;
                        }
                    }

                    break;
                case Stages.AddingFloor:
                    // Nothing is removed here: a Full prefab is appended after the existing
                    // floors, growing the list by one.
                    var addedFloor = RequestGameObject(PrefabParts.Full, newStage, m_Level);
                    addedFloor.SetActive(true);
                    m_Floors.Add(addedFloor);
                    break;
                case Stages.RemovingFloor:
                    // The list is locked while it is trimmed and its last entry replaced.
                    lock (m_Floors)
                    {
                        // If the list is longer than the floor count, its last piece is dropped
                        // first; e.g. four pieces with three floors become three.
                        if (m_Floors.Count != m_NumberOfFloors)
                        {
                            var extraFloor = m_Floors[m_Floors.Count - 1];
                            extraFloor.SetActive(false);
                            Destroy(extraFloor);
                            m_Floors.RemoveAt(m_Floors.Count - 1);
                        }
                        // The last remaining piece is then swapped for a new Full prefab; an empty
                        // list at this point would make the index -1 and throw.
                        var toBeDestroyed = m_Floors[m_Floors.Count - 1];
                        toBeDestroyed.SetActive(false);
                        Destroy(toBeDestroyed);
                        var newGo = RequestGameObject(PrefabParts.Full, newStage, m_Level);

                        newGo.SetActive(true);
                        m_Floors[m_Floors.Count - 1] = newGo;
                    }

                    break;
            }

            // Positioning runs after every branch, so fresh pieces are stacked before their sounds
            // play.
            Move(m_Position);
            Play(newStage);
        }

        /// <summary>
        /// Destroys game objects and erases object references.
        /// </summary>
        public override void RemovePreviousInstances()
        {
            // Each reference is nulled after Destroy so that _doMove's null checks skip pieces
            // from earlier stages.
            if (m_Full != null)
            {
                Destroy(m_Full);
                m_Full = null;
            }
            if (m_Top != null)
            {
                Destroy(m_Top);
                m_Top = null;
            }
            if (m_Base != null)
            {
                Destroy(m_Base);
                m_Base = null;
            }
            if (m_Floors.Count > 0)
            {
                // All floor pieces are passed to Destroy as one array, then the list is emptied.
                Destroy(m_Floors.ToArray());
                m_Floors.Clear();
            }
        }

        /// <summary>
        /// Implementation of the destroy logic.
        /// </summary>
        protected override void _doDestroy()
        {
            RemovePreviousInstances();
        }

        /// <summary>
        /// Sets the gameobject(s) position based on m_Position.
        /// </summary>
        protected override void _doMove()
        {
            // A Full piece takes the whole position and ends the method, so any base, top or
            // floors are left where they are.
            if (m_Full != null)
            {
                m_Full.transform.position = m_Position;
                return;
            }

            if (m_Top != null)
            {
                // The top is raised by (floors - 1) floor heights; with floor height 3 and three
                // floors it goes to y + 6.
                m_Top.transform.position = new Vector3(
                    m_Position.x,
                    m_Position.y + DefaultUnitSettings.GetInstance().m_FloorHeightSettings[m_UnitType][m_Level] * (m_NumberOfFloors - 1),
                    m_Position.z);
            }
            if (m_Base != null)
            {
                m_Base.transform.position = m_Position;
            }

            // Floor i is raised by i floor heights, so with height 3 three floors sit at y, y + 3
            // and y + 6.
            for (var i = 0; i < m_Floors.Count; i++)
            {
                m_Floors[i].transform.position = new Vector3(
                    m_Position.x,
                    m_Position.y + DefaultUnitSettings.GetInstance().m_FloorHeightSettings[m_UnitType][m_Level] * i,
                    m_Position.z);
            }
        }
    }
}
