/*
 * Manages a unit drawn as one game object. Each rebuild destroys the previous object, requests a
 * Full prefab for the new stage and level, activates and positions it, and plays its sound for
 * some stages. The height comes only from the single-floor height settings for the type and level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    public abstract class SingleFloorUnit : BaseUnit
    {
        /// <summary>
        /// This is the only visual piece; _doMove and Play dereference it, so they need a built
        /// instance.
        /// </summary>
        public GameObject m_Instance = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public SingleFloorUnit(LorroVel.nStations.Controllers.UnitManager.UnitTypes unitType,
                Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState,
                LorroVel.nStations.Controllers.UnitManager.GroupTypes group = LorroVel.nStations.Controllers.UnitManager.GroupTypes.Others,
                int steps = 100) : base(unitType, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, group, steps)
        {
        }

        public override float m_Height { get => DefaultUnitSettings.GetInstance().m_SingleFloorHeightSettings[m_UnitType][m_Level]; }

        /// <summary>
        /// Destroys game objects and erases object references.
        /// </summary>
        public override void RemovePreviousInstances()
        {
            // The reference itself stays set; CreateNewInstances overwrites it right after this
            // call.
            Destroy(m_Instance);
        }

        /// <summary>
        /// Implementation of the Create logic.
        /// </summary>
        public override void CreateNewInstances(Stages newStage)
        {
            // Only the level-up flag is cleared here, since this class has no floor flag.
            SetCanLevelUp(false);

            RemovePreviousInstances();

            // The same Full part is requested for every stage; the stage and level are passed
            // along so the request can choose the model.
            m_Instance = RequestGameObject(PrefabParts.Full, newStage, m_Level);
            m_Instance.SetActive(true);
            // Positioning follows activation, and _doMove relies on m_Instance having just been
            // assigned.
            Move(m_Position);

            // Sound plays only for Done, Landing, Red and Blue; TakeOff, LevelUp and the other
            // stages stay silent.
            if (newStage == Stages.Done || newStage == Stages.Landing || newStage == Stages.Red || newStage == Stages.Blue)
            {
                Play();
            }
        }

        /// <summary>
        /// Sets the gameobject(s) position based on m_Position.
        /// </summary>
        protected override void _doMove()
        {
            m_Instance.transform.position = m_Position;
        }

        /// <summary>
        /// Implementation of the destroy logic.
        /// </summary>
        protected override void _doDestroy()
        {
            Destroy(m_Instance);
        }

        /// <summary>
        /// Play the main game object sound (if it has an audio source).
        /// </summary>
        public void Play()
        {
            // Looks through the instance and its children for an AudioSource and applies the
            // current effects volume before playing; with no source, nothing plays.
            var audio = m_Instance.GetComponentInChildren<AudioSource>();
            if (audio != null)
            {
                audio.volume = LorroVel.nStations.DataManagement.Preferences.GetInstance().m_FxSoundVolume;
                audio.Play();
            }
        }
    }
}
