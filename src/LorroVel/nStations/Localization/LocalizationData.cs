using LorroVel.nStations.DataManagement;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LorroVel.nStations.Localization
{
    /// <summary>
    /// One language: the texts of the messages, buttons and tutorial tips, stored as JSON in
    /// "&lt;m_Folder&gt;/&lt;name&gt;.lng". Only the three public lists are written to the file; the
    /// lookups by id are built from them after loading.
    /// </summary>
    [Serializable]
    public class LocalizationData
    {
        /// <summary>
        /// A text shown in the HUD, the info panels, the warnings and the missions. Several ids are
        /// computed by the callers, so the numbers of these blocks must stay as they are:
        /// production states at HUD_Power + state, resource names at HUD_Water + resource,
        /// building names at HUD_None + 1 + unit type, descriptions at Extra__First + 1 + unit
        /// type and group names at 2100 + group - 1.
        /// </summary>
        [Serializable]
        public class Message
        {
            public enum Messages
            {
                // Warnings, shown by WarningManager as a caption and a text.
                GroundNeededCaption = 0,
                GroundNeededText = 1,
                OccupiedPositionCaption = 2,
                OccupiedPositionText = 3,
                NotEnoughtMoneyCaption = 4,
                NotEnoughtMoneyText = 5,
                NoGroundConnectionCaption = 6,
                NoGroundConnectionText = 7,
                GroundNotReadyCaption = 8,
                GroundNotReadyText = 9,
                MaxInstancesReachedCaption = 10,
                MaxInstancesReachedText = 11,
                NothingToRemoveCaption = 12,
                NothingToRemoveText = 13,
                GroundUnitsMustConnectCaption = 14,
                GroundUnitsMustConnectText = 15,
                UnitNotReadyCaption = 16,
                UnitNotReadyText = 17,

                // HUD labels.
                HUD_Colony = 100,
                HUD_Population = 101,
                HUD_TotalPopulation = 102,
                HUD_Unemployed = 103,
                HUD_Homeless = 104,
                HUD_Workers = 105,
                HUD_Students = 106,
                HUD_Persons = 107,
                HUD_OccupiedAp = 108,
                HUD_Capacity = 109,
                HUD_Happiness = 110,
                HUD_Income = 111,
                HUD_PlayedTime = 112,
                HUD_Size = 113,
                HUD_Cost = 114,
                HUD_Usage = 115,
                HUD_Level = 116,
                HUD_Floors = 117,
                HUD_PointsToLevelUp = 118,
                HUD_PointsToAddFloor = 119,
                HUD_LevelUpPoints = 120,
                HUD_CompletedMissions = 121,
                HUD_BronzeTrophies = 122,
                HUD_SilverTrophies = 123,
                HUD_GoldenTrophies = 124,
                HUD_PlatinumTrophies = 125,
                HUD_Active = 126,
                HUD_Active_Yes = 127,
                HUD_Active_No_Due_To = 128,
                HUD_NoAdm = 129,
                HUD_Money = 130,
                HUD_Resources = 131,
                HUD_Producing = 132,
                HUD_FoodPoints = 133,
                HUD_Stored = 134,
                HUD_Remaining = 135,
                HUD_RequiredPerCycle = 136,
                HUD_ExtractedPerCycle = 137,
                HUD_ProducedPerCycle = 138,
                Whats_ThisBuild = 139,

                // Power, followed by the production states read as HUD_Power + state
                // (ProductionUnit.ProductionStates: NotEnoughIngredients = 1 to StorageIsFull = 3).
                HUD_Power = 200,
                HUD_NotEnoughIngredients = 201,
                HUD_NoIngredients = 202,
                HUD_StorageIsFull = 203,

                // Resource names read as HUD_Water + resource, in BaseUnit.ColonyResources order.
                HUD_Water = 300,
                HUD_Uranium = 301,
                HUD_Gold = 302,
                HUD_Silicon = 303,
                HUD_Iron = 304,
                HUD_Soil = 305,
                HUD_Rock = 306,

                // Labels shown over the buildings by BuildingFXUnit.
                HUD_Bar_Pollution = 400,
                HUD_Bar_Health = 401,
                HUD_Bar_Education = 402,
                HUD_Bar_Security = 403,
                HUD_Bar_Fire = 404,
                HUD_Bar_Joy = 405,
                HUD_Bar_FoodQuality = 406,
                HUD_Bar_Commerce = 407,
                HUD_Bar_NoPower = 408,
                HUD_Bar_FullCapacity = 409,

                // Building names read as HUD_None + 1 + unit type, in UnitManager.UnitTypes
                // order. Each text starts with a space, which some callers cut off.
                HUD_None = 1000,
                Unit_Ground = 1001,
                Unit_WaterTower = 1002,
                Unit_WindPowerPlant = 1003,
                Unit_Administration = 1004,
                Unit_Apartments = 1005,
                Unit_NuclearPowerPlant = 1006,
                Unit_IronMine = 1007,
                Unit_UraniumMine = 1008,
                Unit_SoilProcessor = 1009,
                Unit_RockExtractor = 1010,
                Unit_Preschool = 1011,
                Unit_Mall = 1012,
                Unit_SolarPowerPlant = 1013,
                Unit_SpacePort = 1014,
                Unit_GrainsFarm = 1015,
                Unit_HighSchool = 1016,
                Unit_MeatFarm = 1017,
                Unit_ResearchCenter = 1018,
                Unit_ElementarySchool = 1019,
                Unit_RecreationPark = 1020,
                Unit_University = 1021,
                Unit_HealthClinic = 1022,
                Unit_GoldMine = 1023,
                Unit_SiliconMine = 1024,
                Unit_SewerProcessor = 1025,
                Unit_TrashDispatcher = 1026,
                Unit_FaithCenter = 1027,
                Unit_MaintenanceDepartment = 1028,
                Unit_SecurityStation = 1029,
                Unit_FireStation = 1030,
                Unit_CommunicationTower = 1031,
                Unit_InterColonyDepartment = 1032,
                Unit_InterColonyMarket = 1033,
                Unit_Stadium = 1034,

                // Building descriptions read as Extra__First + 1 + unit type.
                Extra__First = 1100,
                Desc_Ground = 1101,
                Desc_WaterTower = 1102,
                Desc_WindPowerPlant = 1103,
                Desc_Administration = 1104,
                Desc_Apartments = 1105,
                Desc_NuclearPowerPlant = 1106,
                Desc_IronMine = 1107,
                Desc_UraniumMine = 1108,
                Desc_SoilProcessor = 1109,
                Desc_RockExtractor = 1110,
                Desc_Preschool = 1111,
                Desc_Mall = 1112,
                Desc_SolarPowerPlant = 1113,
                Desc_SpacePort = 1114,
                Desc_GrainsFarm = 1115,
                Desc_HighSchool = 1116,
                Desc_MeatFarm = 1117,
                Desc_ResearchCenter = 1118,
                Desc_ElementarySchool = 1119,
                Desc_RecreationPark = 1120,
                Desc_University = 1121,
                Desc_HealthClinic = 1122,
                Desc_GoldMine = 1123,
                Desc_SiliconMine = 1124,
                Desc_SewerProcessor = 1125,
                Desc_TrashDispatcher = 1126,
                Desc_FaithCenter = 1127,
                Desc_MaintenanceDepartment = 1128,
                Desc_SecurityStation = 1129,
                Desc_FireStation = 1130,
                Desc_CommunicationTower = 1131,
                Desc_InterColonyDepartment = 1132,
                Desc_InterColonyMarket = 1133,
                Desc_Stadium = 1134,

                // Mission targets.
                Mission_PopulationIncrease = 2000,
                Mission_MoneyIncrease = 2001,

                // Group names read as 2100 + group - 1, in UnitManager.GroupTypes order.
                Group_Ground = 2099,
                Group_Extraction = 2100,
                Group_Power = 2101,
                Group_Liveable = 2102,
                Group_Education = 2103,
                Group_Production = 2104,
                Group_Commerce = 2105,
                Group_Ports = 2106,
                Group_Joy = 2107,
                Group_Sanitary = 2108,
                Group_HealthCare = 2109,
                Group_Department = 2110,
                Group_Adm = 2189,
                Group_Others = 2199
            }

            public Messages Id;
            public string Text;
        }

        /// <summary>
        /// A button label.
        /// </summary>
        [Serializable]
        public class Button
        {
            public enum Buttons
            {
                NewGame,
                LoadGame,
                Settings,
                Quit,
                OK,
                Cancel,
                Back,
                Save,
                MainMenu,
                Continue,
                Construct,
                Destruct,
                AddGround,
                AddFloor,
                Resources,
                Power,
                Admin,
                Colony,
                PublicServices,
                Goods,
                Education,
                Recreation,
                Health,
                Waste,
                Security,
                Fire,
                Farms,
                Commerce,
                Factory
            }

            public Buttons Id;
            public string Text;
        }

        /// <summary>
        /// A tutorial tip, also shown in turn on the loading screen.
        /// </summary>
        [Serializable]
        public class Tutorial
        {
            public enum TutorialStep
            {
                AddGround,
                WaterAndPower,
                Administration,
                Housing,
                Happiness,
                Upgrades,
                Missions
            }

            public TutorialStep Id;
            public string Text;
        }

        public static string m_Folder;

        private static LocalizationData m_Instance;
        private static string m_InstanceLanguage;
        private static object m_Lock = new object();

        private const string EXTENSION = ".lng";

        public List<Message> messages = new List<Message>();
        public List<Button> buttons = new List<Button>();
        /// <summary>
        /// The tips in file order.
        /// </summary>
        public List<Tutorial> tutorial = new List<Tutorial>();

        [NonSerialized]
        private Dictionary<Message.Messages, Message> m_Messages;
        [NonSerialized]
        private Dictionary<Button.Buttons, Button> m_Buttons;
        [NonSerialized]
        private Dictionary<Tutorial.TutorialStep, Tutorial> m_Tutorial;

        public LocalizationData()
        {
        }

        /// <summary>
        /// The language named in Preferences.m_Language, loaded on first use and loaded again
        /// whenever that preference names another language.
        /// </summary>
        public static LocalizationData GetInstance()
        {
            string language = Preferences.GetInstance().m_Language;
            lock (m_Lock)
            {
                if (m_Instance == null || m_InstanceLanguage != language)
                {
                    m_Instance = GetLocalizationData(language);
                    m_InstanceLanguage = language;
                }
            }
            return m_Instance;
        }

        /// <summary>
        /// The names of the language files in m_Folder, without extension, in alphabetical order.
        /// </summary>
        public static List<string> GetLanguageList()
        {
            List<string> languages = new List<string>();
            if (!string.IsNullOrEmpty(m_Folder) && Directory.Exists(m_Folder))
            {
                foreach (string file in Directory.GetFiles(m_Folder, "*" + EXTENSION))
                {
                    languages.Add(Path.GetFileNameWithoutExtension(file));
                }
                languages.Sort(StringComparer.Ordinal);
            }
            return languages;
        }

        public static bool LanguageExists(string name)
        {
            string file = GetFileName(name);
            return file != null && File.Exists(file);
        }

        /// <summary>
        /// Loads a language from its file in m_Folder. A language not found gives empty data,
        /// whose texts are the ids' names.
        /// </summary>
        public static LocalizationData GetLocalizationData(string name)
        {
            string json = null;
            string file = GetFileName(name);
            if (file != null && File.Exists(file))
            {
                json = File.ReadAllText(file);
            }

            LocalizationData data = null;
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    data = JsonUtility.FromJson<LocalizationData>(json);
                }
                catch (Exception e)
                {
                    Debug.LogError("Cannot read language " + name + ": " + e.Message);
                }
            }
            else
            {
                Debug.LogError("Language not found: " + name);
            }

            if (data == null)
            {
                data = new LocalizationData();
            }
            data.BuildLookup();
            return data;
        }

        /// <summary>
        /// Writes this language as "&lt;name&gt;.lng" in the given folder, or in m_Folder when
        /// folder is null, replacing any file of that name.
        /// </summary>
        public void SaveAs(string name, string folder)
        {
            string dir = folder ?? m_Folder;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(Path.Combine(dir, name + EXTENSION), JsonUtility.ToJson(this, true));
        }

        /// <summary>
        /// An id missing from the language gives an entry whose text is the id's name; logMissing
        /// reports that case with Debug.LogError.
        /// </summary>
        public Message GetMessage(Message.Messages id, bool logMissing = false)
        {
            return Find(m_Messages, id, logMissing) ?? new Message { Id = id, Text = id.ToString() };
        }

        public Button GetButton(Button.Buttons id, bool logMissing = false)
        {
            return Find(m_Buttons, id, logMissing) ?? new Button { Id = id, Text = id.ToString() };
        }

        public Tutorial GetTutorial(Tutorial.TutorialStep id, bool logMissing = false)
        {
            return Find(m_Tutorial, id, logMissing) ?? new Tutorial { Id = id, Text = id.ToString() };
        }

        private static T Find<TId, T>(Dictionary<TId, T> lookup, TId id, bool logMissing) where T : class
        {
            T entry;
            if (lookup != null && lookup.TryGetValue(id, out entry))
            {
                return entry;
            }
            if (logMissing) Debug.LogError("Missing text: " + id);
            return null;
        }

        private static string GetFileName(string name)
        {
            if (string.IsNullOrEmpty(m_Folder) || string.IsNullOrEmpty(name)) return null;
            return Path.Combine(m_Folder, name + EXTENSION);
        }

        /// <summary>
        /// Fills the lookups from the lists; when an id appears twice, the later entry wins.
        /// </summary>
        private void BuildLookup()
        {
            if (messages == null) messages = new List<Message>();
            if (buttons == null) buttons = new List<Button>();
            if (tutorial == null) tutorial = new List<Tutorial>();

            Dictionary<Message.Messages, Message> messageLookup = new Dictionary<Message.Messages, Message>();
            foreach (Message message in messages)
            {
                if (message != null) messageLookup[message.Id] = message;
            }

            Dictionary<Button.Buttons, Button> buttonLookup = new Dictionary<Button.Buttons, Button>();
            foreach (Button button in buttons)
            {
                if (button != null) buttonLookup[button.Id] = button;
            }

            Dictionary<Tutorial.TutorialStep, Tutorial> tutorialLookup = new Dictionary<Tutorial.TutorialStep, Tutorial>();
            foreach (Tutorial step in tutorial)
            {
                if (step != null) tutorialLookup[step.Id] = step;
            }

            m_Messages = messageLookup;
            m_Buttons = buttonLookup;
            m_Tutorial = tutorialLookup;
        }
    }
}
