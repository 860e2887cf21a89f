/*
 * Keeps player settings in Unity's PlayerPrefs behind one shared Preferences instance from
 * GetInstance. Each property reads its key on every get, returning a fixed default when the key
 * has never been set, and each set writes the key and flushes PlayerPrefs to storage at once.
 */
using System;
using UnityEngine;

namespace LorroVel.nStations.DataManagement
{
    [Serializable]
    public class Preferences
    {
        /// <summary>
        /// Created on the first GetInstance call; the lock keeps two threads from each creating
        /// one.
        /// </summary>
        private static Preferences m_Instance;
        private static object m_Lock = new object();

        private static string TIMES_PLAYED = "TimesPlayed";
        private static string BKG_SOUND_VOLUME = "BackGroundSoundVolume";
        private static string FX_SOUND_VOLUME = "FxSoundVolume";
        private static string LANGUAGE = "Language";
        private static string CURR_TOOLTIP_LOADING = "CurrentToolTipLoadingScreen";
		
        /// <summary>
        /// Private so that GetInstance is the only way to obtain an instance.
        /// </summary>
        private Preferences() { }

        public static Preferences GetInstance()
        {
            lock (m_Lock)
            {
                if (m_Instance == null)
                {
                    m_Instance = new Preferences();
                }
            }
            return m_Instance;
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }

        public int m_TimesPlayed
        {
            get
            {
                // 0 until the first write; the other getters follow the same pattern with defaults
                // of 0.1 and 0.5 for the volumes and English for the language.
                if (!PlayerPrefs.HasKey(TIMES_PLAYED)) return 0;
                return PlayerPrefs.GetInt(TIMES_PLAYED);
            }
            set
            {
                PlayerPrefs.SetInt(TIMES_PLAYED, value);
                // Every setter flushes immediately, so a change is stored even if the game later
                // exits without another save.
                Save();
            }
        }
        public int m_CurrentToolTipoLoadingScreen
        {
            get
            {
                if (!PlayerPrefs.HasKey(CURR_TOOLTIP_LOADING)) return 0;
                return PlayerPrefs.GetInt(CURR_TOOLTIP_LOADING);
            }
            set
            {
                PlayerPrefs.SetInt(CURR_TOOLTIP_LOADING, value);
                Save();
            }
        }
        public float m_BkgSoundVolume
        {
            get
            {
                if (!PlayerPrefs.HasKey(BKG_SOUND_VOLUME)) return 0.1f;
                return PlayerPrefs.GetFloat(BKG_SOUND_VOLUME);
            }
            set
            {
                PlayerPrefs.SetFloat(BKG_SOUND_VOLUME, value);
                Save();
            }
        }
        public float m_FxSoundVolume
        {
            get
            {
                if (!PlayerPrefs.HasKey(FX_SOUND_VOLUME)) return 0.5f;
                return PlayerPrefs.GetFloat(FX_SOUND_VOLUME);
            }
            set
            {
                PlayerPrefs.SetFloat(FX_SOUND_VOLUME, value);
                Save();
            }
        }
        public string m_Language
        {
            get
            {
                if (!PlayerPrefs.HasKey(LANGUAGE)) return "English";
                return PlayerPrefs.GetString(LANGUAGE);
            }
            set
            {
                PlayerPrefs.SetString(LANGUAGE, value);
                Save();
            }
        }
    }
}
