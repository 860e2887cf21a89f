using LorroVel.nStations.Controllers;
using LorroVel.nStations.Persons;
using System.Collections.Generic;

namespace LorroVel.nStations.Units
{
    /// <summary>
    /// A multi-floor housing unit that holds its residents as a list of apartments, each apartment
    /// being a list of people.
    /// </summary>
    public class LiveableUnit : MultiFloorUnit
    {
        public int m_MinimalIncome;
        public int m_MaxOccupation;
        public int m_UnHappinessIncome = 0;
        public int m_NumOfApartmentsPerFloor;

        private List<List<Human>> m_Apartments;
        /// <summary>
        /// Counts only apartments that exist in the list; empty apartments are removed, so this is
        /// the number holding at least one person.
        /// </summary>
        public int m_NumOfOccupiedApartments { get { return m_Apartments.Count; } }
        public List<List<Human>> Apartments { get { return m_Apartments; } }

        /// <summary>
        /// Kept by hand alongside the apartment lists by AddApto, AddHuman, Remove and Clear.
        /// </summary>
        public int m_NumOfPersons = 0;

        public LiveableUnit(
            UnitManager.UnitTypes unitType,
            UnityEngine.Vector3 destination,
            UnityEngine.Vector3 origin,
            System.Collections.Generic.List<int> uiPathKeys,
            System.EventHandler<RequestGameObjectArgs> onRequestGameObject,
            System.EventHandler<RequestDestroyArgs> onRequestGameObjectDestruction,
            System.EventHandler<StateChangeArgs> onChangingState,
            System.EventHandler<StateChangeArgs> onChangedState,
            System.EventHandler onAddedFloor
        ) : base(
                unitType,
                destination, origin,
                uiPathKeys,
                onRequestGameObject, onRequestGameObjectDestruction,
                onChangingState, onChangedState,
                onAddedFloor,
                UnitManager.GroupTypes.Liveable,
                100
        )
        {
            m_NumOfApartmentsPerFloor = DefaultUnitSettings.GetInstance()
                .m_LiveableSettings[unitType].m_NumOfApartments;
            m_MaxOccupation = DefaultUnitSettings.GetInstance()
                .m_LiveableSettings[unitType].m_MaxApartmentOccupation;
            m_Apartments = new List<List<Human>>();
        }

        /// <summary>
        /// Takes the person out of the first apartment that holds them and counts them off
        /// m_NumOfPersons.
        /// </summary>
        public void Remove(Human human)
        {
            List<Human> toRemove = null;
            foreach (List<Human> apto in m_Apartments)
            {
                if (apto.Contains(human))
                {
                    apto.Remove(human);
                    m_NumOfPersons--;
                    // An apartment left empty is dropped from the list, which shifts the positions
                    // of the apartments that come after it; their residents are renumbered below.
                    if (apto.Count == 0)
                    {
                        toRemove = apto;
                    }
                    // Stops after the first apartment holding the person, so at most one entry is
                    // removed even if the person appears twice.
                    break;
                }
            }
            if (toRemove != null)
            {
                m_Apartments.Remove(toRemove);
                for (int i = 0; i < m_Apartments.Count; i++)
                {
                    foreach (Human resident in m_Apartments[i])
                    {
                        resident.m_AptoNumber = i + 1;
                    }
                }
            }
        }

        public void AddApto(List<Human> apto)
        {
            m_Apartments.Add(apto);
            m_NumOfPersons += apto.Count;
            foreach (Human human in apto)
            {
                human.m_House = this;
                // Numbers are one-based positions, e.g. the third apartment added gives number 3;
                // Remove renumbers them when an earlier apartment is dropped.
                human.m_AptoNumber = m_Apartments.Count;
            }
        }

        /// <summary>
        /// aptoNumber is one-based and must name an existing apartment, or the indexing throws; the
        /// person counter goes up by one.
        /// </summary>
        public void AddHuman(Human human, int aptoNumber)
        {
            human.m_House = this;
            human.m_AptoNumber = aptoNumber;
            Apartments[aptoNumber - 1].Add(human);
            m_NumOfPersons++;
        }

        /// <summary>
        /// Returns every resident with their house unset, empties the list and zeroes
        /// m_NumOfPersons, but leaves each person's apartment number unchanged.
        /// </summary>
        public List<Human> Clear()
        {
            List<Human> allPeople = new List<Human>();
            foreach (List<Human> apto in Apartments)
            {
                allPeople.AddRange(apto);
                foreach (Human human in apto)
                {
                    human.m_House = null;
                }
            }
            Apartments.Clear();
            m_NumOfPersons = 0;
            return allPeople;
        }

        public override string ToString()
        {
            string info = base.ToString();
            info += "\nNumOfApartments: " + m_NumOfApartmentsPerFloor;
            info += "\nOccupied: " + m_NumOfOccupiedApartments;
            int aptoNumber = 1;
            // mostResidents is worked out during the loop but never appears in the text that is
            // returned.
            int mostResidents = 0;
            foreach (List<Human> apto in Apartments)
            {
                info += "\nApto Number: " + aptoNumber++;
                int humanNumber = 1;
                if (apto.Count > mostResidents)
                {
                    mostResidents = apto.Count;
                }
                foreach (Human human in apto)
                {
                    info += "\nHuman: " + humanNumber++ + " -> " + human.m_Oid;
                }
            }
            return info;
        }
    }
}
