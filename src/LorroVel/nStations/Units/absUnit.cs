/*
 * Abstract base for station units that stores placement, unit type and UI path, takes its default
 * size from DefaultUnitSettings, and reports that size adjusted for rotation. Scene work goes out
 * through two events: one asks a handler to supply a GameObject for a prefab part, stage and
 * level, and the other hands GameObjects over for destruction. Public Move and Destroy do the
 * shared bookkeeping, then call the abstract _doMove and _doDestroy that subclasses implement.
 */
using System;
using System.Collections.Generic;
using LorroVel.nStations.Controllers;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public abstract class absUnit
    {
        public Vector3 m_Position;
        public GridManager.Cell m_CellPosition;
        public UnitManager.UnitTypes m_UnitType;
        public List<int> m_UIPath_Keys;
        public DefaultUnitSettings.UnitSettings m_Settings;

        public enum Rotations
        {
            Normal, Once, Twice, Last
        }
        public Rotations m_Rotation;
        protected Vector2Int m_Size;            //The default size of this unit
        public Vector2Int GetAjustedSize()      // Returns the size of the unit according to the rotation
        {
            // Even values (Normal, Twice) keep the default size, while odd values (Once, Last)
            // swap width and depth, so a 2x3 unit turned Once occupies 3x2.
            if ((int)m_Rotation % 2 == 0)
                return m_Size;
            return new Vector2Int(m_Size.y, m_Size.x);
        }

        public absUnit(UnitManager.UnitTypes unitType, List<int> uiPath,
                                    EventHandler<RequestGameObjectArgs> onRequestGameObject,
                                    EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction)
        {
            m_UnitType = unitType;
            m_UIPath_Keys = uiPath;
            // The size is read once, at construction, so changing the settings later does not
            // resize an existing unit.
            m_Size = DefaultUnitSettings.GetInstance().m_UnitSettings[unitType].m_Size;

            OnRequestGameObject = onRequestGameObject;
            OnRequestGameObjectDestruction = onRequestGameObjectDestruction;

            // Holds a default cell until Move computes the real one.
            m_CellPosition = new GridManager.Cell();
        }

        public event EventHandler<RequestGameObjectArgs> OnRequestGameObject;   // the event you use to signal that you have to return a game object
        public class RequestGameObjectArgs : EventArgs                          // the event object with that information
        {
            /// <summary>
            /// Level defaults to 1 when it is not given.
            /// </summary>
            public RequestGameObjectArgs(PrefabParts part, Stages stage)
                : this(part, stage, 1) { }

            public RequestGameObjectArgs(PrefabParts part, Stages stage, int level)
            {
                m_Part = part;
                m_Level = level;
                m_Stage = stage;
            }

            public PrefabParts m_Part { get; set; }

            public GameObject m_Instance { get; set; }
            public int m_Level { get; set; }
            public Stages m_Stage { get; set; }
        }
        public enum PrefabParts
        {
            Full, Base, Floor, Top
        }


        public event EventHandler<RequestDestroyArgs> OnRequestGameObjectDestruction;
        // Calls the destroy event with all game objects to destroy
        protected void Destroy(params GameObject[] args)
        {
            // With no subscriber nothing happens, since this method only reports the objects and
            // does not destroy them itself.
            OnRequestGameObjectDestruction?.Invoke(this, new RequestDestroyArgs(args));
        }
        public class RequestDestroyArgs : EventArgs
        {
            public RequestDestroyArgs(params GameObject[] gos)
            {
                m_GoToDestroy = new List<GameObject>();

                foreach (var go in gos)
                    m_GoToDestroy.Add(go);
            }

            public List<GameObject> m_GoToDestroy { get; set; }
        }
        // The Main destroy function
        public void Destroy() { _doDestroy(); }
        protected abstract void _doDestroy();


        // The Main move function
        public void Move(Vector3 position)
        {
            m_Position = position;
            // The cell is position.x and position.z divided by CELL_SIZE and rounded to the
            // nearest integer, ignoring height; a quotient of 2.6 gives cell 3. Both fields are
            // set before _doMove, so the subclass sees the new placement.
            m_CellPosition = new GridManager.Cell(Mathf.RoundToInt(position.x / GridManager.CELL_SIZE), Mathf.RoundToInt(position.z / GridManager.CELL_SIZE));

            _doMove();
        }
        protected abstract void _doMove();


        // Request a game object
        public GameObject RequestGameObject(PrefabParts part, Stages stage, int level)
        {
            RequestGameObjectArgs args = new RequestGameObjectArgs(part, stage, level);
            OnRequestGameObject?.Invoke(this, args);

            // If no handler is attached, or the handler leaves m_Instance null, an empty
            // GameObject is created, so callers never receive null.
            return args.m_Instance ?? new GameObject();
        }

        public enum Stages
        {
            /// <summary>
            /// None is -1 so that the remaining stages are numbered from 0.
            /// </summary>
            None = -1,
            Landing, Done, LevelUp, LevelDown, TakeOff,
            Red, Blue, AddingFloor, RemovingFloor
        }
    }
}
