using LorroVel.nStations.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVel.nStations.Units
{
    /// <summary>
    /// Single-floor food facility that turns colony ingredients into stored products each
    /// production round.
    /// </summary>
    public class ProductionUnit : SingleFloorUnit
    {
        /// <summary>
        /// Different types of food this unit can produce.
        /// </summary>
        public enum ProductTypes
        {
            Grains = 0,
            Meat = 1,
            Milk = 2
        }

        /// <summary>
        /// A ProductionUnit can be in any of these states according to the last iteration.
        /// </summary>
        public enum ProductionStates
        {
            OK = 0, // The ProductionUnit had enough ingredients to produce all its food.
            NotEnoughIngredients = 1, // The ProductionUnit didn't have enough ingredients to produce all its food.
            NoIngredients = 2, // The ProductionUnit had no ingredients to produce food.
            StorageIsFull = 3 // The ProductionUnit does not have storage capacity to produce the food.
        }

        /// <summary>
        /// The number of each ingredient in the production table.
        /// </summary>
        DefaultUnitSettings.ProductionSettings m_ProductionSettings { get; set; }
        /// <summary>
        /// The state of the last round of production.
        /// </summary>
        public ProductionStates m_CurrentProductionState { get; set; }

        /// <summary>
        /// The stocked resources.
        /// </summary>
        public DefaultUnitSettings.ProductionSettings.Ingredients m_Storage { get; set; }

        /// <summary>
        /// The new ingredients and products in the current round of production.
        /// </summary>
        DefaultUnitSettings.ProductionSettings.Ingredients m_WorkTable { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProductionUnit(LorroVel.nStations.Controllers.UnitManager.UnitTypes unitType,
                Vector3 destination,
                Vector3 origin,
                List<int> uiPathKeys,
                System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
                System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
                System.EventHandler<StateChangeArgs> onChangingState,
                System.EventHandler<StateChangeArgs> onChangedState) : base(unitType, destination, origin, uiPathKeys, onRequestGameObject, onRequestGameObjectDestruction, onChangingState, onChangedState, LorroVel.nStations.Controllers.UnitManager.GroupTypes.Production, 100)
        {
            m_ProductionSettings = DefaultUnitSettings.GetInstance().m_ProductionSettings[unitType];

            // The work table holds one slot for every ingredient and every product, so Produce can
            // index either without adding keys.
            m_WorkTable = new DefaultUnitSettings.ProductionSettings.Ingredients();
            foreach (ProductTypes item in m_ProductionSettings.m_Ingredients.Keys)
            {
                m_WorkTable.Add(item, 0);
            }

            foreach (ProductTypes item in m_ProductionSettings.m_Production.Keys)
            {
                m_WorkTable.Add(item, 0);
            }

            // Storage holds only products, starting at zero.
            m_Storage = new DefaultUnitSettings.ProductionSettings.Ingredients();
            foreach (ProductTypes item in m_ProductionSettings.m_Production.Keys)
            {
                m_Storage.Add(item, 0);
            }

            m_CurrentProductionState = ProductionStates.OK;
        }

        /// <summary>
        /// Storage capacity of food.
        /// </summary>
        public int m_CurrentStorageCapacity { get => Mathf.RoundToInt(m_ProductionSettings.m_StorageSize * m_OpFactor); }

        /// <summary>
        /// Number of food points in the storage.
        /// </summary>
        public int m_FoodPoints
        {
            get
            {
                var sum = 0;
                foreach (var item in m_Storage)
                {
                    // Each product is worth its enum value plus one point. For example, 2 grains
                    // and 1 milk give 2 * 1 + 1 * 3 = 5.
                    sum += (((int)item.Key) + 1) * item.Value;
                }

                return sum;
            }
        }

        /// <summary>
        /// Retrieve a piece of food for immediate consumption.
        /// </summary>
        /// <param name="max">The amount of food points that can be consumed.</param>
        /// <returns>The amount of food points the storage got rid off.</returns>
        public int EatPiece(int max)
        {
            var ret = 0;
            lock (m_Storage)
            {
                // Products are tried from cheapest to dearest, taking at most one of each. The
                // loop stops at the first one that would take the total past max.
                foreach (ProductTypes item in System.Enum.GetValues(typeof(ProductTypes)))
                {
                    int value = (int)item + 1;
                    if (ret + value > max)
                    {
                        break;
                    }

                    if (!m_Storage.ContainsKey(item) || m_Storage[item] < 1)
                    {
                        continue;
                    }

                    m_Storage[item] -= 1;
                    ret += value;
                }
            }

            return ret;
        }

        /// <summary>
        /// Total occupation of processed goods in storage.
        /// </summary>
        public int m_TotalOccupation
        {
            get
            {
                var sum = 0;
                foreach (var value in m_Storage.Values)
                {
                    sum += value;
                }

                return sum;
            }
        }

        /// <summary>
        /// Converts the available ingredients into processed goods and stocks them. The amount produced
        /// is limited by the available ingredients and is proportional to the operation factor.
        /// </summary>
        public void Produce(UnitManager unitManager)
        {
            // Once storage is at or over capacity, nothing is produced or consumed.
            if (m_TotalOccupation >= m_CurrentStorageCapacity)
            {
                m_CurrentProductionState = ProductionStates.StorageIsFull;
                return;
            }

            var newState = ProductionStates.OK;

            lock (m_WorkTable)
            {
                m_WorkTable.Reset();
                // lastMax is a percentage, and 100 means full production.
                var lastMax = 100f;

                // Check how much we can produce and hold
                foreach (var item in m_ProductionSettings.m_Ingredients)
                {
                    var available = unitManager.GetAvailableIngredients(item.Key);
                    // One ingredient at zero stops the round, and nothing is consumed.
                    if (available == 0)
                    {
                        m_CurrentProductionState = ProductionStates.NoIngredients;
                        return;
                    }
                    else if (available < item.Value)
                    {
                        // The scarcest ingredient sets the ratio. For example, 3 available out of
                        // 4 needed gives 75, which becomes 0.75 below.
                        lastMax = System.Math.Min(lastMax, (int)System.Math.Floor((decimal)available * 100 / item.Value));
                        newState = ProductionStates.NotEnoughIngredients;
                    }
                }
                lastMax /= 100;

                // Compute how much of each one we'll need.
                foreach (var item in m_ProductionSettings.m_Ingredients)
                {
                    // Full recipe amounts are used when every ingredient is in surplus; otherwise
                    // they are scaled by the ratio.
                    m_WorkTable[item.Key] = newState == ProductionStates.OK ? item.Value : Mathf.RoundToInt(item.Value * lastMax);
                }

                // This will be the production if we had infinite space.
                var sum = 0;
                foreach (var item in m_ProductionSettings.m_Production)
                {
                    sum += Mathf.RoundToInt(newState == ProductionStates.OK ? item.Value * m_OpFactor : item.Value * m_OpFactor * lastMax);
                }

                // Do we have enough space for all these goods?
                var didNotProduceMax = sum + m_TotalOccupation > m_CurrentStorageCapacity;
                // Short of space, the ratio shrinks to what the free space holds.
                if (didNotProduceMax) lastMax *= (float)(m_CurrentStorageCapacity - m_TotalOccupation) / sum;

                // Compute how much of these goods we'll produce.
                foreach (var item in m_ProductionSettings.m_Production)
                {
                    // When space is short, lastMax already holds the free space's share.
                    m_WorkTable[item.Key] = Mathf.RoundToInt(didNotProduceMax ? item.Value * m_OpFactor * lastMax : item.Value * m_OpFactor);
                }

                // Recompute the ingredients when the storage is short of space.
                if (didNotProduceMax)
                {
                    foreach (var item in m_ProductionSettings.m_Ingredients)
                    {
                        m_WorkTable[item.Key] = Mathf.RoundToInt(item.Value * lastMax);
                    }
                }

                // Stock the results.
                foreach (var item in m_ProductionSettings.m_Production)
                {
                    // Products are stocked before the ingredients are taken from the colony.
                    m_Storage[item.Key] += m_WorkTable[item.Key];
                }

                // Consume everything we used.
                foreach (var item in m_ProductionSettings.m_Ingredients)
                {
                    unitManager.ConsumeIngredients(item.Key, m_WorkTable[item.Key]);
                }

                m_CurrentProductionState = newState;
            }
        }
    }
}
