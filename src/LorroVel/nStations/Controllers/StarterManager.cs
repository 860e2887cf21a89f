/*
 * Prepares the app's storage at startup. It points the static folders of GameData, SummaryData and
 * LocalizationData at subfolders of the persistent data path, creating any that are missing. It
 * then copies every language TextAsset under Resources/Distribute/Languages into the languages
 * folder as .lng files. The nested Cfg reads a key=value config file for the last-run version, and
 * its Save rewrites that file with the current application version. Awake always passes true to
 * UpdateLanguages, so the language files are rewritten on every start whatever m_MustUpdate says.
 */
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.Localization;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.Controllers
{
    public class StarterManager : MonoBehaviour
    {
        public enum ResourceTypes
        {
            Language
        }

        public class Cfg
        {
            string m_FileName;
            public string m_LastVersion;
            public int m_VersionAsInt;

            /// <summary>
            /// Reads lines until Peek reports nothing more to read. Only lines that split on '='
            /// into exactly two parts are used, and only the LastVersion key is kept. If the file
            /// is missing or lacks that key, m_LastVersion stays null.
            /// </summary>
            public Cfg()
            {
                m_FileName = Path.Combine(Application.persistentDataPath, "nstations.cfg");
                if (File.Exists(m_FileName))
                {
                    using (StreamReader sr = new StreamReader(m_FileName))
                    {
                        while (sr.Peek() > 0)
                        {
                            string[] line = sr.ReadLine().Split('=');
                            if (line.Length == 2)
                            {
                                string key = line[0];
                                switch (key)
                                {
                                    case "LastVersion": m_LastVersion = line[1]; break;
                                }
                            }
                        }
                        sr.Close();
                    }
                }
            }

            /// <summary>
            /// True whenever the stored version differs from Application.version, including when no
            /// version was read and m_LastVersion is null.
            /// </summary>
            public bool m_MustUpdate
            {
                get
                {
                    return m_LastVersion != Application.version;
                }
            }

            public void Save()
            {
                m_LastVersion = Application.version;

                using (StreamWriter sw = new StreamWriter(m_FileName))
                {
                    sw.WriteLine("LastVersion={0}", m_LastVersion);
                    sw.Flush();
                    sw.Close();
                }

                // Folds the dotted version into one integer, weighting each part by a power of ten
                // from the right. For example, 1.2.3 gives 3*1 + 2*10 + 1*100 = 123. A part that
                // is not numeric makes int.Parse throw after the file has already been written.
                string[] valuesAsString = m_LastVersion.Split('.');

                m_VersionAsInt = 0;
                int multiplier = 1;
                for (int i = valuesAsString.Length - 1; i >= 0; i--)
                {
                    m_VersionAsInt += int.Parse(valuesAsString[i]) * multiplier;

                    multiplier *= 10;
                }
            }
        }

        private string m_LastVersion;

        private void Awake()
        {
            // Each static folder field is set first, and its directory is created only if it does
            // not exist yet.
            GameData.m_Folder = Path.Combine(Application.persistentDataPath, "data");
            if (!Directory.Exists(GameData.m_Folder))
            {
                Directory.CreateDirectory(GameData.m_Folder);
            }

            SummaryData.m_Folder = Path.Combine(Application.persistentDataPath, "summary");
            if (!Directory.Exists(SummaryData.m_Folder))
            {
                Directory.CreateDirectory(SummaryData.m_Folder);
            }

            SummaryData.m_ThumbnailFolder = Path.Combine(Application.persistentDataPath, "thumbs");
            if (!Directory.Exists(SummaryData.m_ThumbnailFolder))
            {
                Directory.CreateDirectory(SummaryData.m_ThumbnailFolder);
            }

            LocalizationData.m_Folder = Path.Combine(Application.persistentDataPath, "languages");
            if (!Directory.Exists(LocalizationData.m_Folder))
            {
                Directory.CreateDirectory(LocalizationData.m_Folder);
            }

            Debug.Log(Application.persistentDataPath);

            Cfg cfg = new Cfg();

            UpdateLanguages(true);

            cfg.Save();
        }

        void UpdateLanguages(bool mustUpdate)
        {
            // Copies the files when the preferred language has no file yet, or when the caller
            // asks for it.
            if (!LocalizationData.LanguageExists(Preferences.GetInstance().m_Language) || mustUpdate)
            {
                TextAsset[] resources = Resources.LoadAll<TextAsset>("Distribute/Languages");
                for (int i = 0; i < resources.Length; i++)
                {
                    SaveFile(resources[i], ResourceTypes.Language);
                }
            }
        }

        void SaveFile(TextAsset resource, ResourceTypes resourceType)
        {
            string filename = string.Empty;
            string fileFormat = "{0}/{1}.{2}";

            switch (resourceType)
            {
                case ResourceTypes.Language:
                    filename = string.Format(fileFormat, LocalizationData.m_Folder, resource.name, "lng");
                    break;
            }

            if (!string.IsNullOrEmpty(filename))
            {
                // An existing file with the same name is replaced, so the bundled copy overwrites
                // any local changes.
                if (File.Exists(filename)) File.Delete(filename);
                File.WriteAllText(filename, resource.text);
            }
        }
    }
}
