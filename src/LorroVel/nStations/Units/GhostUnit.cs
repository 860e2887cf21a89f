/*
 * Placement preview built from two full-prefab instances, one for the red stage and one for the
 * blue stage, with exactly one of them shown at a time. The constructor requests both instances
 * and shows blue. ChangedColor swaps visibility whenever the allowed flag flips. Moving or
 * destroying the ghost applies to both instances together.
 */
using UnityEngine;
using LorroVel.nStations.Controllers;
using System.Collections.Generic;

namespace LorroVel.nStations.Units
{
    public class GhostUnit : absUnit
    {
        private GameObject m_Red;
        private GameObject m_Blue;
        /// <summary>
        /// Starts false, which is why the constructor's ChangedColor(true) gets past the early
        /// return and sets up visibility.
        /// </summary>
        private bool m_Allowed;

        public GhostUnit(
            UnitManager.UnitTypes unitType,
            List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction
        ) : base(
                unitType,
                uiPathKeys,
                onRequestGameObject,
                onRequestGameObjectDestruction
            )
        {
            if (onRequestGameObject != null)
            {
                RequestGameObjectArgs requestGameObjectArgs = new RequestGameObjectArgs(
                        PrefabParts.Full, Stages.Red
                );
                onRequestGameObject(this, requestGameObjectArgs);
                // The handler is invoked synchronously and leaves the created instance in the
                // args, so the instance can be read back right after the call.
                m_Red = requestGameObjectArgs.m_Instance;

                RequestGameObjectArgs requestGameObjectArgsB = new RequestGameObjectArgs(
                        PrefabParts.Full, Stages.Blue
                );
                onRequestGameObject(this, requestGameObjectArgsB);
                m_Blue = requestGameObjectArgsB.m_Instance;

                this.ChangedColor(true);
            }
        }

        protected override void _doMove()
        {
            m_Red.transform.position = m_Position;
            m_Blue.transform.position = m_Position;
        }

        protected override void _doDestroy()
        {
            Destroy(m_Red, m_Blue);
        }

        public void ChangedColor(bool allowed)
        {
            // Repeated calls with the same value return early, so callers can call this often
            // without toggling the objects.
            if (allowed == m_Allowed) return;
            m_Blue.SetActive(allowed);
            m_Red.SetActive(!allowed);
            m_Allowed = allowed;
        }
    }
}
