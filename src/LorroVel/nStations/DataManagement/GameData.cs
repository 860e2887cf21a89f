/*
 * Holds one colony's full saved state and moves it to and from a .dat file in m_Folder with
 * BinaryFormatter. Live humans, families, grid occupations and units are copied into the nested
 * *Ptr classes, which keep Guids where the live objects hold references. Load either reads the
 * file or starts a fresh GameData, and in both cases stores the result in the static
 * m_CurrentData. m_Folder must be set before Load, Save or GetSavedList is called, since every
 * path is built from it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using LorroVel.nStations.Persons;
using LorroVel.nStations.Units;
using LorroVel.nStations.Controllers;
using System;
using LorroVel.nStations.Achievements;
using static LorroVel.nStations.Controllers.GridManager;

namespace LorroVel.nStations.DataManagement
{
    [System.Serializable]
    public class GameData
    {
        /// <summary>
        /// Set by Load, and by the constructor when isCurrent is true; null until one of them runs.
        /// </summary>
        public static GameData m_CurrentData { get; private set; }
        public static string m_Folder;

        /// <summary>
        /// Starts an empty colony: every collection is created empty so callers can add to it
        /// without null checks, and the game clock starts at the fixed value below.
        /// </summary>
        public GameData(bool isCurrent)
        {
            if (isCurrent) m_CurrentData = this;
            m_Available = ResourceUnit.Available;

            m_Extracted = new ResourceUnit();
            m_UsedMines = new ResourceUnit();

            m_Humans = new Dictionary<System.Guid, HumanPtr>();
            m_Families = new Dictionary<System.Guid, FamilyPtr>();
            m_Occupations = new Dictionary<Cell, GridOccupationPtr>();
            m_Units = new List<UnitPtr>();
            m_Trophies = new List<Trophy.Ids>();
            m_CompletedMissions = new List<Mission.Ids>();
            m_DismissedMissions = new List<Mission.Ids>();
            m_UnlockedUnitTypes = new List<UnitManager.UnitTypes>();
            m_CurrDateTime = new System.DateTime(2300,1,1);
        }

        public string m_ColonyName { get; set; }
        public ResourceUnit m_Available { get; set; }
        public ResourceUnit m_UsedMines { get; set; }
        public ResourceUnit m_Extracted { get; set; }
        public System.DateTime m_CurrDateTime { get; set; }

        public Dictionary<System.Guid, FamilyPtr> m_Families { get; set; }
        public Dictionary<System.Guid, HumanPtr> m_Humans { get; set; }
        public Dictionary<Cell, GridOccupationPtr> m_Occupations { get; set; }
        public List<UnitPtr> m_Units { get; set; }

        public List<Trophy.Ids> m_Trophies { get; set; }
        public List<Mission.Ids> m_CompletedMissions { get; set; }
        public List<Mission.Ids> m_DismissedMissions { get; set; }
        public Mission m_CurrentMission { get; set; }
        public List<UnitManager.UnitTypes> m_UnlockedUnitTypes { get; set; }

        /// <summary>
        /// Saved copy of a Human: plain values are copied as they are, and each reference to
        /// another object is replaced by that object's m_Oid.
        /// </summary>
        [System.Serializable]
        public class HumanPtr
        {
            public System.Guid m_Oid;
            public Human.MaritalStatus m_MaritalStatus;
            public Human.Schooling m_Schooling;
            public System.DateTime m_DoB;
            public int m_Age;
            public Human.Genders m_Gender;
            public System.Guid m_Work;
            public System.Guid m_House;
            public System.Guid m_School;
            public System.Guid m_Family;
            public Human.DiseasePossibility m_DiseasePossibility;
            public Human.IllnessStates m_Ill;
            public int m_SickDays;
            public int m_Income;

            public Dictionary<UnitManager.GroupTypes, System.Guid> m_LinkedUnits = new Dictionary<UnitManager.GroupTypes, System.Guid>();

            public HumanPtr() { }
            public HumanPtr(Human human)
            {
                m_Oid = human.m_Oid;
                m_MaritalStatus = human.m_MaritalStatus;
                m_Schooling = human.m_Schooling;
                m_DoB = human.m_DoB;
                m_Age = human.m_Age;
                m_Gender = human.m_Gender;
                m_Income = human.m_Income;
                // A missing family, work place, school or house is saved as Guid.Empty, so
                // Guid.Empty in these fields means no link.
                m_Family = human.m_Family != null ? human.m_Family.m_Oid : System.Guid.Empty;
                m_Work = human.m_Work != null ? human.m_Work.m_Oid : System.Guid.Empty;
                m_School = human.m_School != null ? human.m_School.m_Oid : System.Guid.Empty;
                m_House = human.m_House != null ? human.m_House.m_Oid : System.Guid.Empty;
                // Links whose unit is null are skipped, so the saved dictionary holds only group
                // types that had a unit.
                foreach (KeyValuePair<UnitManager.GroupTypes, BaseUnit> link in human.m_LinkedUnits)
                    if (link.Value != null)
                        m_LinkedUnits.Add(link.Key, link.Value.m_Oid);
                
                m_SickDays = human.m_SickDays;
                m_Ill = human.m_Ill;
                m_DiseasePossibility = human.m_DiseasePossibility;
            }
        }

        public class MissionPtr
        {
            public MissionPtr(Mission.RequerimentsAndStates requeriments)
            {
                m_Requeriments = requeriments;
            }

            public Mission.RequerimentsAndStates m_Requeriments { get; set; }
        }

        /// <summary>
        /// Saved family as the Guids of its parents and children, in the order the Family lists
        /// them.
        /// </summary>
        [System.Serializable]
        public class FamilyPtr
        {
            public System.Guid m_Oid;
            public List<System.Guid> m_Parents = new List<System.Guid>();
            public List<System.Guid> m_Children = new List<System.Guid>();
            public FamilyPtr()
            {
                m_Oid = System.Guid.Empty;
            }

            public FamilyPtr(Family family)
            {
                m_Oid = family.m_Oid;
                foreach (Human parent in family.m_Parents)
                    m_Parents.Add(parent.m_Oid);
                foreach (Human child in family.m_Children)
                    m_Children.Add(child.m_Oid);
            }
        }

        /// <summary>
        /// Saved occupation of one grid cell; building and ground are kept by Guid, Guid.Empty when
        /// absent, and the linked cells go into this object's own list.
        /// </summary>
        [System.Serializable]
        public class GridOccupationPtr
        {
            public int m_Height;
            public bool m_HasGround;
            public List<Cell> m_LinkedCells = new List<Cell>();
            public UnitManager.UnitTypes m_UnitType;
            public Cell m_ParentLink = new Cell();
            public System.Guid m_Building;
            public System.Guid m_Ground;

            public GridOccupationPtr() { }
            public GridOccupationPtr(Occupation o)
            {
                m_Height = o.m_Height;
                m_HasGround = o.m_HasGround;
                m_UnitType = o.m_UnitType;
                m_ParentLink = o.m_ParentLink;
                m_LinkedCells.AddRange(o.m_LinkedCells);
                m_Ground = o.m_Ground != null ? o.m_Ground.m_Oid : System.Guid.Empty;
                m_Building = o.m_Building != null ? o.m_Building.m_Oid : System.Guid.Empty;
            }
        }

        [System.Serializable]
        public class UnitPtr
        {
            public System.Guid m_Oid;
            public UnitManager.UnitTypes m_UnitType;
            public UnitManager.GroupTypes m_GroupType;

            public WorldPosition m_Position;
            public absUnit.Rotations m_Rotation;
            public int m_Floors;
            public List<System.Guid> m_Workers = new List<System.Guid>();
            public List<System.Guid> m_Students = new List<System.Guid>();
            public int m_Level;
            public List<List<System.Guid>> m_Apartments = new List<List<System.Guid>>();

            public List<System.Guid> m_LinkedHumans = new List<System.Guid>();
            public int m_LastCapacity;

            public UnitPtr()
            {
            }

            /// <summary>
            /// ptrs lists the humans being saved; any worker, resident, student or linked human
            /// whose Guid is not in it is dropped, so these lists hold only Guids found in ptrs.
            /// Example: a unit with workers A and B and ptrs holding only A saves m_Workers = [A].
            /// </summary>
            public UnitPtr(BaseUnit bu, List<System.Guid> ptrs) :
                this(bu.m_Oid, bu.m_UnitType, bu.m_Group,
                        bu.m_Destination, bu.m_Rotation, bu.m_Level, bu.m_Capacity)
            {
                foreach (Human h in bu.m_Workers)
                {
                    if (!ptrs.Contains(h.m_Oid)) continue;
                    m_Workers.Add(h.m_Oid);
                }
                // Floors, apartments and students are read only for multi-floor units; any other
                // unit keeps the m_Floors of 1 from the chained constructor, and students are
                // saved only when an education unit is also a MultiFloorUnit.
                if (bu is MultiFloorUnit mf)
                {
                    m_Floors = mf.m_NumberOfFloors;
                    if (bu is LiveableUnit l)
                        foreach (List<Human> flatHs in l.Apartments)
                        {
                            List<System.Guid> currentFlatHs = new List<System.Guid>();
                            foreach (Human h in flatHs)
                            {
                                if (!ptrs.Contains(h.m_Oid)) continue;
                                currentFlatHs.Add(h.m_Oid);
                            }
                            // Flats left with no listed humans are not added, so m_Apartments can
                            // have fewer entries than the unit has flats.
                            if (currentFlatHs.Count > 0)
                                m_Apartments.Add(currentFlatHs);
                        }
                    else if (bu is EducationUnit e)
                        foreach (Human h in e.m_Students)
                        {
                            if (!ptrs.Contains(h.m_Oid)) continue;
                            m_Students.Add(h.m_Oid);
                        }
                }
                foreach (Human h in bu.m_LinkedHumansCapacity)
                {
                    if (!ptrs.Contains(h.m_Oid)) continue;
                    m_LinkedHumans.Add(h.m_Oid);
                }
            }

            public UnitPtr(System.Guid oid, UnitManager.UnitTypes unitType, UnitManager.GroupTypes group,
                Vector3 position, absUnit.Rotations rotation, int level, int lastCapacity)
            {
                m_Oid = oid;
                m_UnitType = unitType;
                m_GroupType = group;
                m_Position = new WorldPosition(position);
                m_Rotation = rotation;
                m_Floors = 1;
                m_Level = level;
                m_LastCapacity = lastCapacity;
            }
        }

        /// <summary>
        /// Lets a save file create only the game's own types and the framework's collections,
        /// primitives, strings, Guids and dates they hold.
        /// </summary>
        private class SavedTypesBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// A type that cannot be found or that IsSaved rejects throws a SerializationException,
            /// which stops Deserialize.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsSaved(type))
                    throw new System.Runtime.Serialization.SerializationException("Not a saved type: " + typeName);
                return type;
            }

            /// <summary>
            /// Checks the type and, recursively, its array element type and generic arguments.
            /// Example: Dictionary&lt;Guid, HumanPtr&gt; passes because Guid is listed, HumanPtr is
            /// in this game's assembly and Dictionary is a System.Collections.Generic type of the
            /// core library; List&lt;decimal&gt; fails because decimal is not primitive and lives
            /// in the System namespace.
            /// </summary>
            private static bool IsSaved(Type type)
            {
                if (type.IsArray) return IsSaved(type.GetElementType());
                if (type.IsGenericType && !type.GetGenericArguments().All(IsSaved)) return false;
                return type.Assembly == typeof(GameData).Assembly || type.IsPrimitive || type == typeof(string)
                    || type == typeof(Guid) || type == typeof(DateTime)
                    || (type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic");
            }
        }

        private static string GetFileName(string colonyName)
        {
            return Path.Combine(m_Folder, colonyName + ".dat");
        }

        private static string GetTmpFileName(string colonyName)
        {
            return Path.Combine(m_Folder, colonyName + ".tmp");
        }

        /// <summary>
        /// Returns the saved colony if its file exists, else a new empty colony named colonyName,
        /// and makes the result current either way. A missing file is not an error here; if
        /// Deserialize throws, m_CurrentData keeps its previous value.
        /// </summary>
        public static GameData Load(string colonyName)
        {            
            string file = GetFileName(colonyName);
            
            if (File.Exists(file))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new SavedTypesBinder();
                using (FileStream fs = File.Open(file, FileMode.Open))
                {
                    // BinaryFormatter does not run the GameData constructor, so the loaded object
                    // becomes current through this assignment, not through isCurrent.
                    m_CurrentData = (GameData)bf.Deserialize(fs);

                    fs.Close();
                }
            }
            else
            {
                m_CurrentData = new GameData(true);
                m_CurrentData.m_ColonyName = colonyName;
            }
            return m_CurrentData;
        }

        /// <summary>
        /// Serializing goes to a .tmp file and the .dat is replaced only after that finishes, so a
        /// failure while writing leaves the previous save in place.
        /// </summary>
        public static void Save(GameData savableData)
        {
            string tmpFile = GetTmpFileName(savableData.m_ColonyName);
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream fs = File.Create(tmpFile))
            {
                bf.Serialize(fs, savableData);
                fs.Close();
            }

            string file = GetFileName(savableData.m_ColonyName);
            if (File.Exists(file))
                File.Delete(file);
            File.Move(tmpFile, file);
        }

        /// <summary>
        /// Returns one summary per saved colony, ordered by full file path; the folder is created
        /// first so a first run yields an empty list instead of failing.
        /// </summary>
        public static List<SummaryData> GetSavedList()
        {
            if (!Directory.Exists(GameData.m_Folder))
                Directory.CreateDirectory(GameData.m_Folder);
            
            List<SummaryData> summaries = new List<SummaryData>();
            foreach (string file in (from f in Directory.GetFiles(GameData.m_Folder) orderby f ascending select f))
            {
                // Keeps files ending in .dat but drops one named just .dat, which would give an
                // empty colony name; both path separators are checked. Example: Alpha.dat gives
                // colony Alpha, Alpha.tmp is skipped.
                if (!file.EndsWith("/.dat") && !file.EndsWith("\\.dat") && file.EndsWith(".dat") && file.Trim().Length > 4)
                {
                    string colonyName = Path.GetFileNameWithoutExtension(file);
                    // The summary is read through SummaryData, which builds the path from its own
                    // m_Folder.
                    summaries.Add(SummaryData.GetSummaryData(colonyName.Replace(".dat","")));
                }
            }
            return summaries;
        }

        public void Save()
        {
            Save(this);
        }
    }
}
