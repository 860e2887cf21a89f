/*
 * Holds the interface's shared sprites, colours, fonts, cursor textures and text sizes as static
 * fields, and defines two small components that use them. Every asset field is filled by
 * Resources.Load when GUIDefs is first accessed, so a path with no matching asset under a
 * Resources folder leaves that field null rather than failing. HeaderTextSettings copies the
 * header font settings onto its Text in Awake. IntroCountdown keeps a launch count in Preferences
 * to decide whether the intro may be skipped.
 */
using LorroVel.nStations.DataManagement;
using LorroVel.nStations.Localization;
using LorroVel.nStations.Units;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorroVel.nStations.GUI
{
    /// <summary>
    /// All members are public, static and writable, so a change made at run time is seen by every
    /// later reader, but not by components that already copied a value in their own Awake.
    /// </summary>
    static public class GUIDefs
    {
        #region Texture Definitions
        /// <summary>
        /// Normal, mouse-over and disabled looks for standard buttons; MainMenu resets buttons to
        /// m_BtnNormalSprite and gives the unusable load button m_BtnDisabledSprite.
        /// </summary>
        public static Sprite m_BtnMouseOverSprite = Resources.Load<Sprite>("Images/BtnMouseOver");
        public static Sprite m_BtnNormalSprite = Resources.Load<Sprite>("Images/Btn");
        public static Sprite m_BtnDisabledSprite = Resources.Load<Sprite>("Images/BtnDisabled");

        public static Sprite m_BtnConstruMOSprite = Resources.Load<Sprite>("Images/BuildingTileSelected");
        public static Sprite m_BtnConstruSprite = Resources.Load<Sprite>("Images/BuildingTileNormal");
        public static Sprite m_BtnConstruLockedSprite = Resources.Load<Sprite>("Images/BuildingTileLocked");

        public static Sprite m_BtnAddGroundMO = Resources.Load<Sprite>("Images/AddLandsBTN_Selected");
        public static Sprite m_BtnAddGround = Resources.Load<Sprite>("Images/AddLandsBTN");
        public static Sprite m_BtnAddGround2 = Resources.Load<Sprite>("Images/AddLandsBTN_MO");


        public static Sprite m_BtnConstructMO = Resources.Load<Sprite>("Images/ConstructionBTN_Selected");
        public static Sprite m_BtnConstruct = Resources.Load<Sprite>("Images/ConstructionBTN");
        public static Sprite m_BtnDestructMO = Resources.Load<Sprite>("Images/DeconstructionBTN_Selected");
        public static Sprite m_BtnDestruct = Resources.Load<Sprite>("Images/DeconstructionBTN");

        public static Color m_BtnMouseOverColor = new Color(0.77647f, 0.92579f, 0.41568627450980392156862745098039f);
        public static Color m_BtnNormalColor = Color.white;
        public static Color m_BtnDisabledColor = Color.gray;

        #endregion

        #region Font Definition
        /// <summary>
        /// The button and header fonts load the same asset path, so both fields refer to one font
        /// asset.
        /// </summary>
        public static Font m_ButtonFont = Resources.Load<Font>("Fonts/earthorbiterbold");
        public static Font m_HeaderTextFont = Resources.Load<Font>("Fonts/earthorbiterbold");
        public static Font m_BodyTextFont = Resources.Load<Font>("Fonts/Skyer-Regular");

        public static int m_ButtonFontSize = 28;

        public static int m_HeaderTextFontSize = 24;
        /// <summary>
        /// Read by HeaderTextSettings: when false it leaves the Text's font style as set in the
        /// editor rather than forcing Normal.
        /// </summary>
        public static bool m_HeaderTextFontBold = false;
        public static int m_BodyTextFontSize = 22;

        public static Color m_HeaderTextFontColor = Color.black;
        public static Color m_HeaderTextFontColorDarkBkg = Color.white;

        public static Color m_BodyTextFontColor = Color.white;
        public static Color m_BodyTextFontColorError = Color.red;
        #endregion

        #region Cursors
        public static Texture2D m_BlockedCursor = Resources.Load<Texture2D>("Cursors/Blocked");
        public static Texture2D m_PanCursor = Resources.Load<Texture2D>("Cursors/PanCursor2");
        public static Texture2D m_ZoomInCursor = Resources.Load<Texture2D>("Cursors/ZoomIn");
        public static Texture2D m_ZoomOutCursor = Resources.Load<Texture2D>("Cursors/ZoomOut");
        public static Texture2D m_RotateCursor = Resources.Load<Texture2D>("Cursors/Rotate");
        public static Texture2D m_DestroyCursor = Resources.Load<Texture2D>("Cursors/Destroy");

        public static Texture2D m_CursorClicked = Resources.Load<Texture2D>("Cursors/cursor32b");

        #endregion
        #region Resources Definitions
        public static Sprite m_HappinessAngry = Resources.Load<Sprite>( "Emotes/Angry" );
        public static Sprite m_HappinessDull = Resources.Load<Sprite>("Emotes/Dull");
        public static Sprite m_HappinessHappy = Resources.Load<Sprite>("Emotes/Happy");
        public static Sprite m_HappinessPassive = Resources.Load<Sprite>("Emotes/Passive");
        public static Sprite m_HappinessVeryHappy = Resources.Load<Sprite>("Emotes/VeryHappy");

        /// <summary>
        /// One sprite per listed colony resource, keyed by enum value. Asset names do not always
        /// match the enum names (Soil uses Images/Land, Rock uses Images/Rocks), and indexing with
        /// a resource missing from this table throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<BaseUnit.ColonyResources , Sprite> m_ResourceImg = new Dictionary<BaseUnit.ColonyResources, Sprite>()
        {
            { BaseUnit.ColonyResources.Water, 
                Resources.Load<Sprite>( "Images/Water" )
            },
            { BaseUnit.ColonyResources.Gold,
                Resources.Load<Sprite>( "Images/Gold" )
            },
            { BaseUnit.ColonyResources.Rock,
                Resources.Load<Sprite>( "Images/Rocks" )
            },
            { BaseUnit.ColonyResources.Soil,
                Resources.Load<Sprite>( "Images/Land" )
            },
            { BaseUnit.ColonyResources.Uranium,
                Resources.Load<Sprite>( "Images/Uranium" )
            },
            { BaseUnit.ColonyResources.Silicon,
                Resources.Load<Sprite>( "Images/Silicon" )
            },
            { BaseUnit.ColonyResources.Iron,
                Resources.Load<Sprite>( "Images/Iron" )
            },
        };

        #endregion
    }

    /// <summary>
    /// RequireComponent makes Unity add a Text when this component is added, so
    /// GetComponent&lt;Text&gt; in Awake has something to return.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class HeaderTextSettings : MonoBehaviour
    {
        /// <summary>
        /// Chooses the header colour: true picks the dark-background colour (white), false the
        /// normal one (black).
        /// </summary>
        public bool m_DarkBackGround;
        // Use this for initialization
        void Awake()
        {
            Text text = GetComponent<Text>();
            text.font = GUIDefs.m_HeaderTextFont;
            text.fontSize = GUIDefs.m_HeaderTextFontSize;
            text.color = m_DarkBackGround ? GUIDefs.m_HeaderTextFontColorDarkBkg : GUIDefs.m_HeaderTextFontColor;

            if (GUIDefs.m_HeaderTextFontBold)
            {
                text.fontStyle = FontStyle.Bold;
            }
        }// Awake()

    }// class HeaderTextSettings

    public class IntroCountdown : MonoBehaviour
    {
        public Text m_CountDown;

        private bool m_CanSkip;

        void Awake()
        {
            // The count is read before it is incremented, so skipping is allowed on every launch
            // after the first: a first run reads 0 (no skip) and stores 1, and the next run reads
            // 1 and may skip.
            m_CanSkip = Preferences.GetInstance().m_TimesPlayed > 0;

            Preferences.GetInstance().m_TimesPlayed++;
            // Saved at once so the new count persists even if the game is closed during the intro.
            Preferences.GetInstance().Save();
        }

        private float m_TimeToZero = 5;

        void Start()
        {

        }



    }// class IntroCountdown
}// namespace LorroVel.nStations.GUI
