// The reusable interface components, on a screen canvas with an event system, driven by the pointer frame by frame;
// and the game's own menu navigation, fade and fly-to effects on its running scene.
using System.Linq;
using Rennotra.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiComponentTests
{
    // The screen is 1080 x 1920: its centre, where the elements below sit.
    static readonly Vector2 centre = new Vector2(540, 960);

    // An empty engine with an event system and a screen canvas, as a scene holds them.
    static Canvas Screen()
    {
        Parts.Clean();
        // The event system carries the game's StandaloneInputModuleV2, which one test below finds
        // and asks what lies under the pointer.
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModuleV2));
        // The GraphicRaycaster lets pointer events reach the Images placed on this canvas.
        return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();
    }

    // An element in the middle of its parent, held inactive until the test has set it up.
    static RectTransform Element(Transform parent, float width, float height, params System.Type[] components)
    {
        var go = new GameObject("Element", typeof(RectTransform));
        // While the object is inactive, Awake and OnEnable of the components added below wait
        // until the test activates it, after their fields are filled.
        go.SetActive(false);
        // Passing false keeps the local values, so with the default centre anchors the element
        // sits in the middle of its parent.
        go.transform.SetParent(parent, false);
        foreach (var type in components) go.AddComponent(type);
        var rect = (RectTransform)go.transform;
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    /// <summary>
    /// Each call is one frame: pointer position and button state are set, then one step lets the
    /// event system see them. Press and drag therefore arrive in separate frames.
    /// </summary>
    static void Pointer(Vector2 position, bool down)
    {
        StandIn.SetPointer(position, down);
        StandIn.Step();
    }

    [Fact]
    public void UICameraRect_FitsTheCameraToThePanelInPixels()
    {
        var canvas = Screen();
        canvas.scaleFactor = 2;
        var panel = Element(canvas.transform, 100, 50, typeof(UICameraRect));
        panel.anchoredPosition = new Vector2(10, 20);
        var camera = new GameObject("Preview").AddComponent<Camera>();
        panel.GetComponent<UICameraRect>()._camera = camera;
        panel.gameObject.SetActive(true);
        StandIn.Step();
        // Scale factor 2 turns 100 x 50 into 200 x 100 pixels. The centre (540, 960) plus twice
        // (10, 20) gives (560, 1000), and minus half the size gives (460, 950).
        Assert.Equal(new Rect(460, 950, 200, 100).ToString(), camera.pixelRect.ToString());
    }

    [Fact]
    public void WorldToCanvasRect_KeepsTheRectOverItsTargetAndClampedOnScreen()
    {
        var canvas = Screen();
        var camera = Parts.MainCamera(Quaternion.identity);
        var target = new GameObject("Target").transform;
        target.position = new Vector3(1, 2, 10);
        var marker = Element(canvas.transform, 100, 100, typeof(WorldToCanvasRect));
        marker.GetComponent<WorldToCanvasRect>().transformTarget = target;
        marker.gameObject.SetActive(true);
        StandIn.Step();
        // Without clamping, the marker's screen x and y match the camera's projection of the
        // target. The target depth 10 is put in as z so the two vectors compare.
        Parts.Near(camera.WorldToScreenPoint(target.position), new Vector3(marker.position.x, marker.position.y, 10));

        target.position = new Vector3(100, 2, 10);
        marker.GetComponent<WorldToCanvasRect>().clamp = true;
        StandIn.Step();
        // A target at x 100 projects far to the right. Clamped, the 100-wide marker stops with its
        // centre at 1080 − 50 = 1030.
        Assert.Equal(1030, marker.position.x, 2);
    }

    [Fact]
    public void UI_FindsTheRootsCanvasAndMapsViewportOntoCanvasUnits()
    {
        var canvas = Screen();
        var camera = Parts.MainCamera(Quaternion.identity);
        // The element lies under a nested Canvas, yet GetParentCanvas must return the outer root
        // canvas.
        var inner = Element(Element(canvas.transform, 10, 10, typeof(Canvas)), 10, 10);
        Assert.Same(canvas, UI.GetParentCanvas(inner));
        var target = new GameObject("Target").transform;
        target.position = camera.ViewportToWorldPoint(new Vector3(0.75f, 0.5f, 10));
        // Viewport x 0.75 is a quarter screen right of centre: 0.25 × 1080 = 270 canvas units.
        // Viewport y 0.5 is the centre, giving 0.
        Parts.Near(new Vector2(270, 0), UI.WorldToCanvas(inner, target, (RectTransform)canvas.transform));
    }

    [Fact]
    public void InfiniScrollRect_FollowsADragThenSnapsToTheClosestElementAndLoops()
    {
        var canvas = Screen();
        var list = Element(canvas.transform, 300, 100, typeof(Image), typeof(InfiniScrollRect));
        var items = Enumerable.Range(0, 3).Select(i => Element(list, 80, 80)).ToArray();
        list.gameObject.SetActive(true);
        foreach (var item in items) item.gameObject.SetActive(true);
        StandIn.Wait(1);
        // Three 80-wide items are laid out at −100, 0 and 100. They are sorted first because the
        // order the list assigns them is not what is checked.
        Assert.Equal(new[] { -100f, 0, 100 }, items.Select(i => Mathf.Round(i.anchoredPosition.x)).OrderBy(x => x));

        var middle = items.First(i => Mathf.Abs(i.anchoredPosition.x) < 1);
        Pointer(centre, true);
        Pointer(centre + new Vector2(40, 0), true);
        // The extra step lets the list apply the drag, so the middle item has followed the pointer
        // by the full 40.
        StandIn.Step();
        Assert.Equal(40, middle.anchoredPosition.x, 1);
        // The release comes 80 to the right. After 4 seconds the list must be resting with its
        // closest item within 1 of centre, and looping must keep every item within ±150, half the
        // list's width.
        Pointer(centre + new Vector2(80, 0), false);
        StandIn.Wait(4);
        var scroll = list.GetComponent<InfiniScrollRect>();
        Assert.True(scroll.resting);
        Assert.InRange(scroll.closestElement.rectTransform.anchoredPosition.x, -1, 1);
        Assert.All(items, i => Assert.InRange(i.anchoredPosition.x, -150, 150));
    }

    [Fact]
    public void InfiniScrollRect_Vertical_AtTwentyFramesASecond_FollowsADragAndSnapsOnItsAxis()
    {
        var canvas = Screen();
        var list = Element(canvas.transform, 100, 300, typeof(Image), typeof(InfiniScrollRect));
        var scroll = list.GetComponent<InfiniScrollRect>();
        scroll.scrollType = InfiniScrollRect.ScrollType.Vertical;
        var items = Enumerable.Range(0, 3).Select(i => Element(list, 80, 80)).ToArray();
        list.gameObject.SetActive(true);
        foreach (var item in items) item.gameObject.SetActive(true);
        // A 0.05 s step is twenty frames a second. The finally block puts back 1/30, so later
        // tests don't run on the slower clock even if an assert fails.
        StandIn.fixedStep = 0.05f;
        try
        {
            StandIn.Wait(1);
            var middle = items.First(i => Mathf.Abs(i.anchoredPosition.y) < 1);
            Pointer(centre, true);
            Pointer(centre + new Vector2(0, 40), true);
            StandIn.Step();
            Assert.Equal(40, middle.anchoredPosition.y, 1);
            // The release comes at 70 on the vertical axis, after the 40 drag. The list must let
            // go and snap its closest item to within 1 of the centre.
            Pointer(centre + new Vector2(0, 70), false);
            StandIn.Wait(4);
            Assert.False(scroll.grabbed);
            Assert.True(scroll.resting);
            Assert.InRange(scroll.closestElement.rectTransform.anchoredPosition.y, -1, 1);
        }
        finally
        {
            StandIn.fixedStep = 1f / 30f;
        }
    }

    [Fact]
    public void SimpleButton_ClickInvokesItsEventUnlessTheUiIsNotInteractive()
    {
        var canvas = Screen();
        var button = Element(canvas.transform, 200, 100, typeof(Image), typeof(Shadow), typeof(SimpleButton)).GetComponent<SimpleButton>();
        button.backgroundImage = button.GetComponent<Image>();
        // Contents should move down by the full shadow distance during a press, since
        // pressDownAmount is 1. They reach (0, −8) and return to zero on release.
        button.GetComponent<Shadow>().effectDistance = new Vector2(0, -8);
        button.contents = Element(button.transform, 10, 10);
        button.onState = new SimpleButton.ButtonStateData { pressDownAmount = 1 };
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        button.gameObject.SetActive(true);

        Pointer(centre, true);
        Parts.Near(new Vector2(0, -8), button.contents.anchoredPosition);
        Pointer(centre, false);
        Parts.Near(Vector2.zero, button.contents.anchoredPosition);
        Assert.Equal(1, clicks);
        // With the UI not interactive, a full press and release over the button leaves the count
        // at 1.
        UI.interactive = false;
        Pointer(centre, true);
        Pointer(centre, false);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void SimpleButton_StatesSwitchOutlinesApartFromShadows_AndAPressMovesNoOutline()
    {
        var canvas = Screen();
        var button = Element(canvas.transform, 200, 100, typeof(Image), typeof(Outline), typeof(SimpleButton)).GetComponent<SimpleButton>();
        button.backgroundImage = button.GetComponent<Image>();
        button.GetComponent<Outline>().effectDistance = new Vector2(0, -8);
        button.contents = Element(button.transform, 10, 10);
        var text = Element(button.transform, 10, 10, typeof(Text), typeof(Outline));
        button.texts = new[] { text.GetComponent<Text>() };
        // The on state turns text shadows off and the off state turns the background outline off.
        // The text's Outline still stays enabled, since only shadows are switched by textShadows.
        button.onState = new SimpleButton.ButtonStateData { pressDownAmount = 1, textShadows = false };
        button.offState = new SimpleButton.ButtonStateData { backgroundOutline = false };
        button.gameObject.SetActive(true);
        Assert.True(text.GetComponent<Outline>().enabled); // an outline is no shadow

        Pointer(centre, true);
        // With an Outline rather than a Shadow on the background, a press moves the contents
        // nowhere even though pressDownAmount is 1.
        Parts.Near(Vector2.zero, button.contents.anchoredPosition);
        Pointer(centre, false);
        Assert.True(button.GetComponent<Outline>().enabled);
        button.SetDisabled();
        Assert.False(button.GetComponent<Outline>().enabled);
    }

    [Fact]
    public void Slider_FollowsADragUntilReleased()
    {
        var canvas = Screen();
        var rect = Element(canvas.transform, 200, 40, typeof(Image), typeof(Rennotra.UI.Slider));
        var slider = rect.GetComponent<Rennotra.UI.Slider>();
        slider.sliderRect = rect;
        slider.handle = Element(rect, 20, 20);
        slider.fillRect = Element(rect, 0, 40);
        slider.valueText = Element(rect, 50, 20, typeof(Text)).GetComponent<Text>();
        slider.valueMax = 10;
        slider.valueTextSuffix = " m";
        rect.gameObject.SetActive(true);

        Pointer(centre, true);
        Pointer(centre + new Vector2(50, 0), true);
        // The 200-wide slider starts at −100 from centre, so 50 right of centre is 150 along it.
        // That is 0.75 of valueMax 10, shown as 7.50 with two decimals and the suffix.
        Assert.Equal("7.50 m", slider.valueText.text);
        Assert.Equal(150, slider.handle.anchoredPosition.x, 2);
        Assert.Equal(150, slider.fillRect.sizeDelta.x, 2);
        // The release comes far past the left end, so the value clamps to 0. Moving back to centre
        // without a press must leave it there.
        Pointer(centre + new Vector2(-300, 0), false);
        Pointer(centre, false);
        Assert.Equal(0, slider.GetRangeValue());
    }

    [Fact]
    public void LuckyWheelElement_ShowsACarOnTheUiLayerAndClearsIt()
    {
        var canvas = Screen();
        var element = Element(canvas.transform, 100, 100, typeof(Animator), typeof(LuckyWheelElement)).GetComponent<LuckyWheelElement>();
        element.text = Element(element.transform, 10, 10, typeof(Text)).GetComponent<Text>();
        element.carParent = Element(element.transform, 10, 10);
        element.gameObject.SetActive(true);
        var car = StandIn.CreateAsset("Taxi", typeof(VehicleSkin)).GetComponent<VehicleSkin>();
        car.carName = "TAXI";
        car.model = new GameObject("Model");
        car.model.transform.SetParent(car.transform);

        element.Setup(car);
        element.Activate();
        Assert.Equal("TAXI", element.text.text);
        // Layer 5 is Unity's built-in UI layer. The car's model instance placed under carParent is
        // expected on it.
        Assert.Equal(5, element.carParent.GetChild(0).gameObject.layer);
        Assert.True(element.GetComponent<Animator>().GetBool("activate"));
        element.ClearModel();
        // Unity's Destroy takes effect at the end of a frame, so the child count is checked after
        // a step.
        StandIn.Step();
        Assert.Equal(0, element.carParent.childCount);
    }

    [Fact]
    public void ConsoleLogEntry_ShadesOddRowsAndFlashesForAFifthOfASecond()
    {
        var canvas = Screen();
        var rows = Enumerable.Range(0, 2).Select(i => Element(canvas.transform, 10, 10, typeof(ConsoleLogEntry)).GetComponent<ConsoleLogEntry>()).ToArray();
        foreach (var row in rows)
        {
            row.background = Element(row.transform, 10, 10, typeof(Image)).GetComponent<Image>();
            row.flashImage = Element(row.transform, 10, 10, typeof(Image)).GetComponent<Image>();
            row.flashImage.gameObject.SetActive(true);
            row.gameObject.SetActive(true);
        }
        // Row 0, even, shows neither its background nor the flash image that was switched on
        // before activation. Row 1, odd, shows its shaded background.
        Assert.False(rows[0].background.gameObject.activeSelf || rows[0].flashImage.gameObject.activeSelf);
        Assert.True(rows[1].background.gameObject.activeSelf);

        // Time scale 0 freezes scaled time. The flash still ends within 0.25 s, so its coroutine
        // must run on unscaled time.
        Time.timeScale = 0;
        rows[1].StartCoroutine(rows[1].FlashSequence());
        Assert.True(rows[1].flashImage.gameObject.activeSelf);
        StandIn.Wait(0.25f);
        Assert.False(rows[1].flashImage.gameObject.activeSelf);
    }

    [Fact]
    public void StandaloneInputModuleV2_TellsWhatIsUnderThePointer()
    {
        var canvas = Screen();
        var module = Object.FindObjectOfType<StandaloneInputModuleV2>();
        var image = Element(canvas.transform, 100, 100, typeof(Image));
        image.gameObject.SetActive(true);
        // Before any pointer frame nothing is reported. After a frame at the centre, the 100 x 100
        // image is reported, and at the corner (0, 0), outside it, nothing again.
        Assert.Null(module.GameObjectUnderPointer());
        Pointer(centre, false);
        Assert.Same(image.gameObject, module.GameObjectUnderPointer());
        Pointer(Vector2.zero, false);
        Assert.Null(module.GameObjectUnderPointer());
    }

    [Fact]
    public void TouchControls_BlockAPressOverARaycastTargetImage()
    {
        var canvas = Screen();
        var image = Element(canvas.transform, 100, 100, typeof(Image)).GetComponent<Image>();
        image.gameObject.SetActive(true);
        // No step follows SetPointer, so IsPointerBlocked reads the pointer at call time. Turning
        // raycastTarget off on the image stops the block.
        StandIn.SetPointer(centre, true);
        Assert.True(TouchControls.IsPointerBlocked());
        image.raycastTarget = false;
        Assert.False(TouchControls.IsPointerBlocked());
    }

    [Fact]
    public void MenuScreen_OpensOneScreenAtATimeAndGoesBack()
    {
        TestGame.Fresh();
        var options = MenuScreen.Open("OptionsMenu");
        StandIn.Step();
        Assert.True(options.open && MenuScreen.IsOpen("OptionsMenu"));
        Assert.False(MenuScreen.IsOpen("MainMenu"));
        // Opening a screen that is already open returns null instead of opening it twice.
        Assert.Null(MenuScreen.Open(options));
        MenuScreen.OpenPrevious();
        StandIn.Step();
        // The newline pins the screens line to MainMenu alone, so the options screen is no longer
        // listed after going back.
        Assert.Contains("screens: MainMenu\n", Game.Screen());
        MenuScreen.CloseAll();
        StandIn.Step();
        Assert.NotNull(MenuScreen.Open("MainMenu")); // closed, it opens again
        StandIn.Step();
        Assert.Contains("screens: MainMenu\n", Game.Screen());
        Assert.Null(MenuScreen.Open("Nowhere"));
        // An unknown name returns null and logs the error line checked here.
        Assert.Contains("Error: Can't find menu screen Nowhere", StandIn.logLines);
    }

    [Fact]
    public void GameUIFade_FadesToBlackAndBackOnUnscaledTime()
    {
        TestGame.Fresh();
        var fade = The.gameUI.fadeImage;
        // Time scale 0 means the fade must run on unscaled time. 0.6 s covers the 0.5 s fade to
        // full black.
        Time.timeScale = 0;
        The.gameUI.Fade(FadeGoal.Black, 0.5f);
        StandIn.Wait(0.6f);
        Assert.True(fade.gameObject.activeSelf);
        Assert.Equal(1, fade.color.a);
        The.gameUI.Fade(FadeGoal.Game, 0.5f);
        StandIn.Wait(0.3f);
        // After 0.3 s of the 0.5 s fade back, alpha must be partway. By 0.6 s the fade image has
        // been switched off.
        Assert.InRange(fade.color.a, 0.1f, 0.9f);
        StandIn.Wait(0.3f);
        Assert.False(fade.gameObject.activeSelf);
    }

    [Fact]
    public void GameUIFlyToTarget_FliesAfterAQuarterSecondThenActsAndHides()
    {
        TestGame.Fresh();
        var flyer = new GameObject("Star").transform;
        var target = new GameObject("Goal").transform;
        target.position = new Vector3(10, 0, 0);
        bool done = false;
        The.gameUI.StartCoroutine(The.gameUI.FlyToTarget(target, flyer, 0.5f, 1, () => done = true));
        // At 0.2 s the flyer must not yet have left the origin. By 0.5 s it must be between the
        // ends and scaled above 1.2, and by 0.9 s it must have reached the target, run the
        // callback and been hidden.
        StandIn.Wait(0.2f);
        Parts.Near(Vector3.zero, flyer.position);
        StandIn.Wait(0.3f);
        Assert.True(flyer.localScale.x > 1.2f && flyer.position.x > 1 && flyer.position.x < 9);
        StandIn.Wait(0.4f);
        Assert.True(done);
        Parts.Near(target.position, flyer.position);
        Assert.False(flyer.gameObject.activeSelf);
    }
}
