/*
 * Tracks which grid cells of the world hold ground and buildings, and turns mouse input over that
 * grid into events for placing, moving, rotating and destroying units. Each frame Update raycasts
 * from the mouse and snaps the hit to a cell of CELL_SIZE world units. Then, depending on the game
 * state, it shows unit info, raises ghost events, or raises destroy events that carry the pivot
 * occupation of the hovered cell. m_Occupations is the shared state: UpdateOccupation and Restore
 * fill it, RemoveOccupationLayer strips it one layer at a time, and the emptiness and path queries
 * read it. Building neighbour lists kept here feed the pollution figure in
 * AverageBuildingHumanData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using static LorroVel.nStations.DataManagement.GameData;
using LorroVel.nStations.FrameWork;
using LorroVel.nStations.GUI;
using LorroVel.nStations.Persons;
using LorroVel.nStations.Units;

namespace LorroVel.nStations.Controllers
{
    public class GridManager : MonoBehaviour
    {
        /// <summary>
        /// World units per grid cell. Every conversion between world positions and cells divides or
        /// multiplies by this value, so changing it rescales the whole grid.
        /// </summary>
        public const float CELL_SIZE = 5;

        /// <summary>
        /// Plot whose building collider is currently under the mouse. It is highlighted in red
        /// while destroying, and its highlight is turned off once the mouse leaves a building
        /// collider.
        /// </summary>
        public PlotData m_LastPlotDataFound;
        /// <summary>
        /// Cell hovered or targeted on the last frame. It is compared with the new cell to decide
        /// whether ghost or destroyer move events are raised again.
        /// </summary>
        private Cell m_LastCellFound;
        /// <summary>
        /// False means the next hovered cell is treated as new whatever m_LastCellFound holds.
        /// SyncGameState clears it on every game state change.
        /// </summary>
        public bool m_LastCellSetted = false;
        /// <summary>
        /// Set once a building plot has been hovered in the Destroying state. Until then, the first
        /// plot under the mouse is always treated as a change and highlighted.
        /// </summary>
        public bool m_LastPlotSetted = false;
        /// <summary>
        /// Supplies triggerEventUnit, whose mouse origin and drag threshold decide whether a mouse
        /// release counts as a click or as the end of a camera drag.
        /// </summary>
        public CameraManager _cameraManager;

        //Cache
        private Camera m_Camera;
        /// <summary>
        /// Cached in Awake from this object or its parents; Update reads the game state from it
        /// every frame.
        /// </summary>
        private GameManager m_GameManager;
        private UnitManager m_UnitManager;
        private UnitInfoManager m_InfoManager;

        public GameObject warningPanel;
        /// <summary>
        /// Plot last highlighted red for destruction. It is set only when that plot's outline was
        /// not already enabled.
        /// </summary>
        public PlotData currentlySelectedPlotForDestruction;

        /// <summary>
        /// Grid coordinate pair used as the key of m_Occupations. Equality is by value, so a
        /// freshly built Cell finds an existing entry.
        /// </summary>
        [Serializable]
        public class Cell
        {
            public Cell(int x, int z)
            {
                this.x = x;
                this.z = z;
            }

            public Cell() : this(0, 0)
            {
            }

            /// <summary>
            /// The vector's y component becomes the cell's z, because the grid lies on the world
            /// x/z plane.
            /// </summary>
            public Cell(Vector2Int v) : this(v.x, v.y)
            {
            }

            /// <summary>
            /// The coordinates are settable, but changing them on a Cell already used as a
            /// dictionary key would break lookups, since the hash is built from the coordinates.
            /// </summary>
            public int x { get; set; }
            public int z { get; set; }

            public override bool Equals(object obj)
            {
                // Two cells are equal when both coordinates match; any non-Cell argument,
                // including null, compares unequal.
                return obj is Cell && (((Cell)obj).x == x && ((Cell)obj).z == z);
            }

            public override int GetHashCode()
            {
                // Hashes the "(x,z)" text, so equal cells always produce equal hashes, as
                // Dictionary keys require.
                return ToString().GetHashCode();
            }

            public override string ToString()
            {
                return $"({x},{z})";
            }
        }

        /// <summary>
        /// Plain serializable float triple that can be converted to and from a Unity Vector3.
        /// </summary>
        [Serializable]
        public class WorldPosition
        {
            public WorldPosition()
            {
            }

            public WorldPosition(Vector3 v)
            {
                x = v.x;
                y = v.y;
                z = v.z;
            }

            public WorldPosition(int x, int y, int z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }

            public float x { get; set; }
            public float y { get; set; }
            public float z { get; set; }

            public Vector3 ToVector3()
            {
                return new Vector3(x, y, z);
            }
        }

        /// <summary>
        /// Per-cell record in m_Occupations. A building's parent cell holds the list of its other
        /// footprint cells, and every footprint cell points back to the parent through
        /// m_ParentLink. Ground and a building can sit on the same cell as separate layers.
        /// </summary>
        public class Occupation
        {
            /// <summary>
            /// Filled only on a building's parent cell, and holds every footprint cell except the
            /// parent itself.
            /// </summary>
            public List<Cell> m_LinkedCells = new List<Cell>();
            public int m_Height;
            public UnitManager.UnitTypes m_UnitType;
            /// <summary>
            /// Defaults to (0,0) until UpdateOccupation or Restore sets it. The Destroying branch
            /// of Update looks this value up as a key to find the pivot occupation.
            /// </summary>
            public Cell m_ParentLink = new Cell();

            public BaseUnit m_Building;
            public GroundUnit m_Ground;

            public bool m_HasGround
            {
                get { return m_Ground != null; }
            }

            /// <summary>
            /// Only meaningful on cells holding a building. Without one it logs an error and
            /// returns null.
            /// </summary>
            public AverageBuildingHumanData m_AverageBuildingHumanData
            {
                get
                {
                    if (m_Building != null)
                    {
                        return m_Building.TotalAverageHumanData;
                    }
                    else
                    {
                        Debug.LogError("Error");
                       return null;
                    }
                }
            }

            /// <summary>
            /// Converts the building's average happiness to a state. A negative average gives
            /// UnDef; otherwise the enum values are walked in the order Enum.GetValues returns them
            /// (ascending underlying value), and the first value at or above the average wins. An
            /// average above every value also gives UnDef. Reading this on a cell without a
            /// building fails, because the average data is then null.
            /// </summary>
            public PopulationManager.HappinessStates m_HappinessState
            {
                get
                {
                    if (m_AverageBuildingHumanData.AverageHappiness < 0)
                    {
                        return PopulationManager.HappinessStates.UnDef;
                    }
                    foreach (var hState in Enum.GetValues(typeof(PopulationManager.HappinessStates)))
                    {
                        if (m_AverageBuildingHumanData.AverageHappiness <= (int)hState)
                        {
                            return (PopulationManager.HappinessStates)hState;
                        }
                    }
                    
                    return PopulationManager.HappinessStates.UnDef;

                }
            }

            /// <summary>
            /// Picks the GUI sprite for the current happiness state. UnDef and any state without a
            /// case give null.
            /// </summary>
            public Sprite m_HappinessSprite
            {
                get
                {
                    switch (m_HappinessState)
                    {
                        case PopulationManager.HappinessStates.Angry:
                            return GUIDefs.m_HappinessAngry;
                        case PopulationManager.HappinessStates.VeryHappy:
                            return GUIDefs.m_HappinessVeryHappy;
                        case PopulationManager.HappinessStates.Happy:
                            return GUIDefs.m_HappinessHappy;
                        case PopulationManager.HappinessStates.Dull:
                            return GUIDefs.m_HappinessDull;
                        case PopulationManager.HappinessStates.Passive:
                            return GUIDefs.m_HappinessPassive;
                        default:
                            return null;
                    }
                }
            }
        }

        /// <summary>
        /// Aggregates the humans of one building: happiness, schooling, happiness components, plus
        /// a pollution figure from the owner's building group and its neighbours. Reset must run
        /// before AddHuman, because AddHuman and Education index the schooling dictionaries that
        /// only Reset fills.
        /// </summary>
        public class AverageBuildingHumanData
        {
            BaseUnit owner;
            int totalHappiness;
            int totalHuman;
            float waste;
            float market;
            float pollution;
            Dictionary<Human.Schooling, int> students = new Dictionary<Human.Schooling, int>();
            Dictionary<Human.Schooling, int> totalStudents = new Dictionary<Human.Schooling, int>();
            Dictionary<Human.HappinessComponents, int> happinessComponents = new Dictionary<Human.HappinessComponents, int>();
            List<Human.Schooling> missingSchools = new List<Human.Schooling>();

            public AverageBuildingHumanData(BaseUnit bu)
            {
                this.owner = bu;
            }
            
            /// <summary>
            /// Integer percentage of total happiness over humans; for example totalHappiness 2 with
            /// 4 humans gives 200 / 4 = 50. With no humans it reports 100.
            /// </summary>
            public int AverageHappiness
            {
                get
                {
                    if (totalHuman != 0)
                    {
                        return (totalHappiness * 100) / totalHuman;
                    }
                    else
                    {
                        return 100;
                    }

                }
            }

            /// <summary>
            /// Splits schooling levels into three tiers: values below 6, values below the unit
            /// manager's educational level, and exactly that level. Higher levels are ignored. Each
            /// tier adds its weight (10, 75, 25) times the share of its people who have a school.
            /// For example, 4 of 8 elementary humans in school and 3 of 3 medium ones give 4*10/8 +
            /// 3*75/3 = 5 + 75 = 80. Empty tiers add nothing, so the result runs from 0 to 110.
            /// </summary>
            public float Education
            {
                get
                {
                    int qtyElementar = 0, qtyElementarStudents = 0, qtyMedio = 0, qtyMedioStudents = 0, qtyTecnico = 0, qtyTecnicoStudents = 0;
                    foreach (KeyValuePair<Human.Schooling, int> keyValue in totalStudents)
                    {
                        if ((int) keyValue.Key < 6)
                        {
                            qtyElementar += keyValue.Value;
                            qtyElementarStudents += students[keyValue.Key];
                        }
                        else if ((int) keyValue.Key < (int) UnitManager.instance.m_EducationalLevel)
                        {
                            qtyMedio += keyValue.Value;
                            qtyMedioStudents += students[keyValue.Key];
                        }
                        else if (keyValue.Key == UnitManager.instance.m_EducationalLevel)
                        {
                            qtyTecnico += keyValue.Value;
                            qtyTecnicoStudents += students[keyValue.Key];
                        }
                    }

                    float result = 0;
                    if (qtyElementar > 0)
                    {
                        result += ((qtyElementarStudents * 10f) / qtyElementar);
                    }
                    if (qtyMedio > 0)
                    {
                        result += ((qtyMedioStudents * 75f) / qtyMedio);
                    }
                    if (qtyTecnico > 0)
                    {
                        result += ((qtyTecnicoStudents * 25f) / qtyTecnico);
                    }

                    return result;
                }
            }

            public float Pollution
            {
                get { return pollution; }
            }

            /// <summary>
            /// Average of one happiness component per human. It gives 0 when there are no humans or
            /// the component was never recorded.
            /// </summary>
            public float this[Human.HappinessComponents hc]
            {
                get
                {

                    if (totalHuman == 0)
                    {
                        return 0;
                    }
                    if (!happinessComponents.ContainsKey(hc))
                    {
                        return 0;
                    }
                    return (float)happinessComponents[hc] / totalHuman;
                }
            }

            /// <summary>
            /// True when the given schooling level is listed among the missing schools.
            /// </summary>
            public bool this[Human.Schooling schooling]
            {
                get
                {
                    return missingSchools.Contains(schooling);
                }
            }

            /// <summary>
            /// Zeroes the counters and makes sure every enum key exists in the component and
            /// student dictionaries. Then it recalculates pollution from the current neighbour
            /// lists, so it must be called again after those lists change.
            /// </summary>
            public void Reset()
            {
                totalHuman = 0;
                waste = 0;
                totalHappiness = 0;
                missingSchools.Clear();
                foreach (Human.HappinessComponents hc in Enum.GetValues(typeof(Human.HappinessComponents)))
                {
                    if (!happinessComponents.ContainsKey(hc))
                    {
                        happinessComponents.Add(hc, 0);
                    }
                    else
                    {
                        happinessComponents[hc] = 0;
                    }
                }

                foreach (Human.Schooling schooling in Enum.GetValues(typeof(Human.Schooling)))
                {
                    if (students.ContainsKey(schooling))
                    {
                        students[schooling] = 0;
                    }
                    else
                    {
                        students.Add(schooling, 0);
                    }

                    if (totalStudents.ContainsKey(schooling))
                    {
                        totalStudents[schooling] = 0;
                    }
                    else
                    {
                        totalStudents.Add(schooling, 0);
                    }
                }

                CalcPollution();
            }

            /// <summary>
            /// Adds the owner's own group value, half of each neighbour's value, and a tenth of
            /// each neighbour's neighbour's value. Neighbour links are mutual, so the owner
            /// reappears among its neighbours' neighbours. For example, an Extraction owner (50)
            /// next to one Power building (10) gets 50 + 5 + 50/10 = 60.
            /// </summary>
            private void CalcPollution()
            {
                pollution = GetPollution(owner.m_Group);
                foreach (BaseUnit neighboor in owner.m_Neighboors)
                {
                    pollution += GetPollution(neighboor.m_Group) / 2;
                    //Next neighboors
                    foreach (BaseUnit nextNeighboor in neighboor.m_Neighboors)
                    {
                        pollution += GetPollution(nextNeighboor.m_Group)/10;
                    }
                }
            }

            /// <summary>
            /// Fixed pollution weight per building group; groups without a case give 0.
            /// </summary>
            private float GetPollution(UnitManager.GroupTypes groupType)
            {
                switch (groupType)
                {
                    case UnitManager.GroupTypes.Extraction:
                        return 50f;
                    case UnitManager.GroupTypes.Sanitary:
                        return 50f;
                    case UnitManager.GroupTypes.Power:
                        return 10f;
                    case UnitManager.GroupTypes.Ports:
                        return 10f;
                }

                return 0;
            }

            /// <summary>
            /// Counts one human into the totals. Its schooling level must already be a key in
            /// totalStudents, which Reset guarantees. A human counts as a student only when their
            /// school reference is set.
            /// </summary>
            public void AddHuman(Human human)
            {
                totalHuman++;
                foreach (Human.HappinessComponents hc in Enum.GetValues(typeof (Human.HappinessComponents)))
                {
                    if (!happinessComponents.ContainsKey(hc))
                    {
                        happinessComponents.Add(hc, human[hc]);
                    }
                    else
                    {
                        happinessComponents[hc] += human[hc];
                    }
                }

                totalHappiness += human.m_Happiness;
                totalStudents[human.m_Schooling]++;
                if (human.m_School != null)
                {
                    students[human.m_Schooling]++;
                }
            }
        }

        /// <summary>
        /// Raised in CreatingUnit on a short left click, with the positions computed by
        /// CalculateMousePositions.
        /// </summary>
        public event ClickEvent OnCreateUnitRequested;
        public event ClickEvent OnGhostMoved;
        public event ClickEvent OnGhostRotationRequested;

        /// <summary>
        /// Raised in Destroying on a short left click; the args carry the hovered cell and its
        /// pivot occupation, or null for an unoccupied cell.
        /// </summary>
        public event CellEvent OnDestroyUnitRequested;
        public event CellEvent OnDestroyerMoved;

        /// <summary>
        /// Central grid state: one entry per cell holding ground or any part of a building.
        /// Ground-only entries are removed when their ground goes; building footprint cells stay
        /// behind as Ground-typed entries.
        /// </summary>
        public Dictionary<Cell, Occupation> m_Occupations = new Dictionary<Cell, Occupation>();

        public class ClickEventArgs : EventArgs
        {
            public Vector3 m_Clicked;
            /// <summary>
            /// Snapped centre of the ghost's minimum-corner cell, as returned by GetCellCenter.
            /// </summary>
            public Vector3 m_NearPointSquare1;
            public Vector3 m_MeshCenter;

            public ClickEventArgs(Vector3 clicked, Vector3 nearPointSquare1, Vector3 meshCenter)
            {
                m_Clicked = clicked;
                m_NearPointSquare1 = nearPointSquare1;
                m_MeshCenter = meshCenter;
            }
        }

        public class CenterCellEventArgs : EventArgs
        {
            public Cell m_Cell;
            /// <summary>
            /// Occupation of the hovered cell's parent, that is, the cell that owns the building or
            /// ground.
            /// </summary>
            public Occupation m_PivotOccupation;

            public CenterCellEventArgs(Cell cell, Occupation pivOccupation)
            {
                m_Cell = cell;
                m_PivotOccupation = pivOccupation;
            }
        }

        public delegate void ClickEvent(object sender, ClickEventArgs e);

        public delegate void CellEvent(object sender, CenterCellEventArgs e);

        /// <summary>
        /// Takes the main camera, then the managers from this object or its parents; Update relies
        /// on all four being present.
        /// </summary>
        private void Awake()
        {
            m_Camera = Camera.main;
            m_GameManager = GetComponentInParent<GameManager>();
            m_UnitManager = GetComponentInParent<UnitManager>();
            m_InfoManager = GetComponentInParent<UnitInfoManager>();
        }

        void Update()
        {
            if (enabled == false)
                return;

            // Skips world interaction while the pointer is over a UI element, so clicks on panels
            // do not also act on the grid.
            if (EventSystem.current.IsPointerOverGameObject())
                return;

            Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo))
            {
                int x, z;
                GameManager.GameStates gameState = m_GameManager.GetGameState();
                Cell colCell;
                //Selecting
                switch (gameState)
                {
                    // A building collider gives its plot's own cell; any other hit is snapped to
                    // the nearest cell by rounding the hit point divided by CELL_SIZE.
                    case GameManager.GameStates.Playing:
                        BuildingColliderScript script = hitInfo.collider.GetComponent<BuildingColliderScript>();
                        if (script != null)
                        {
                            colCell = script.GetPlotData()._cellData;
                        }
                        else
                        {
                            x = Mathf.RoundToInt(hitInfo.point.x/CELL_SIZE);
                            z = Mathf.RoundToInt(hitInfo.point.z/CELL_SIZE);
                            colCell = new Cell(x, z);
                        }
                        if (m_LastCellSetted == false || (object) m_LastCellFound != (object) colCell)
                        {
                            m_LastCellFound = colCell;
                            if (script != null)
                            {
                                m_LastPlotDataFound = script.GetPlotData();
                            }
                        }
                        m_LastCellSetted = true;

                        if (Input.GetMouseButtonDown(UnityDefs.MOUSE_LEFT_BUTTON))//Pointer down
                        {
                            // A left press on an occupied cell opens the info panel for the
                            // building, or for the ground when no building stands there.
                            if (m_Occupations.ContainsKey(colCell))
                            {
                                Occupation occupation = m_Occupations[colCell];
                                m_InfoManager.Show(occupation.m_Building ?? occupation.m_Ground);
                            }

                        }

                        // Leaving building colliders clears the white highlight of the plot
                        // hovered before.
                        if (script == null && m_LastPlotDataFound != null)
                        {
                            m_LastPlotDataFound.HighlightOff(Color.white);
                            m_LastPlotDataFound = null;
                        }
                        break;
                    case GameManager.GameStates.CreatingUnit:
                        GhostUnit ghost = m_UnitManager.m_Ghost;
                        Vector3 clicked, realSquare1, meshPosition;
                        // Only a release whose screen distance from the press is under the drag
                        // threshold counts as a click. Longer movements are treated as camera
                        // drags and ignored.
                        CalculateMousePositions(ghost, hitInfo.point, out clicked, out realSquare1, out meshPosition);
                        if (Input.GetMouseButtonUp(UnityDefs.MOUSE_LEFT_BUTTON))
                        {
                            if (Vector2.Distance(_cameraManager.triggerEventUnit.mouseOrigin, Input.mousePosition) < _cameraManager.triggerEventUnit.thresholdDistanceForRegisteringDrag)
                            {
                                OnCreateUnitRequested?.Invoke(this, new ClickEventArgs(clicked, realSquare1, meshPosition));
                            }
                        }
                        if (Input.GetMouseButtonUp(UnityDefs.MOUSE_RIGHT_BUTTON))
                        {
                            if (Vector2.Distance(_cameraManager.triggerEventUnit.mouseOrigin, Input.mousePosition) < _cameraManager.triggerEventUnit.thresholdDistanceForRegisteringDrag)
                                OnGhostRotationRequested?.Invoke(this, new ClickEventArgs(clicked, realSquare1, meshPosition));

                        }
                        else
                        {
                            // The else belongs to the right-button check, so every frame without a
                            // right release, including a left-click frame, asks for a ghost move.
                            RequestMoveGhost(clicked, realSquare1, meshPosition);
                        }

                        break;
                    case GameManager.GameStates.Destroying:
                        {
                            Cell cell;
                        
                            // The cell is resolved the same way as in Playing: from the plot's own
                            // cell, or by snapping the hit point.
                            BuildingColliderScript colliderScript = hitInfo.collider.GetComponent<BuildingColliderScript>();
                            if (colliderScript != null)
                            {
                                cell = colliderScript.GetPlotData()._cellData;
                            }
                            else
                            {
                                cell = V3toV2Int(GetCellCenter(hitInfo.point));
                            }

                            if (Input.GetMouseButtonUp(UnityDefs.MOUSE_LEFT_BUTTON))
                            {
                                if (Vector2.Distance(_cameraManager.triggerEventUnit.mouseOrigin, Input.mousePosition) < _cameraManager.triggerEventUnit.thresholdDistanceForRegisteringDrag)
                                {
                                    if (OnDestroyUnitRequested != null)
                                    {
                                        Debug.LogWarning(hitInfo.transform.name);
                                        // The pivot is found through the hovered cell's
                                        // m_ParentLink, so that link must itself be a key in
                                        // m_Occupations or the lookup throws.
                                        OnDestroyUnitRequested(this, new CenterCellEventArgs(cell, m_Occupations.ContainsKey(cell) ? m_Occupations[m_Occupations[cell].m_ParentLink] : null));
                                    }
                                }
                            }
                            else
                            {
                                if (OnDestroyerMoved != null)
                                {
                                    //Cell had changed?
                                    if (colliderScript != null)
                                    {
                                        // When the hovered plot changes, the old plot loses its
                                        // red highlight and the new one gets it, unless its
                                        // outline was already on.
                                        if (m_LastPlotSetted == false || m_LastPlotDataFound != colliderScript.GetPlotData())
                                        {
                                            if (m_LastPlotDataFound != null)
                                            {
                                                m_LastPlotDataFound.HighlightOff(Color.red);
                                            }
                                            m_LastPlotDataFound = colliderScript.GetPlotData();
                                            if (m_LastPlotDataFound.outLineScript.enabled == false)
                                            {
                                               currentlySelectedPlotForDestruction = m_LastPlotDataFound;
                                                m_LastPlotDataFound.HighlightOn(Color.red, 8f);
                                            }
                                        }
                                        m_LastPlotSetted = true;
                                    }
                                    //Cell had changed?
                                    if (m_LastCellSetted == false || (object)m_LastCellFound != (object)cell)
                                    {
                                        m_LastCellFound = cell;

                                        if (colliderScript != null)
                                        {
                                            m_LastPlotDataFound = colliderScript.GetPlotData();
                                        }

                                        OnDestroyerMoved(this, new CenterCellEventArgs(cell, m_Occupations.ContainsKey(cell) ? m_Occupations[m_Occupations[cell].m_ParentLink] : null));
                                    }
                                    m_LastCellSetted = true;
                                }
                            }
                        
                            // Once the mouse is off building colliders, the remaining red
                            // highlight is removed and the remembered plot is forgotten.
                            if (colliderScript == null && m_LastPlotDataFound != null)
                            {
                                m_LastPlotDataFound.HighlightOff(Color.red);
                                m_LastPlotDataFound = null;
                            }
                            
                            break;
                        }
                    default:
                        break;
                }
            }
            // The G key dumps the occupation table to the log in any game state, even when the
            // raycast hit nothing.
            if (Input.GetKeyDown(KeyCode.G))
            {
                PrintStatus();
            }
        }

        /// <summary>
        /// Logs one line per occupied cell with the building's unit type and id, or an empty text
        /// when the cell holds only ground.
        /// </summary>
        public void PrintStatus()
        {
            Debug.Log("START==========\n");
            foreach (KeyValuePair<Cell, Occupation> occupation in m_Occupations)
            {
                Debug.LogFormat("Cell ({0},{1}): {2}\n", occupation.Key.x, occupation.Key.z, occupation.Value.m_Building == null ? "" : $"{occupation.Value.m_Building.m_UnitType.ToString()} {occupation.Value.m_Building.m_Oid}");
            }
            Debug.Log("===========END\n");
        }

        /// <summary>
        /// Does nothing when no listener is attached. Otherwise it raises OnGhostMoved when the
        /// snapped minimum-corner cell is not the last remembered one, or when nothing was
        /// remembered since the last state sync.
        /// </summary>
        private void RequestMoveGhost(Vector3 clicked, Vector3 realSquare1, Vector3 meshPosition)
        {
            if (OnGhostMoved != null)
            {
                Cell clickedCell = V3toV2Int(realSquare1);
                if (m_LastCellSetted == false || (object)m_LastCellFound != (object)clickedCell)
                {
                    m_LastCellFound = clickedCell;
                    OnGhostMoved(this, new ClickEventArgs(clicked, realSquare1, meshPosition));
                }
                m_LastCellSetted = true;
            }
        }

        /// <summary>
        /// Treats the hit point as the ghost's centre. It shifts back by half the footprint minus
        /// one cell, snaps that point to a cell centre, then shifts forward again for the mesh. For
        /// example, with adjusted size (3,2) and a hit at (17,0,8): the shift gives (12, 5.5),
        /// which snaps to (10,0,5), and the mesh lands at (15, 0, 7.5). The mesh y becomes 0.1 when
        /// the corner cell is already occupied.
        /// </summary>
        public void CalculateMousePositions(GhostUnit ghost, Vector3 hitInfoPoint, out Vector3 clicked, out Vector3 realSquare1, out Vector3 meshPosition)
        {
            clicked = hitInfoPoint;
            float newx = clicked.x - ((ghost.GetAjustedSize().x - 1) * CELL_SIZE / 2);
            float newz = clicked.z - ((ghost.GetAjustedSize().y - 1) * CELL_SIZE / 2);

            Vector3 placePosition = new Vector3(newx, clicked.y, newz);

            realSquare1 = GetCellCenter(placePosition);


            newx = realSquare1.x + ((ghost.GetAjustedSize().x - 1) * CELL_SIZE / 2);
            newz = realSquare1.z + ((ghost.GetAjustedSize().y - 1) * CELL_SIZE / 2);
            meshPosition = new Vector3(newx, clicked.y, newz);

            Cell cell = V3toV2Int(realSquare1);
            if (m_Occupations.ContainsKey(cell))
            {
                meshPosition.y = 0.1f;
            }
        }

        /// <summary>
        /// Rounds each axis to the nearest multiple of CELL_SIZE and flattens y to 0; for example
        /// (12,3,13) gives (10,0,15). Mathf.RoundToInt sends exact halves to the even integer.
        /// </summary>
        public Vector3 GetCellCenter(Vector3 point)
        {
            float roundx = Mathf.RoundToInt(point.x / CELL_SIZE) * CELL_SIZE;
            float roundz = Mathf.RoundToInt(point.z / CELL_SIZE) * CELL_SIZE;

            return new Vector3(roundx, 0, roundz);
        }


        /// <summary>
        /// Same rounding as GetCellCenter but yields the integer cell; for example (12,0,-3) gives
        /// Cell(2,-1).
        /// </summary>
        public static Cell V3toV2Int(Vector3 position)
        {
            int x = Mathf.RoundToInt(position.x / CELL_SIZE);
            int z = Mathf.RoundToInt(position.z / CELL_SIZE);
            return new Cell(x, z);
        }

        /// <summary>
        /// The parentCell argument is the parent (minimum x, z) cell. x and y give the footprint in
        /// cells, extending in the +x and +z directions. Ground only marks its own cell and does
        /// not change m_UnitType; a building marks every footprint cell and then links neighbours.
        /// </summary>
        public void UpdateOccupation(Cell parentCell, BaseUnit bu, UnitManager.UnitTypes unitType, int x, int y)
        {
            Cell cell;
            if (!m_Occupations.ContainsKey(parentCell))
            {
                m_Occupations.Add(parentCell, new Occupation());
            }

            // The parent cell always points to itself, which is how the pivot lookups in Update
            // find the owning entry.
            m_Occupations[parentCell].m_ParentLink = parentCell;

            if (unitType == UnitManager.UnitTypes.Ground)
            {
                m_Occupations[parentCell].m_Ground = (GroundUnit)bu;
            }
            else
            {
                m_Occupations[parentCell].m_Building = bu;
                m_Occupations[parentCell].m_UnitType = unitType;
                //Ocupa todas as posições lincadas ao building
                List<Cell> linked = new List<Cell>();
                linked.Add(parentCell);
                for (int i = 0; i < x; i++)
                {
                    for (int j = 0; j < y; j++)
                    {
                        // The parent cell (0,0 offset) is already added and configured above, so
                        // the loop only creates and links the other footprint cells.
                        if (!(i == 0 && j == 0))
                        {
                            cell = new Cell(parentCell.x + i, parentCell.z + j);
                            if (!m_Occupations.ContainsKey(cell))
                            {
                                m_Occupations.Add(cell, new Occupation());
                            }

                                if (!m_Occupations[parentCell].m_LinkedCells.Contains(cell))
                                {
                                    m_Occupations[parentCell].m_LinkedCells.Add(cell);
                                }

                                m_Occupations[cell].m_ParentLink = parentCell;
                                m_Occupations[cell].m_UnitType = unitType;
                                //use parent height
                                m_Occupations[cell].m_Height = m_Occupations[parentCell].m_Height;
                                m_Occupations[cell].m_Building = bu;
                                linked.Add(cell);
                            
                        }
                    }
                }

                // The full footprint, parent included, is passed on so cells of the building
                // itself are not taken as neighbours.
                SetNeighboors(bu, linked);
            }
        }

        /// <summary>
        /// Gathers every occupied cell that touches the footprint from outside, then links this
        /// building and each distinct other building found there in both directions. Buildings are
        /// compared by m_Oid, so the same building never appears twice in a list.
        /// </summary>
        private void SetNeighboors(BaseUnit bu, List<Cell> linked)
        {
            List<Cell> toTest = new List<Cell>();
            foreach (Cell cell in linked)
            {
                foreach (Cell neigboor in GetNeighboors(cell))
                {
                    if (!linked.Contains(neigboor))
                    {
                        toTest.Add(neigboor);
                    }
                }    
            }

            //detect valid neigboors and link
            foreach (Cell cell in toTest)
            {
                if (m_Occupations.ContainsKey(cell) && m_Occupations[cell].m_Building != null && m_Occupations[cell].m_Building.m_Oid != bu.m_Oid && !bu.m_Neighboors.Contains(m_Occupations[cell].m_Building)){
                    bu.m_Neighboors.Add(m_Occupations[cell].m_Building);
                    m_Occupations[cell].m_Building.m_Neighboors.Add(bu);
                }
            }
        }

        /// <summary>
        /// Removes the top layer of a cell: the building if one is recorded there, otherwise the
        /// ground. The cell must hold one of them, since the unit's adjusted size is read right
        /// away. The removed unit is returned, or null when the cell has no entry.
        /// </summary>
        public BaseUnit RemoveOccupationLayer(Cell parentCell)
        {
            if (!m_Occupations.ContainsKey(parentCell))
            {
                return null;
            }

            bool isGround = m_Occupations[parentCell].m_Building == null;
            BaseUnit unit = isGround ? m_Occupations[parentCell].m_Ground : m_Occupations[parentCell].m_Building;
            Occupation occupation = m_Occupations[parentCell];
            //Subtract height
            occupation.m_Height -= unit.GetAjustedSize().y;

            // The building is unlinked from all its neighbours on both sides before its cells are
            // released, so no neighbour list keeps a reference to it.
            if (!isGround)//not ground, then is structure
            {
                // Remove neighboors
                foreach (BaseUnit neighboor in unit.m_Neighboors)
                {
                    neighboor.m_Neighboors.Remove(unit);
                }
                unit.m_Neighboors.Clear();

                occupation.m_Building = null;
                occupation.m_ParentLink = parentCell;
                

                RemoveSubOccupationLayer(occupation);
                
                
            }
            else
            {
                m_Occupations[parentCell].m_Ground = null;
            }

            //detruct base cell
            if (isGround)
            {
                m_Occupations.Remove(parentCell);
            }
            else
            {
                m_Occupations[parentCell].m_UnitType = UnitManager.UnitTypes.Ground;
            }


            return unit;
        }

        /// <summary>
        /// Turns each footprint cell of a removed building back into a standalone Ground cell that
        /// parents itself and takes the parent's height, then forgets the footprint list.
        /// </summary>
        private void RemoveSubOccupationLayer(Occupation occupation)
        {
            //Destruct linked cells
            foreach (Cell cell in occupation.m_LinkedCells)
            {
                Occupation linkedOccupation = m_Occupations[cell];
                linkedOccupation.m_Building = null;
                linkedOccupation.m_ParentLink = cell;
                //use parent height
                linkedOccupation.m_Height = occupation.m_Height;
                linkedOccupation.m_UnitType = UnitManager.UnitTypes.Ground;
            }
            occupation.m_LinkedCells.Clear();
        }

        public bool IsEmpty(Vector3 position)
        {
            return IsEmpty(V3toV2Int(position));
        }

        /// <summary>
        /// A cell counts as empty without an entry or without ground, so a building cell lacking
        /// ground still reads as empty.
        /// </summary>
        public bool IsEmpty(Cell cell)
        {
            return !m_Occupations.ContainsKey(cell) || !m_Occupations[cell].m_HasGround;
        }

        /// <summary>
        /// True as soon as any cell of the x by z footprint, starting at the position's cell, is
        /// empty. A zero-sized footprint gives false.
        /// </summary>
        public bool HasEmpty(Vector3 position, int x, int z)
        {
            Cell parentCell = V3toV2Int(position);
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < z; j++)
                {
                    Cell cell = new Cell(parentCell.x + i, parentCell.z + j);
                    if (IsEmpty(cell))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when every footprint cell has ground and no building; a zero-sized footprint
        /// gives true.
        /// </summary>
        public bool HasGroundOnly(Vector3 position, int x, int z)
        {
            Cell parentCell = V3toV2Int(position);
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < z; j++)
                {
                    Cell cell = new Cell(parentCell.x + i, parentCell.z + j);
                    if (IsEmpty(cell) || !m_Occupations[cell].m_HasGround)
                    {
                        return false;
                    }
                    if (m_Occupations[cell].m_Building != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same test as HasGroundOnly, plus every ground unit must be in the Ready state.
        /// </summary>
        public bool IsGroundReady(Vector3 position, int x, int z)
        {
            Cell parentCell = V3toV2Int(position);
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < z; j++)
                {
                    Cell cell = new Cell(parentCell.x + i, parentCell.z + j);
                    if (IsEmpty(cell) || !m_Occupations[cell].m_HasGround)
                    {
                        return false;
                    }
                    if (m_Occupations[cell].m_Building != null)
                    {
                        return false;
                    }
                    if (m_Occupations[cell].m_Ground.m_CurrentState != BaseUnit.UnitStates.Ready)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks only the four side-sharing cells of the position's cell, not the diagonals.
        /// </summary>
        public bool HasGroundAround(Vector3 position)
        {
            Cell cell = V3toV2Int(position);
            return !IsEmpty(new Cell(cell.x - 1, cell.z)) || !IsEmpty(new Cell(cell.x + 1, cell.z)) || !IsEmpty(new Cell(cell.x, cell.z - 1)) || !IsEmpty(new Cell(cell.x, cell.z + 1));
        }

        /// <summary>
        /// Returns the side-sharing cells that have an entry in m_Occupations, in the order +z, -z,
        /// +x, -x.
        /// </summary>
        public List<Cell> GetNeighboors(Cell cell)
        {
            List<Cell> result = new List<Cell>();
            if (m_Occupations.ContainsKey(new Cell(cell.x, cell.z + 1)))
            {
                result.Add(new Cell(cell.x, cell.z + 1));
            }
            if (m_Occupations.ContainsKey(new Cell(cell.x, cell.z - 1)))
            {
                result.Add(new Cell(cell.x, cell.z - 1));
            }
            if (m_Occupations.ContainsKey(new Cell(cell.x + 1, cell.z)))
            {
                result.Add(new Cell(cell.x + 1, cell.z));
            }
            if (m_Occupations.ContainsKey(new Cell(cell.x - 1, cell.z)))
            {
                result.Add(new Cell(cell.x - 1, cell.z));
            }
            return result;
        }

        /// <summary>
        /// Depth-first search over occupied cells that succeeds once the current cell is next to
        /// the target, so the target itself need not be occupied. The caller's invalid list is
        /// filled with every cell visited, so pass a fresh list for each query.
        /// </summary>
        public bool HasPath(Cell from, Cell to, List<Cell> invalid)
        {
            if (AreNeighboors(from, to))
            {
                return true;
            }
            invalid.Add(from);//Avoid back
            foreach (Cell cell in GetNeighboors(from))
            {
                if (!invalid.Contains(cell))
                {
                    if (HasPath(cell, to, invalid))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only for cells sharing a side; diagonal cells and a cell compared with itself give
        /// false.
        /// </summary>
        public bool AreNeighboors(Cell v1, Cell v2)
        {
            return (v1.x == v2.x && Mathf.Abs(v1.z - v2.z) == 1) || (v1.z == v2.z && Mathf.Abs(v1.x - v2.x) == 1);
        }

        /// <summary>
        /// Forces the next hovered cell to count as new after any state change, so move events fire
        /// again at once.
        /// </summary>
        public void SyncGameState(GameManager.GameStates gameState)
        {
            m_LastCellSetted = false;
        }

        /// <summary>
        /// Rebuilds one cell's entry from saved data. Linked cells are appended rather than
        /// replaced, so each cell is expected once per load. Every non-empty unit id must be a key
        /// in units, or the lookup throws.
        /// </summary>
        public void Restore(Cell cell, GridOccupationPtr occupationPtr, Dictionary<Guid, BaseUnit> units)
        {
            if (!m_Occupations.ContainsKey(cell))
            {
                m_Occupations.Add(cell, new Occupation());
            }
            m_Occupations[cell].m_Height = occupationPtr.m_Height;
            m_Occupations[cell].m_LinkedCells.AddRange(occupationPtr.m_LinkedCells);
            m_Occupations[cell].m_ParentLink = occupationPtr.m_ParentLink;
            m_Occupations[cell].m_UnitType = occupationPtr.m_UnitType;
            if (occupationPtr.m_Ground != Guid.Empty)
            {
                m_Occupations[cell].m_Ground = (GroundUnit)units[occupationPtr.m_Ground];
            }
            if (occupationPtr.m_Building != Guid.Empty)
            {
                m_Occupations[cell].m_Building = units[occupationPtr.m_Building];
            }
        }
    }
}
