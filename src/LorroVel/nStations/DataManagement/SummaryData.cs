/*
 * Holds a short per-colony summary such as population, money and play time, stored as XML in a
 * .dat file under m_Folder, with a .jpg thumbnail path under m_ThumbnailFolder;
 * GameData.GetSavedList returns these. The public constructor makes each new object the static
 * m_CurrentData, and XmlSerializer calls it while reading, so every read changes the current
 * summary unless the caller restores it, as GetSummaryData does. Load returns a new summary with
 * DEFAULTMONEY when no file exists, and Save writes a temp file before replacing the old one.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LorroVel.nStations.Units;
using LorroVel.nStations.Controllers;

namespace LorroVel.nStations.DataManagement
{
    [System.Serializable]
    public class SummaryData
    {
        public static SummaryData m_CurrentData { get; private set; }

        public static string m_Folder;
        public static string m_ThumbnailFolder;
        public static int DEFAULTMONEY = 100000;

        /// <summary>
        /// Every new summary starts with DEFAULTMONEY and becomes current; the warning is logged
        /// once per construction, including each XML read.
        /// </summary>
        public SummaryData()
        {
            Debug.LogWarning("Initialising SummaryData");
            m_CurrentData = this;
            m_Money = DEFAULTMONEY;
        }

        public string m_ColonyName { get; set; }
        public int m_Population { get; set; }
        public int m_Money { get; set; }
        public int m_Income { get; set; }
        public int m_averageHappiness { get; set; }
        public int m_NCards { get; set; }
        public System.DateTime m_CurrDateTime { get; set; }
        public int m_LevelPoints { get; set; }
        public System.TimeSpan m_TimePlayed { get; set; }
        public int m_TimePlayedInSec { get; set; }
        public System.DateTime m_DtSaved { get; set; }

        /// <summary>
        /// Each path helper creates its folder if missing, so the first save into a fresh folder
        /// does not fail.
        /// </summary>
        private static string GetFileName(string colonyName)
        {
            if (!Directory.Exists(m_Folder))
                Directory.CreateDirectory(m_Folder);
            return Path.Combine(m_Folder, colonyName + ".dat");
        }

        public static string GetThumbFileName(string colonyName)
        {
            if (!Directory.Exists(m_ThumbnailFolder))
                Directory.CreateDirectory(m_ThumbnailFolder);
            return Path.Combine(m_ThumbnailFolder, colonyName + ".jpg");
        }

        private static string GetTmpFileName(string colonyName)
        {
            if (!Directory.Exists(m_Folder))
                Directory.CreateDirectory(m_Folder);
            return Path.Combine(m_Folder, colonyName + ".tmp");
        }

        /// <summary>
        /// DTDs are refused and no resolver is set, so reading does not fetch external entities or
        /// documents referenced from the file.
        /// </summary>
        private static XmlReader CreateSafeReader(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return XmlReader.Create(stream, settings);
        }

        public static SummaryData Load(string colonyName)
        {
            string file = GetFileName(colonyName);

            if (File.Exists(file))
            {
                XmlSerializer xs = new XmlSerializer(typeof(SummaryData));

                using (FileStream fs = File.Open(file, FileMode.Open))
                {
                    // Deserialize already made the object current through the constructor; this
                    // assignment points m_CurrentData at the fully read result.
                    m_CurrentData = (SummaryData)xs.Deserialize(CreateSafeReader(fs));

                    fs.Close();
                }
            }
            else
            {
                m_CurrentData = new SummaryData();
                m_CurrentData.m_ColonyName = colonyName;
            }
            return m_CurrentData;
        }

        public static SummaryData GetSummaryData(string colonyName)
        {
            string file = GetFileName(colonyName);
            XmlSerializer xs = new XmlSerializer(typeof(SummaryData));

            // Reading runs the constructor, which would make the read summary the current one;
            // the current one is kept.
            SummaryData current = m_CurrentData;
            SummaryData sd;
            using (FileStream fs = File.Open(file, FileMode.Open))
            {
                sd = (SummaryData)xs.Deserialize(CreateSafeReader(fs));
                fs.Close();
            }
            m_CurrentData = current;

            return sd;
        }

        /// <summary>
        /// Only the .tmp is written until serializing ends, so a failure partway through leaves the
        /// old .dat in place.
        /// </summary>
        public static void Save(SummaryData savableData)
        {
            XmlSerializer xs = new XmlSerializer(typeof(SummaryData));

            string tmpFile = GetTmpFileName(savableData.m_ColonyName);
            using (FileStream fs = File.Create(tmpFile))
            {
                xs.Serialize(fs, savableData);
                fs.Close();
            }

            string file = GetFileName(savableData.m_ColonyName);
            if (File.Exists(file))
                File.Delete(file);
            File.Move(tmpFile, file);
        }

        /// <summary>
        /// Only checks that the file is present; the summary is not read.
        /// </summary>
        public static bool Exists(string colonyName)
        {
            return File.Exists(Path.Combine(m_Folder, GetFileName(colonyName)));
        }

        public void Save()
        {
            Save(this);
        }
    }
}
