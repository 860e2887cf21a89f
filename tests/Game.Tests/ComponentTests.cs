/*
 * Drives the game's small visual and helper components one at a time. Make builds each one on a
 * fresh object with its fields filled in before it wakes. The test then steps it with EngineLoop
 * frames or timed runs and reads back transforms, alphas, child counts, log lines and labels. The
 * constructor resets the loop and subscribes to Unity's log. Dispose unsubscribes and fails the
 * test if any exception was logged, so a component that throws mid-frame fails even when its
 * asserts pass. Make, Obj, Frames and Near are the helpers the tests share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.GUI;
using LorroVel.nStations.Tests;
using LorroVel.nStations.Units;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The visual and helper components, each on objects of its own, over frames.</summary>
    public class ComponentTests : IDisposable
    {
        /// <summary>
        /// Every log message received while the test runs, with its type. DebugScriptsLogOnSpace
        /// reads the texts and Dispose scans the types.
        /// </summary>
        readonly List<(string text, LogType type)> m_Log = new List<(string, LogType)>();

        /// <summary>
        /// xUnit constructs this class anew for each test, so resetting EngineLoop here gives every
        /// test a fresh frame loop and clock.
        /// </summary>
        public ComponentTests()
        {
            EngineLoop.Reset();
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string text, string stack, LogType type) { m_Log.Add((text, type)); }

        public void Dispose()
        {
            // Unsubscribing first keeps this instance's handler from collecting log lines during
            // later tests.
            Application.logMessageReceived -= OnLog;
            // Checked after the test body, so an exception logged in any frame fails the test even
            // if every assert passed.
            Assert.DoesNotContain(m_Log, l => l.type == LogType.Exception);
        }

        /// <summary>A component whose fields are set before Awake/OnEnable, as a scene or prefab holds them.</summary>
        static T Make<T>(Action<T> set = null, params Type[] with) where T : Component
        {
            // Components listed in with are added at creation, so they exist before T's Awake
            // looks for them, as the CanvasGroup, RectTransform and Rigidbody cases need.
            GameObject go = new GameObject(typeof(T).Name, with);
            // Deactivating before AddComponent holds back T's Awake and OnEnable until the object
            // is switched on again below. That lets set run first, like fields serialized in a
            // scene.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            // set is optional; without it the component wakes with its default field values.
            set?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        static GameObject Obj(string name = "o", GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the local position as given rather than preserving the world
            // position under the new parent.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            // With active false the object starts hidden, as the landing, menu and screen parts
            // need.
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// The tests' figures rely on a frame being a sixtieth of a second: 30 degrees per second
        /// over 60 frames gives 30.
        /// </summary>
        static void Frames(int n) { for (int i = 0; i < n; i++) EngineLoop.Frame(); }
        /// <summary>
        /// Compares the length of the difference vector against 1e-3 rather than each axis. Vector2
        /// arguments convert implicitly to Vector3 with z zero.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

        [Fact]
        public void PermaRotateTurnsOnItsAxisInUnscaledTime()
        {
            // A zero time scale shows the rotation runs on unscaled time; scaled time would leave
            // all three at zero.
            Time.timeScale = 0;
            var r = new PermaRotate[3];
            // The lambda captures the loop variable, which works only because Make invokes it at
            // once, before i changes. rotationID 0, 1 and 2 select z, y and x in that order.
            for (int i = 0; i < 3; i++) r[i] = Make<PermaRotate>(p => { p.rotateSpeed = 30; p.rotationID = i; });
            Frames(60);
            Assert.Equal(30f, r[0].transform.eulerAngles.z, 3);
            Assert.Equal(30f, r[1].transform.eulerAngles.y, 3);
            Assert.Equal(30f, r[2].transform.eulerAngles.x, 3);
            // A disabled object stops turning, so its z holds at 30 through the next ten frames.
            r[0].gameObject.SetActive(false);
            Frames(10);
            Assert.Equal(30f, r[0].transform.eulerAngles.z, 3);
        }

        [Fact]
        public void ScaleSinPunchesOnSpaceAndSettlesAtItsScale()
        {
            int calls = 0;
            ScaleSin s = Make<ScaleSin>(c => { c.maxScale = 1; c.timeOfScalePlay = 3; c.elasticScaleSpeed = 3; c.onScale = new UnityEvent(); });
            s.onScale.AddListener(() => calls++);
            // One Space press fires onScale once and punches the scale to 1.562 after a single
            // frame. Seventy more frames bring it back to maxScale 1 within two decimals.
            Input.PressKey(KeyCode.Space);
            EngineLoop.Frame();
            Assert.Equal(1, calls);
            Assert.Equal(1.562f, s.transform.localScale.x, 3);
            Frames(70);
            Assert.Equal(1f, s.transform.localScale.y, 2);
        }

        [Fact]
        public void ScaleFromZeroTriggerOvershootsSettlesAndShrinksAway()
        {
            int calls = 0;
            var ev = new UnityEvent();
            ev.AddListener(() => calls++);
            // playOnEnable starts the transit inside Make itself, so onScale has already fired
            // once before any frame runs.
            ScaleFromZeroTrigger t = Make<ScaleFromZeroTrigger>(c => { c.onScale = ev; c.scaleSpeed = 10; c.heartBeatMagnitude = 1.2f; c.playOnEnable = true; c.ignoreDisable = true; });
            Assert.Equal(1, calls);
            Assert.True(t.IsOnTransit());
            float max = 0;
            // Tracks the largest x across 120 frames to catch the overshoot toward
            // heartBeatMagnitude 1.2 before the scale settles at one.
            for (int i = 0; i < 120; i++) { EngineLoop.Frame(); max = Math.Max(max, t.transform.localScale.x); }
            Assert.InRange(max, 1.18f, 1.2f);
            Near(Vector3.one, t.transform.localScale);
            Assert.False(t.IsOnTransit());
            // SetOff shrinks the scale to zero and then deactivates the object, checked after
            // another 120 frames.
            t.SetOff();
            Frames(120);
            Near(Vector3.zero, t.transform.localScale);
            Assert.False(t.gameObject.activeSelf);
        }

        [Fact]
        public void FadesRunTheirAlphaAndDestroy()
        {
            // Each fade is wired differently. FadeOnEnable gets its CanvasGroup in set, and
            // FadeOutUtility exposes a CanvasGroup added at creation as thisCG. The two sprite
            // components get fresh SpriteRenderers.
            FadeOnEnable fin = Make<FadeOnEnable>(c => { c.canvasGroup = c.gameObject.AddComponent<CanvasGroup>(); c.fadeSpeed = 2; });
            FadeOutUtility fout = Make<FadeOutUtility>(c => c.fadeSpeed = 2, typeof(CanvasGroup));
            FadeoutDestroy fd = Make<FadeoutDestroy>(c => { c.spriteRenderer = c.gameObject.AddComponent<SpriteRenderer>(); c.fadeDelay = 0.5f; c.fadeSpeed = 1; });
            EmotiTranslate et = Make<EmotiTranslate>(c => { c.spRenderer = c.gameObject.AddComponent<SpriteRenderer>(); c.speed = 1; c.timeToDestroyAfter = 2; });
            // At fadeSpeed 2, fifteen frames (a quarter second) take both canvas fades halfway to
            // 0.5. FadeoutDestroy is still inside its 0.5 s delay at full alpha.
            Frames(15);
            Assert.Equal(0.5f, fin.canvasGroup.alpha, 4);
            Assert.Equal(0.5f, fout.thisCG.alpha, 4);
            Assert.Equal(1f, fd.spriteRenderer.color.a);
            // After sixty frames (one second) the in-fade is capped at 1 and the out-fade has
            // destroyed its component. EmotiTranslate has risen 1 unit at speed 1 and, halfway
            // through its 2 s life, sits at alpha 0.5. FadeoutDestroy is about half faded.
            Frames(45);
            Assert.Equal(1f, fin.canvasGroup.alpha);
            Assert.True(fout == null);
            Assert.Equal(1f, et.transform.position.y, 3);
            Assert.Equal(0.5f, et.spRenderer.color.a, 3);
            Assert.InRange(fd.spriteRenderer.color.a, 0.45f, 0.55f);
            // Unity's overloaded == reports destroyed objects as null, which these checks rely on.
            Frames(70);
            Assert.True(fd == null);
            Assert.True(et == null);
            // timeToDestroyAfter 9 is far off, so the null after one frame shows that disabling
            // alone destroys an EmotiTranslate.
            EmotiTranslate off = Make<EmotiTranslate>(c => { c.spRenderer = c.gameObject.AddComponent<SpriteRenderer>(); c.timeToDestroyAfter = 9; });
            off.gameObject.SetActive(false);
            EngineLoop.Frame();
            Assert.True(off == null);
        }

        [Fact]
        public void DisappearUpMovesFadesTurnsOffAndReplays()
        {
            // The RectTransform added at creation gives it an anchoredPosition to move. Ten units
            // at speed 50 take 0.2 s.
            DisappearUp d = Make<DisappearUp>(c => { c.cg = c.gameObject.AddComponent<CanvasGroup>(); c.distanceToTravel = 10; c.speed = 50; c.minALpha = 0.2f; }, typeof(RectTransform));
            // After 0.1 s it is halfway at y 5, and alpha is halfway from 1 to minALpha 0.2: 1 -
            // 0.5 * 0.8 = 0.6.
            EngineLoop.Run(0.1f);
            RectTransform rt = (RectTransform)d.transform;
            Near(new Vector2(0, 5), rt.anchoredPosition);
            Assert.Equal(0.6f, d.cg.alpha, 3);
            // Seven more frames pass 0.2 s in total, so it stops exactly at 10 with alpha 0.2 and
            // turns itself off.
            Frames(7);
            Assert.False(d.gameObject.activeSelf);
            Assert.Equal(new Vector2(0, 10), rt.anchoredPosition);
            Assert.Equal(0.2f, d.cg.alpha, 4);
            // Re-enabling restarts from the origin, and the enable itself already advances one
            // step of 50 * deltaTime without a frame.
            d.gameObject.SetActive(true);
            Near(new Vector2(0, 50 * Time.deltaTime), rt.anchoredPosition);
        }

        [Fact]
        public void EmoticonEmittersSpawnOnTheirPeriod()
        {
            // The prefab carries a SpriteRenderer because the spawned emoticons' sprites are read
            // back.
            GameObject prefab = Obj("Emoticon");
            prefab.AddComponent<SpriteRenderer>();
            Sprite happy = new Sprite { name = "happy" };
            TwoDEmo emo = Make<TwoDEmo>(c => c.emoticonsPrefab = prefab);
            // TurnOn places the emitter at the given point raised on y by the height argument, 2
            // here. Both emitters hold one child before any frame runs.
            emo.TurnOn(happy, 2, new Vector3(3, 0, 4));
            Assert.Equal(new Vector3(3, 2, 4), emo.transform.position);
            TwoDEmoticons emos = Make<TwoDEmoticons>(c => { c.emoticonsPrefab = prefab; c.m_CurrentSprite = happy; });
            Assert.Equal(1, emo.transform.childCount);
            Assert.Equal(1, emos.transform.childCount);
            // After 95 frames each emitter has exactly two children, every one showing the happy
            // sprite.
            Frames(95);
            Assert.Equal(2, emo.transform.childCount);
            Assert.Equal(2, emos.transform.childCount);
            Assert.All(emos.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Same(happy, r.sprite));

            // A disabled PopulationManager sits in the scene while EmoticonsNode runs. The
            // GroundUnit built from null parts only serves as the FX unit's owner.
            Obj("Population").AddComponent<PopulationManager>().enabled = false;
            BuildingFXUnit fx = Obj("FX").AddComponent<BuildingFXUnit>();
            fx.ownerBuilding = new GroundUnit(Vector3.zero, Vector3.zero, null, null, null, null, null);
            EmoticonsNode node = Make<EmoticonsNode>(c => { c.buildingHUDUnit = fx; c.emoticonPrefab = prefab; });
            // After 65 frames the node has spawned one emoticon.
            Frames(65);
            Assert.Equal(1, node.transform.childCount);

            EmoticonsProducerScript producer = emos.gameObject.AddComponent<EmoticonsProducerScript>();
            // CloseAnimation followed by a frame leaves the emitter's two existing children in
            // place.
            producer.CloseAnimation();
            EngineLoop.Frame();
            Assert.Equal(2, emos.transform.childCount);
        }

        [Fact]
        public void BarsSetTheirScalesAndFill()
        {
            BarUnit bar = Make<BarUnit>(c => { c.barRoot = Obj("Root").transform; c.barScale = 0.5f; });
            // SetScale(50) gives y 5 and SetScale(150) gives 10 rather than 15, so large inputs
            // are capped. x and z stay 1.
            bar.SetScale(50);
            Assert.Equal(new Vector3(1, 5, 1), bar.barRoot.localScale);
            bar.SetScale(150);
            Assert.Equal(new Vector3(1, 10, 1), bar.barRoot.localScale);

            BarLevelUtil level = Make<BarLevelUtil>(c => c.fillImage = Obj().AddComponent<Image>());
            level.SetFillImage(0.25f);
            Assert.Equal(0.25f, level.fillImage.fillAmount);

            LevelReachnessUtil reach = Make<LevelReachnessUtil>(c => { c.joyTransform = Obj().transform; c.pollutionTransform = Obj().transform; c.healthTransform = Obj().transform; });
            // The object starts off to show that InitialiseLevelReachnessUI turns it back on. Joy
            // and health become x scales, and the false flag hides the pollution bar.
            reach.gameObject.SetActive(false);
            reach.InitialiseLevelReachnessUI(0.5f, 0.2f, 0.9f, false);
            Assert.True(reach.gameObject.activeSelf);
            Assert.Equal(new Vector3(0.5f, 1, 1), reach.joyTransform.localScale);
            Assert.Equal(new Vector3(0.9f, 1, 1), reach.healthTransform.localScale);
            Assert.False(reach.pollutionTransform.gameObject.activeSelf);
        }

        [Fact]
        public void SavingAnimationTurnsTheDiscAndBobsTheArrowWhileSaving()
        {
            GameObject menu = Obj("Menu");
            // GameMenu sits on an inactive object, so it never wakes. Its m_Menu is set by hand
            // and checked as hidden at the end.
            GameMenu gameMenu = Obj("GameMenu", null, false).AddComponent<GameMenu>();
            gameMenu.m_Menu = menu;
            SavingAnimation s = Make<SavingAnimation>(c =>
            {
                c.gamemenu = gameMenu;
                c.saveBtn = Obj().AddComponent<Button>(); c.mainMenuBtn = Obj().AddComponent<Button>(); c.prefBtn = Obj().AddComponent<Button>();
                c.m_Disc = Obj("Disc"); c.m_Arrow = Obj("Arrow"); c.m_Panel = Obj("Panel");
                c.m_Arrow.transform.position = new Vector3(0, 10, 0);
            });
            Assert.False(s.m_Panel.activeSelf);
            // Animate(true) shows the panel and disables all three buttons until saving ends.
            s.Animate(true);
            Assert.True(s.m_Panel.activeSelf);
            Assert.False(s.saveBtn.interactable || s.mainMenuBtn.interactable || s.prefBtn.interactable);
            // A quarter second turns the disc to 270 on z and lowers the arrow from 10 to 6.875;
            // another fifteen frames reach 6.25.
            Frames(15);
            Assert.Equal(270f, s.m_Disc.transform.eulerAngles.z, 2);
            Assert.Equal(6.875f, s.m_Arrow.transform.position.y, 3);
            Frames(15);
            Assert.Equal(6.25f, s.m_Arrow.transform.position.y, 3);
            // After Animate(false) the arrow stays at 6.25, the buttons are interactable again,
            // and both the panel and the game menu are hidden.
            s.Animate(false);
            Frames(15);
            Assert.Equal(6.25f, s.m_Arrow.transform.position.y, 3);
            Assert.True(s.saveBtn.interactable && s.mainMenuBtn.interactable && s.prefBtn.interactable);
            Assert.False(s.m_Panel.activeSelf || menu.activeSelf);
        }

        [Fact]
        public void LandingAnimationLandsLevelsUpAndDownAndTakesOff()
        {
            // Local helper that makes n hidden objects for the level, level-up and level-down
            // slots.
            GameObject[] Set(int n) { return Enumerable.Range(0, n).Select(i => Obj("m", null, false)).ToArray(); }
            LandingAnimation a = Make<LandingAnimation>(c =>
            {
                c.m_Levels = Set(5); c.m_LevelUp = Set(4); c.m_LevelDown = Set(4);
                c.m_Landing = Obj("Landing", null, false); c.m_TakeOff = Obj("TakeOff", null, false);
                c.m_Landing.transform.position = new Vector3(3, 52, 2.5f);
            });
            // DoLand brings the landing object from (3, 52, 2.5) down to (0, 22, 2.5) within 60
            // frames. After a further 6 s it is hidden and the first level shows.
            a.DoLand();
            Frames(60);
            Assert.Equal(new Vector3(0, 22, 2.5f), a.m_Landing.transform.position);
            EngineLoop.Run(6);
            Assert.False(a.m_Landing.activeSelf);
            Assert.True(a.m_Levels[0].activeSelf);
            // Each change shows its transition object and hides the current level at once. Once
            // the run time passes, the new level shows and m_Level updates, from 1 to 2 going up
            // and back to 1 going down.
            a.LevelUp();
            Assert.True(a.m_LevelUp[0].activeSelf && !a.m_Levels[0].activeSelf);
            EngineLoop.Run(13.3f);
            Assert.Equal(2, a.m_Level);
            Assert.True(a.m_Levels[1].activeSelf && !a.m_LevelUp[0].activeSelf);
            a.LevelDown();
            Assert.True(a.m_LevelDown[0].activeSelf && !a.m_Levels[1].activeSelf);
            EngineLoop.Run(10.1f);
            Assert.Equal(1, a.m_Level);
            Assert.True(a.m_Levels[0].activeSelf && !a.m_LevelDown[0].activeSelf);
            // TakeOff hides the level. After 7.5 s the take-off object is hidden and left at (0,
            // 50, 0).
            a.TakeOff();
            Assert.True(a.m_TakeOff.activeSelf && !a.m_Levels[0].activeSelf);
            EngineLoop.Run(7.5f);
            Assert.False(a.m_TakeOff.activeSelf);
            Assert.Equal(new Vector3(0, 50, 0), a.m_TakeOff.transform.position);
        }

        [Fact]
        public void FacingComponentsTurnToTheCamera()
        {
            Camera cam = Obj("Main Camera").AddComponent<Camera>();
            // The MainCamera tag makes Camera.main return this camera.
            cam.tag = "MainCamera";
            cam.transform.rotation = Quaternion.Euler(60, 30, 0);
            Billboard b = Make<Billboard>(c => c.hud = c.transform);
            CamLookAtScript look = Make<CamLookAtScript>();
            ConfirmCancelCreateUnit confirm = Make<ConfirmCancelCreateUnit>();
            // Billboard matches the camera's forward and up on enable, with no frame run.
            Near(cam.transform.forward, b.transform.forward);
            Near(cam.transform.up, b.transform.up);
            confirm.Show();
            Frames(25);
            // While shown, the confirm faces world forward after 25 frames despite the tilted
            // camera.
            Near(Vector3.forward, confirm.transform.forward);
            // A camera pitched 90 degrees looks straight down, so its forward is down and its up
            // is world forward. All three components copy that within ten frames.
            cam.transform.rotation = Quaternion.Euler(90, 0, 0);
            Frames(10);
            foreach (Component c in new Component[] { b, look, confirm })
            {
                Near(Vector3.down, c.transform.forward);
                Near(Vector3.forward, c.transform.up);
            }
            // Once hidden, the confirm keeps its last facing even after the camera turns back.
            confirm.Hide();
            cam.transform.rotation = Quaternion.identity;
            Frames(60);
            Near(Vector3.down, confirm.transform.forward);
        }

        [Fact]
        public void BuildingHighlightStackShowsTheLatestRequest()
        {
            GameObject plot = Obj("Plot");
            plot.AddComponent<Outline>();
            PlotData data = plot.AddComponent<PlotData>();
            // The Outline is added before InitialiseOutliner so the plot data has one to drive.
            data.InitialiseOutliner();
            BuildingColliderScript col = Obj("Collider", Obj("Model", plot)).AddComponent<BuildingColliderScript>();
            // A collider two levels below the plot resolves to the plot's PlotData. A loose
            // collider with no PlotData above it yields null.
            Assert.Same(data, col.GetPlotData());
            Assert.Null(Obj("Loose").AddComponent<BuildingColliderScript>().GetPlotData());

            BaseUnit unit = new GroundUnit(Vector3.zero, Vector3.zero, null, null, null, null, null) { plotData = data };
            unit.buildingFXUnit = Obj("FX").AddComponent<BuildingFXUnit>();
            unit.buildingFXUnit.ownerBuilding = unit;
            BuildingUIManager ui = Obj("UI").AddComponent<BuildingUIManager>();
            // Adding the manager registers it as the static instance.
            Assert.Same(ui, BuildingUIManager.instance);
            Outline outline = plot.GetComponent<Outline>();
            Assert.False(outline.enabled);
            // Each SetLayer with true stacks a color request, and the latest one, green, shows at
            // width 4.
            ui.SetLayer(unit, Color.red, true);
            ui.SetLayer(unit, Color.green, true);
            Assert.Equal((Color.green, 4f), (outline.OutlineColor, outline.OutlineWidth));
            // HighlightOn sets color and width directly, overriding the stacked request without
            // adding to it.
            data.HighlightOn(Color.red, 8);
            Assert.Equal((Color.red, 8f), (outline.OutlineColor, outline.OutlineWidth));
            // Removing red shows green at 4 again despite the direct override. Removing green then
            // empties colorRequests and disables the outline.
            ui.SetLayer(unit, Color.red);
            Assert.Equal((Color.green, 4f), (outline.OutlineColor, outline.OutlineWidth));
            ui.SetLayer(unit, Color.green);
            Assert.False(outline.enabled);
            Assert.Empty(data.colorRequests);
        }

        [Fact]
        public void EnableHelpersSelectPauseAndSwitchScreens()
        {
            InputField field = Obj("Field").AddComponent<InputField>();
            AutoselectIFEnable auto = Make<AutoselectIFEnable>(c => c.iF = field);
            EngineLoop.Frame();
            // Focus arrives on the second frame, not the first, and disabling the helper drops it.
            Assert.False(field.isFocused);
            EngineLoop.Frame();
            Assert.True(field.isFocused);
            auto.gameObject.SetActive(false);
            Assert.False(field.isFocused);

            PauseOnEnable pause = Make<PauseOnEnable>();
            // Enabling PauseOnEnable zeroes the time scale, and disabling it sets the scale back
            // to 1.
            Assert.Equal(0f, Time.timeScale);
            pause.gameObject.SetActive(false);
            Assert.Equal(1f, Time.timeScale);

            ScreenIdentity screen = Obj("Login").AddComponent<ScreenIdentity>();
            Obj("Hidden", screen.gameObject, false).AddComponent<Image>();
            Image shown = Obj("Shown", screen.gameObject).AddComponent<Image>();
            // SetUp takes the screen name from the object name. It picks the Shown image rather
            // than the inactive first child.
            screen.SetUp();
            Assert.Equal(("Login", screen, shown), (screen.ScreenName, screen.Screen, screen.ScreenImage));
            screen.Close();
            Assert.False(screen.gameObject.activeSelf);
            screen.Open();
            Assert.True(screen.gameObject.activeSelf);
        }

        [Fact]
        public void FPSDisplayPrintsTheSmoothedFrameTime()
        {
            Make<FPSDisplay>();
            EngineLoop.Frame();
            // The smoothed value climbs from zero. One frame reads 1.7 ms, a tenth of a 16.7 ms
            // frame; 120 frames settle at 16.7 ms, or 60 fps.
            Assert.Equal(new[] { "1.7 ms (600 fps)" }, GUI.s_Labels);
            Frames(119);
            Assert.Equal(new[] { "16.7 ms (60 fps)" }, GUI.s_Labels);
        }

        [Fact]
        public void TimeConvertorStartsAtTheLargestUnit()
        {
            // Fields go only as high as needed: 59 s is minutes:seconds, 3661 is 1 h 1 min 1 s,
            // and 90061 adds a day. The last value is 31104000 s (360 days of 86400) plus 2 days
            // and 5 s; it fills six fields, with the 360-day span counted as one of the top field.
            Assert.Equal("00:59", TimeConvertor.DigitalTimeConverter(59));
            Assert.Equal("01:01:01", TimeConvertor.DigitalTimeConverter(3661));
            Assert.Equal("01:01:01:01", TimeConvertor.DigitalTimeConverter(90061));
            Assert.Equal("01:00:02:00:00:05", TimeConvertor.DigitalTimeConverter(31104000 + 2 * 86400 + 5));
        }

        [Fact]
        public void TipManagerShowsATipForItsDisplayTime()
        {
            TipManager tips = Make<TipManager>(c => { c.m_Panel = Obj("Panel"); c.m_TipText = Obj("Text").AddComponent<Text>(); });
            EngineLoop.Frame();
            // The panel starts hidden. Showing a second tip at 4 s restarts the clock: 4.9 s later
            // the new text is still shown, and by 5.1 s the panel is gone.
            Assert.False(tips.m_Panel.activeSelf);
            tips.Show("first");
            EngineLoop.Run(4);
            tips.Show("second");
            EngineLoop.Run(4.9f);
            Assert.True(tips.m_Panel.activeSelf);
            Assert.Equal("second", tips.m_TipText.text);
            EngineLoop.Run(0.2f);
            Assert.False(tips.m_Panel.activeSelf);
        }

        [Fact]
        public void DebugScriptsLogOnSpace()
        {
            GameObject low = Obj("Low"), high = Obj("High");
            low.AddComponent<BoxCollider>().transform.position = new Vector3(0, 2, 0);
            BoxCollider box = high.AddComponent<BoxCollider>();
            // The unit box scaled by (2, 3, 4) at y 6 spans x ±1, y 4.5 to 7.5 and z ±2. The
            // expected log is the name of the higher collider, then High's bounds max and min.
            high.transform.position = new Vector3(0, 6, 0);
            high.transform.localScale = new Vector3(2, 3, 4);
            Make<TopColliders>(c => c.point = Vector3.zero);
            Make<test>(c => c.col = box);
            Frames(2);
            // Nothing is logged before Space is pressed.
            Assert.Empty(m_Log);
            Input.PressKey(KeyCode.Space);
            EngineLoop.Frame();
            Assert.Equal(new[] { "High", "(1.00, 7.50, 2.00)", "(-1.00, 4.50, -2.00)" }, m_Log.Select(l => l.text));
        }

        [Fact]
        public void ExampleWheelControllerSpinsOnTheArrowKeys()
        {
            ExampleWheelController w = Make<ExampleWheelController>(c => c.acceleration = 2, typeof(Rigidbody));
            Rigidbody body = w.GetComponent<Rigidbody>();
            Input.HoldKey(KeyCode.UpArrow, true);
            Frames(10);
            Input.HoldKey(KeyCode.UpArrow, false);
            // Holding Up for ten frames at acceleration 2 gives -20 on x, and one Down press adds
            // 2 back, to -18. maxAngularVelocity reads 100 rather than Unity's default 7.
            Assert.Equal(-20f, body.angularVelocity.x, 3);
            Assert.Equal(100f, body.maxAngularVelocity);
            Input.PressKey(KeyCode.DownArrow);
            EngineLoop.Frame();
            Assert.Equal(-18f, body.angularVelocity.x, 3);
        }

        [Fact]
        public void MaterialFactoryCachesOneMaterialPerShaderAndDisposesThem()
        {
            var factory = new MaterialFactory();
            // Get builds a DontSave material named after the shader path and returns the same
            // instance on repeat calls.
            Material bloom = factory.Get("Hidden/Post FX/Bloom");
            Assert.Equal("PostFX - Bloom", bloom.name);
            Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
            Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
            Material fog = factory.Get("Fog");
            // Dispose destroys every cached material. After a frame both read as null, and the
            // next Get makes a new one.
            factory.Dispose();
            EngineLoop.Frame();
            Assert.True(bloom == null && fog == null);
            Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
        }
    }
}
