// The host's GameScene: one root object with the game's managers, the camera rig, the HUD and
// menus, the templates UnitManager instantiates and a ground collider for the grid's raycast.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LorroVel.nStations.Achievements;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Game
    {
        /// <summary>
        /// The component types Fill creates for an empty field or array slot. A field of any other
        /// type is left alone unless it is one of the extra types passed in.
        /// </summary>
        static readonly Type[] s_UiTypes = { typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Image), typeof(Button), typeof(Slider), typeof(Canvas) };

        /// <summary>Gives every UI field of a script that the scene leaves empty (and each empty
        /// slot of a UI array) an object of its own under the given parent, named after the field;
        /// fields of the extra types get a child with that script, filled the same way. With
        /// panels, a "…Panel" object holds the fields declared after it.</summary>
        static void Fill(Component c, GameObject under, params Type[] extra) { Fill(c, under, false, extra); }
        /// <summary>
        /// Fill never replaces a field that already holds a value, so a caller that sets a field
        /// first keeps its own object and the rest go under the parent. Because `under` is
        /// reassigned, a new panel becomes the parent of every later field of this script. That
        /// includes base-class fields, which are visited after the derived class's own. Scripts of
        /// the extra types made along the way are filled without panels.
        /// </summary>
        static void Fill(Component c, GameObject under, bool panels, params Type[] extra)
        {
            // Keeps the original parent so each new panel is made beside the previous one, not
            // inside it. For example, with fields m_Panel, m_Title, m_OtherPanel and m_Body, Title
            // goes under Panel, OtherPanel under the original parent, and Body under OtherPanel.
            GameObject top = under;
            // Walks from the concrete type up to, but not including, MonoBehaviour. With
            // DeclaredOnly, each field is seen once, at the level that declares it.
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only inspector-visible fields count: public ones or those marked
                    // SerializeField. The Instance flag already excludes static fields.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    // Drops a leading "m_" so the object gets the bare name; for example,
                    // m_BalanceText becomes "BalanceText".
                    string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
                    // An array field is handled only when it already holds an array; a null array
                    // is skipped. The slot count therefore comes from the script itself, and slots
                    // that are already set are kept.
                    if (f.FieldType.IsArray && s_UiTypes.Contains(f.FieldType.GetElementType()) && f.GetValue(c) is Array a)
                    {
                        // Each empty slot gets its own object named with its index, all under the
                        // current parent. A three-slot Icons array gives "Icons_0", "Icons_1" and
                        // "Icons_2".
                        for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Part(f.FieldType.GetElementType(), name + "_" + i, under, extra), i);
                    }
                    else if (f.GetValue(c) == null && (s_UiTypes.Contains(f.FieldType) || extra.Contains(f.FieldType)))
                    {
                        // Only a newly created field can become the parent of later fields. A
                        // panel field the caller already set does not change where the rest go.
                        bool panel = panels && name.EndsWith("Panel");
                        f.SetValue(c, Part(f.FieldType, name, panel ? top : under, extra));
                        if (panel) under = (GameObject)f.GetValue(c);
                    }
                }
            }
        }

        /// <summary>
        /// Makes a child node for one field and returns the value its type needs: the node itself,
        /// the node's existing Transform, or a freshly added component.
        /// </summary>
        static object Part(Type type, string name, GameObject under, Type[] extra)
        {
            GameObject go = Node(name, under);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            Component c = go.AddComponent(type);
            // A Button gets an Image beside it, the same pair ButtonTo builds.
            if (c is Button) go.AddComponent<Image>();
            // For an extra type, the new script's own UI fields are filled under its node with the
            // same extras, so types can nest. For example, a BarsNode's BarUnit fields each get a
            // filled BarUnit child.
            if (extra.Contains(type)) Fill(c, go, extra);
            return c;
        }

        /// <summary>
        /// Reuses an EventTrigger already on the object, so enter, exit and click entries added by
        /// separate calls share one component's list. Each entry calls the named method on the
        /// target.
        /// </summary>
        static void Trigger(GameObject go, EventTriggerType type, UnityEngine.Object target, string method)
        {
            EventTrigger t = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddPersistentListener(target, method);
            t.triggers.Add(entry);
        }

        /// <summary>
        /// Order matters in this method. Prefabs must run before Asset is asked for a building,
        /// since Asset only returns what Prefabs stores. GameManager and UnitManager must be on the
        /// root before BuildingOptions looks them up. ResourcesManager must be filled before
        /// ResourceInfo reads its texts.
        /// </summary>
        static void BuildGameScene()
        {
            Add<EventSystem>(Node("EventSystem"));
            Add<BuildingUIManager>(Node("BuildingUIManager"));
            // The collider's top face lies at y = 0 (centre -0.5, height 1). It spans -1000 to
            // 1000 in both x and z.
            Add<BoxCollider>(Node("Ground"), b => { b.center = new Vector3(0, -0.5f, 0); b.size = new Vector3(2000, 1, 2000); });
            // CameraManager moves and tilts the rig as the camera: 60 up, pitched 60 degrees
            // (within its limits), looking at the colony's first cells; the camera at its origin.
            GameObject rig = Node("CameraRig");
            // z is -60/√3 ≈ -34.64. Pitched down 60 degrees from a height of 60, the view ray
            // reaches y = 0 after a horizontal run of 60/tan 60° = 34.64, which is the world
            // origin.
            rig.transform.position = new Vector3(0, 60, -60 / Mathf.Sqrt(3));
            rig.transform.rotation = Quaternion.Euler(60, 0, 0);
            // Node parents without keeping the world position, so the camera sits at the rig's
            // origin and takes the rig's position and tilt.
            GameObject cam = Node("Main Camera", rig);
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            // Created before CameraManager so it can be handed over in CameraManager's setter.
            TriggerEvent trigger = Add<TriggerEvent>(rig, t => t.thresholdDistanceForRegisteringDrag = 5);
            CameraManager camera = Add<CameraManager>(rig, c => c.triggerEventUnit = trigger);

            GameObject root = Node("Game");
            Add<AudioSource>(root, a => a.loop = true);
            GameObject canvas = Node("Canvas", root);
            // Created inactive, so every template placed beneath it is inactive in the hierarchy
            // too.
            GameObject templates = Node("Templates", root, false);
            Prefabs(templates);
            Add<GameManager>(root);
            Add<PopulationManager>(root);
            Add<IncomeManager>(root, m => m.m_BalanceText = Label("Balance", canvas, ""));
            GridManager grid = Add<GridManager>(root, g => g._cameraManager = camera);
            // Add runs this setter after the component is on the root, so the BuildingOptions call
            // inside it already finds this UnitManager.
            UnitManager units = Add<UnitManager>(root, u =>
            {
                u._cameraManager = camera;
                u.buildPlaceholder = Node("BuildPlaceholder", templates);
                u.landPlaceholder = Node("LandPlaceholder", templates);
                // The missing-resources window is a template of its own. Its canvas is set before
                // Fill, so the window's remaining UI fields go under that canvas, and UnitManager
                // keeps the window's GameObject.
                u.m_MissingResourcesWindow = Add<MissingResource>(Node("MissingResources", templates), m => { m.m_MainCanvas = Node("MissingCanvas", m.gameObject); Fill(m, m.m_MainCanvas); }).gameObject;
                u.masterBuildingOptions = BuildingOptions(templates, root);
            });
            Add<HighLightScript>(root);
            // groundColor is light blue at 60% opacity. ConstructionPanel sets GameMenu's panel
            // and button fields before its final Fill creates the rest.
            GameMenu menu = Add<GameMenu>(root, m => { m.gridManager = grid; m.groundColor = new Color(0.2f, 0.8f, 1f, 0.6f); ConstructionPanel(m, canvas); });
            // Fill runs first with panels on, which gives WarningManager an m_Panel when it is
            // empty. The fade and its CanvasGroup then go on that panel.
            Add<WarningManager>(root, w => { Fill(w, canvas, true); Add<FadeOnEnable>(w.m_Panel, f => { f.canvasGroup = Add<CanvasGroup>(w.m_Panel); f.fadeSpeed = 2; }); });
            // Setting m_PanelInfo first makes Fill skip it and put the manager's other UI under
            // it.
            Add<UnitInfoManager>(root, u => { u.m_PanelInfo = Node("PanelInfo", canvas); Fill(u, u.m_PanelInfo); });
            Add<TrophiesManager>(root);
            Add<MissionsManager>(root, m =>
            {
                m.m_MissionPanel = Node("Mission", canvas);
                // Every slot of m_Text gets a label object here, so the later Fill finds no empty
                // slot. The loop count is whatever length MissionsManager gives the array.
                for (int i = 0; i < m.m_Text.Length; i++) m.m_Text[i] = Label("MissionLine_" + i, m.m_MissionPanel, "").gameObject;
                m.sZT_Missions = Add<ScaleFromZeroTrigger>(Node("MissionDone", canvas), z => { z.scaleSpeed = 10; z.heartBeatMagnitude = 1.2f; });
                m.sZT_Trophy = Add<ScaleFromZeroTrigger>(Node("TrophyWon", canvas), z => { z.scaleSpeed = 10; z.heartBeatMagnitude = 1.2f; });
                Add<ScaleSin>(m.m_MissionPanel, s => { s.maxScale = 1; s.timeOfScalePlay = 1; s.elasticScaleSpeed = 2; });
                // The reward object is a child of the trophy object and carries its own
                // CanvasGroup, which DisappearUp receives.
                GameObject reward = Node("Reward", m.sZT_Trophy.gameObject);
                Add<RectTransform>(reward);
                Add<DisappearUp>(reward, d => { d.cg = Add<CanvasGroup>(reward); d.distanceToTravel = 10; d.speed = 10; d.minALpha = 0.2f; });
                // Runs after the fields above are set, so only the manager's remaining UI fields
                // are created, all under the mission panel.
                Fill(m, m.m_MissionPanel);
                ButtonTo("QuitMission", m.m_MissionPanel, m, "QuitMission");
            });
            GameObject inGame = Node("InGameMenu", canvas);
            // Assigned after GameMenu's setter has run. The in-game menu's buttons are added to
            // this node further down.
            menu.m_Menu = inGame;
            Add<FPSDisplay>(canvas);
            Add<TipManager>(Node("Tips", canvas), t => Fill(t, t.gameObject));
            Add<ConfirmCancelCreateUnit>(Node("ConfirmCancel", root));
            ButtonTo("Menu", canvas, menu, "ShowInGameMenu");
            Add<SavingAnimation>(root, s =>
            {
                s.gamemenu = menu;
                // Each of the three in-game menu buttons calls GameMenu and is also handed to
                // SavingAnimation.
                s.saveBtn = ButtonTo("Save", inGame, menu, "Save");
                s.mainMenuBtn = ButtonTo("MainMenu", inGame, menu, "LoadMainScreen");
                s.prefBtn = ButtonTo("Close", inGame, menu, "CloseMenu");
                s.m_Panel = Node("Saving", canvas);
                Fill(s, s.m_Panel);
            });
            GameObject hud = Node("HUD", root);
            ResourcesManager bar = Add<ResourcesManager>(hud, r =>
            {
                r.m_HappinessPanel = Node("HappinessPanel", hud);
                r.m_HappinessText = Label("HappinessText", r.m_HappinessPanel, "");
                r.m_HappinessImg = Add<Image>(Node("HappinessImg", r.m_HappinessPanel));
                // The happiness fields are set first. Fill then creates ResourcesManager's
                // remaining UI under the HUD node, including the resource texts ResourceInfo hooks
                // into next.
                Fill(r, hud);
            });
            Add<ResourceInfo>(hud, r => ResourceInfo(r, bar, canvas));
            GameObject alerts = Node("GlobalIcons", canvas);
            // The background Image sits on the alerts node itself. Fill puts GlobalIconsNode's
            // remaining UI under the icon root.
            Add<GlobalIconsNode>(alerts, g => { g.unitManager = units; g.bg = Add<Image>(alerts); g.iconRoot = Node("AlertIcons", alerts).transform; Fill(g, g.iconRoot.gameObject); });
        }

        /// <summary>The info panels shown while the pointer is over a top-bar item (EventTrigger
        /// enter/exit entries on the items, which also give the panels' positions).</summary>
        static void ResourceInfo(ResourceInfo r, ResourcesManager bar, GameObject canvas)
        {
            // Pairs each top-bar text with the ResourceInfo method its pointer-enter calls.
            // Pointer-exit calls ExitPointer for every item.
            var items = new (Text item, string enter)[]
            {
                (bar.m_Water, "Water_EnterPointer"), (bar.m_Gold, "Gold_EnterPointer"), (bar.m_Soil, "GoodLand_EnterPointer"),
                (bar.m_Iron, "Iron_EnterPointer"), (bar.m_Rock, "Rock_EnterPointer"), (bar.m_Silicon, "Silicon_EnterPointer"),
                (bar.m_Uranium, "Uranium_EnterPointer"), (bar.m_Power, "ShowPower"), (bar.m_NCard, "ShowNCard"), (bar.m_Population, "ShowPopulation"),
            };
            // Ten slots, but only the first nine are copied into position fields. The population
            // item therefore gets its triggers but no position.
            var at = new RectTransform[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                Trigger(items[i].item.gameObject, EventTriggerType.PointerEnter, r, items[i].enter);
                Trigger(items[i].item.gameObject, EventTriggerType.PointerExit, r, "ExitPointer");
                at[i] = (RectTransform)items[i].item.gameObject.AddComponent(typeof(RectTransform));
            }
            (r.waterPos, r.goldPos, r.soilPos, r.ironPos, r.rockPos, r.siliconPos, r.uraniumPos, r.powerPos, r.nCardPos) = (at[0], at[1], at[2], at[3], at[4], at[5], at[6], at[7], at[8]);
            r.thisCanvas = Add<Canvas>(canvas);
            r.canvasRect = (RectTransform)canvas.AddComponent(typeof(RectTransform));
            // With panels on, each of ResourceInfo's new "…Panel" fields collects the fields after
            // it. A BarLevelUtil field gets a child carrying that script, which is filled in turn.
            Fill(r, r.gameObject, true, typeof(BarLevelUtil));
            // Relies on all three panel fields holding an object after Fill.
            foreach (GameObject panel in new[] { r.m_ResourcePanel, r.m_PowerPanel, r.m_NCardPanel }) panel.AddComponent(typeof(RectTransform));
        }

        /// <summary>The construction panel: category groups holding one tile a building type,
        /// named "Btn_&lt;UnitType number&gt;" over a "Panel_&lt;number&gt;" background, as GameMenu
        /// reads them.</summary>
        static void ConstructionPanel(GameMenu m, GameObject canvas)
        {
            m.m_ConstruPanel = Node("ConstruPanel", canvas);
            m.m_BtnConstruct = ButtonTo("Construct", canvas, m, "ToggleConstruPanel");
            m.m_BtnDestruct = ButtonTo("Destruct", canvas, m, "Destruct");
            // The add-ground button is stored in two GameMenu fields.
            m.m_BtnAddGround = m.m_Ground = ButtonTo("AddGround", canvas, m, "ConstructGround");
            m.m_BtnBack = ButtonTo("Back", m.m_ConstruPanel, m, "BackButtonClicked").gameObject;
            m.m_SelectTypePanel = Node("SelectType", m.m_ConstruPanel);
            // The six top-level categories, each with the method its button calls and the enum
            // listing its buildings. PublicServices and Goods have no enum, since they only open
            // sub-groups.
            var groups = new (string name, string show, Type buildings, GameObject parent)[]
            {
                ("Resources", "ShowResourcesPanel", typeof(GameMenu.ResourcesBuildings), m.m_SelectTypePanel),
                ("Power", "ShowPowerPanel", typeof(GameMenu.PowerBuildings), m.m_SelectTypePanel),
                ("Admin", "ShowAdminPanel", typeof(GameMenu.AdminBuildings), m.m_SelectTypePanel),
                ("Habita", "ShowHabitaPanel", typeof(GameMenu.ColonyBuildings), m.m_SelectTypePanel),
                ("PublicServices", "ShowPublicServicePanel", null, m.m_SelectTypePanel),
                ("Goods", "ShowGoodsPanel", null, m.m_SelectTypePanel),
            };
            // Both nodes must exist before the next array is built, because its entries take them
            // as parents.
            m.m_PublicServicesGroup = Node("PublicServicesGroup", m.m_ConstruPanel);
            m.m_GoodsPanel = Node("GoodsGroup", m.m_ConstruPanel);
            // Fifteen entries in all: the six above plus nine whose buttons sit inside the two
            // sub-groups.
            var all = groups.Concat(new (string name, string show, Type buildings, GameObject parent)[]
            {
                ("Education", "ShowEducationPanel", typeof(GameMenu.EducationBuildings), m.m_PublicServicesGroup),
                ("Recreation", "ShowRecreationPanel", typeof(GameMenu.RecreationBuildings), m.m_PublicServicesGroup),
                ("Health", "ShowHealthPanel", typeof(GameMenu.HealthBuildings), m.m_PublicServicesGroup),
                ("Waste", "ShowWastePanel", typeof(GameMenu.WasteBuildings), m.m_PublicServicesGroup),
                ("Security", "ShowSecurityPanel", typeof(GameMenu.SecurityBuildings), m.m_PublicServicesGroup),
                ("Fire", "ShowFirePanel", typeof(GameMenu.FireBuildings), m.m_PublicServicesGroup),
                ("Farms", "ShowFarmsPanel", typeof(GameMenu.FarmBuildings), m.m_GoodsPanel),
                ("Commerce", "ShowCommercePanel", typeof(GameMenu.CommerceBuildings), m.m_GoodsPanel),
                ("Factory", "ShowFactoryPanel", null, m.m_GoodsPanel),
            });
            // Seeded with the two sub-groups so they are not given a second "…Group" node.
            var panels = new Dictionary<string, GameObject> { ["PublicServices"] = m.m_PublicServicesGroup, ["Goods"] = m.m_GoodsPanel };
            foreach (var g in all)
            {
                ButtonTo(g.name, g.parent, m, g.show);
                // Every other category gets "<name>Group" under the construction panel; for
                // example, "Resources" becomes "ResourcesGroup". Factory gets its group too,
                // because this runs before the null-enum check.
                if (!panels.ContainsKey(g.name)) panels[g.name] = Node(g.name + "Group", m.m_ConstruPanel);
                if (g.buildings == null) continue;
                // Each name in a category's enum must also be a UnitManager.UnitTypes name;
                // otherwise Enum.Parse throws.
                foreach (string building in Enum.GetNames(g.buildings))
                {
                    int type = (int)Enum.Parse<UnitManager.UnitTypes>(building);
                    // Names carry the UnitTypes number, so a building whose type is 12 gets
                    // "Panel_12" holding "Btn_12".
                    Image panel = Add<Image>(Node("Panel_" + type, panels[g.name]));
                    // The tile has no onClick target; it reacts only through the three
                    // EventTrigger entries added next.
                    Button tile = ButtonTo("Btn_" + type, panel.gameObject, null, null);
                    Trigger(tile.gameObject, EventTriggerType.PointerEnter, m, "OnUnitConstruButtonMouseOver");
                    Trigger(tile.gameObject, EventTriggerType.PointerExit, m, "OnUnitConstruButtonMouseOut");
                    Trigger(tile.gameObject, EventTriggerType.PointerClick, m, "OnUnitClick");
                }
            }
            // These reads use fixed keys, so a category renamed in the arrays above must be
            // renamed here too, or the lookup throws KeyNotFoundException.
            m.m_ResourceGroup = panels["Resources"]; m.m_PowerGroup = panels["Power"]; m.m_AdminGroup = panels["Admin"];
            m.m_HabitaGroup = panels["Habita"]; m.m_EducationGroup = panels["Education"]; m.m_HealthGroup = panels["Health"];
            m.m_FireGroup = panels["Fire"]; m.m_SecurityGroup = panels["Security"]; m.m_WasteGroup = panels["Waste"];
            m.m_RecreationGroup = panels["Recreation"]; m.m_FarmsPanel = panels["Farms"]; m.m_CommercePanel = panels["Commerce"];
            m.m_FactoryPanel = panels["Factory"];
            m.m_InfoPanel = Node("InfoPanel", canvas);
            // Creates only GameMenu's UI fields still empty after all the steps above, all under
            // the info panel.
            Fill(m, m.m_InfoPanel);
        }

        /// <summary>
        /// Set by Prefabs and returned by Asset, so they are null until Prefabs has run.
        /// </summary>
        static GameObject s_GroundPlot, s_BuildingPlot, s_Red, s_Blue;

        /// <summary>Blank placeholder prefabs: the ghost's red and blue copies, and a plot (PlotData,
        /// Outline, a collider for the grid's raycast) for ground and for each stage of a building.</summary>
        static void Prefabs(GameObject templates)
        {
            // Ground and building plots share this setup and differ only in the isBuildingWorldUI
            // flag.
            GameObject Plot(string name, bool ui)
            {
                GameObject go = Node(name, templates);
                Add<PlotData>(go, p => p.isBuildingWorldUI = ui);
                Add<Outline>(go);
                Add<BuildingColliderScript>(go);
                // The box spans y 0 to 2 and covers 5 by 5 units around the plot's origin.
                Add<BoxCollider>(go, b => { b.center = new Vector3(0, 1, 0); b.size = new Vector3(5, 2, 5); });
                return go;
            }
            s_GroundPlot = Plot("GroundPlot", false);
            s_BuildingPlot = Plot("BuildingPlot", true);
            // The building's world UI: emoticons and the level-reach bars, facing the camera.
            GameObject ui = Node("WorldUI", s_BuildingPlot, false), fading = Node("FadingEmoticon", templates);
            Add<FadeoutDestroy>(fading, f => { f.spriteRenderer = Add<SpriteRenderer>(fading); f.fadeSpeed = 1; f.fadeDelay = 0.5f; });
            Add<CamLookAtScript>(ui);
            // TwoDEmo and the TwoDEmoticons below are given the same fading template.
            Add<TwoDEmo>(ui, e => e.emoticonsPrefab = fading);
            Add<BuildingWorldUI>(ui, w =>
            {
                w.emoticonsTwoD = Add<TwoDEmoticons>(Node("Emoticons2D", ui, false), e => e.emoticonsPrefab = fading);
                w.levelReachnessUtil = Add<LevelReachnessUtil>(Node("LevelReach", ui, false), l => Fill(l, l.gameObject));
            });
            s_Red = Node("GhostRed", templates);
            s_Blue = Node("GhostBlue", templates);
        }

        /// <summary>The project's assets the scripts load that are not files here: the prefabs above
        /// and the images of the add-ground button and the construction tiles.</summary>
        public static UnityEngine.Object Asset(string path, Type type)
        {
            // Only sprites under the AddLands and BuildingTile paths exist. Each is a blank 2×2
            // texture named after the path minus its 7-character "Images/" prefix; for example,
            // "Images/AddLands" gives "AddLands". Any other sprite path gives null.
            if (type == typeof(Sprite))
                return path.StartsWith("Images/AddLands") || path.StartsWith("Images/BuildingTile") ? Sprite.Create(new Texture2D(2, 2) { name = path.Substring(7) }, default, default) : null;
            if (!path.StartsWith("Buildings/")) return null;
            // The "Red"/"Blue" ending is tested before the folder, so "Buildings/Ground/TileRed"
            // gives the red ghost. Otherwise, "Buildings/Ground/…" gives the ground plot and any
            // other "Buildings/" path gives the building plot, whatever type was asked for.
            return path.EndsWith("Red") ? s_Red : path.EndsWith("Blue") ? s_Blue : path.StartsWith("Buildings/Ground/") ? s_GroundPlot : s_BuildingPlot;
        }

        /// <summary>The level-up and add-floor icons: buttons over the building calling its IconsNode.</summary>
        static void LevelIcons(IconsNode n)
        {
            // Needs iconRoot to be set. BuildingOptions calls this after assigning iconRoot and
            // before Fill, so Fill leaves these two fields alone.
            n.levelUp = ButtonTo("levelUp", n.iconRoot.gameObject, n, "LevelUp").gameObject;
            n.addFloor = ButtonTo("addFloor", n.iconRoot.gameObject, n, "AddFloor").gameObject;
        }

        /// <summary>The overlay template put over each building (BuildingFXUnit and its nodes).</summary>
        static GameObject BuildingOptions(GameObject templates, GameObject root)
        {
            GameObject go = Node("BuildingOptions", templates);
            // Both lookups find their component because this runs from UnitManager's setter, after
            // both are on the root.
            BuildingFXUnit fx = Add<BuildingFXUnit>(go, f => { f.m_GameManager = root.GetComponent<GameManager>(); f.unitManager = root.GetComponent<UnitManager>(); });
            fx.fxRoot = go.transform;
            fx.missingColor = Color.red;
            // After LevelIcons and Fill have made the icons, every direct child of the icon root
            // is switched off, so all icons start hidden.
            fx.iconsNode = Add<IconsNode>(Node("Icons", go), n => { n.buildingFXUnit = fx; n.bg = Add<Image>(n.gameObject); n.iconRoot = Node("IconRoot", n.gameObject).transform; LevelIcons(n); Fill(n, n.iconRoot.gameObject); foreach (Transform icon in n.iconRoot) icon.gameObject.SetActive(false); });
            // The message root is a child of the overlay itself, not of the Message node, and
            // starts inactive.
            fx.messageNode = Add<MessageNode>(Node("Message", go), n => { n.buildingFXUnit = fx; n.messageRoot = Node("MessageRoot", go, false).transform; n.messageText = Label("MessageText", n.messageRoot.gameObject, ""); });
            GameObject emoticon = Node("Emoticon", templates);
            Add<EmotiTranslate>(emoticon, e => { e.spRenderer = Add<SpriteRenderer>(emoticon); e.speed = 1; e.timeToDestroyAfter = 1; });
            fx.emoticonsNode = Add<EmoticonsNode>(Node("Emoticons", go, false), n => { n.buildingHUDUnit = fx; n.emoticonPrefab = emoticon; });
            // The emoticon producer and EmoticonsNode share the same emoticon template.
            Add<EmoticonsProducerScript>(fx.emoticonsNode.gameObject, e => e.emoticonsGO = emoticon);
            Add<Billboard>(go, b => b.hud = go.transform);
            // With BarsNode and BarUnit as extras, an empty barsNode field gets a BarsNode child
            // whose BarUnit fields get BarUnit children.
            Fill(fx, go, typeof(BarsNode), typeof(BarUnit));
            // Relies on Fill having set barsNode; the back-link can only be made afterwards.
            fx.barsNode.buildingHUDUnit = fx;
            return go;
        }
    }
}
