/*
 * Drives the input components frame by frame through SceneTest's Make and Run. It covers the hover
 * cursor, the hand-following cursor, the mouse and hand inputs behind the UI, CylavelButton's
 * events and arrow frames, and NguiEventProxy's relaying. Each test builds its objects by hand and
 * sends input through EngineLoop, RealSenseCamera or SendMessage. It then asserts on events
 * recorded into lists, or on component state after Run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The cursors, the NGUI inputs, CylavelButton and NguiEventProxy.
/// </summary>
public class InputTests : SceneTest
{
    [Fact]
    public void CursorShowsOneStateAndCompletesOrCancelsAHover()
    {
        GameObject go = Make("Cursor");
        // Gives each state and progress child a UI2DSprite before Cursor is added; the test later
        // reads their active flags and the fill of Progress FG.
        foreach (string part in new[] { "Open", "Closed", "Disabled", "Progress BG", "Progress FG" })
        {
            Make(part, go.transform).AddComponent<UI2DSprite>();
        }
        Cursor cursor = go.AddComponent<Cursor>();
        var events = new List<string>();
        cursor.HoverComplete += c => events.Add("complete " + c.HoverTarget.name);
        cursor.HoverCanceled += c => events.Add("canceled " + c.HoverTarget.name);

        cursor.CursorState = CursorState.Closed;
        // Setting Closed must activate only the Closed child of the three state sprites.
        Assert.Equal(new[] { false, true, false }, new[] { "Open", "Closed", "Disabled" }.Select(n => go.transform.FindChild(n).gameObject.activeSelf));

        // After 0.75 s of this 1.25 s hover the fill is expected to read 0.5 at one decimal, and
        // 0.6 s more passes the full time, so HoverComplete fires. The second, 1 s hover is ended
        // after 0.5 s, which raises HoverCanceled instead.
        cursor.StartHover(go.transform, 1.25f, true);
        Run(0.75f);
        Assert.Equal(0.5f, go.transform.FindChild("Progress FG").GetComponent<UI2DSprite>().fillAmount, 1);
        Run(0.6f);
        cursor.StartHover(go.transform, 1f, true);
        Run(0.5f);
        cursor.EndHover();

        Assert.Equal(new[] { "complete Cursor", "canceled Cursor" }, events);
        // Ending the hover leaves the progress foreground hidden.
        Assert.False(go.transform.FindChild("Progress FG").gameObject.activeSelf);
    }

    [Fact]
    public void RealSenseCursorFollowsTheHand()
    {
        // GameScene.Start sets up Core.Instance, and the test unpauses its hand input before
        // placing the hand.
        GameScene.Start();
        GameObject go = Make("Cursor");
        go.AddComponent<RawImage>();
        AnimatedUITexture texture = go.AddComponent<AnimatedUITexture>();
        texture.Frames = new Texture[] { new Texture2D(8, 8) };
        go.AddComponent<CursorRealSense>();
        Core.Instance.RealSense.HandPaused = false;
        RealSenseCamera.SetHand(0f, 0f, 0.5f);

        Run(0.2f);

        Assert.Same(texture.Frames[0], go.GetComponent<RawImage>().texture);
        // A hand at (0, 0, 0.5) is expected at local position (320, 240, 500), with the first
        // animation frame as the cursor's image.
        Assert.Equal(new Vector3(320f, 240f, 500f), go.transform.localPosition);
    }

    [Fact]
    public void MouseInputReportsTheMouse()
    {
        NGUIMouseInput input = Make("Input").AddComponent<NGUIMouseInput>();

        // SetMouse with a button index holds that button. The first frame reports it both down and
        // held, the next frame no longer down. SetMouse without a button then gives an up frame
        // and releases it.
        EngineLoop.SetMouse(new Vector3(10f, 20f, 0f), 0);
        Run(1f / 30f);
        Assert.Equal(new Vector3(10f, 20f, 0f), input.mousePosition);
        Assert.True(input.GetMouseButtonDown(0) && input.GetMouseButton(0));

        Run(1f / 30f);
        Assert.False(input.GetMouseButtonDown(0));
        EngineLoop.SetMouse(new Vector3(10f, 20f, 0f));
        Run(1f / 30f);
        Assert.True(input.GetMouseButtonUp(0));
        Assert.False(input.GetMouseButton(0));
    }

    [Fact]
    public void RealSenseInputSnapsTheHandToAButtonAndTheFistHoldsTheMouseButton()
    {
        GameScene.Start();
        GameObject root = Make("UI Root");
        UIRoot uiRoot = root.AddComponent<UIRoot>();
        GameObject camera = Make("Camera", root.transform);
        camera.AddComponent<UICamera>();
        // Two buttons with colliders sit either side of centre, so a hand at x = 0.5 must pick the
        // one at +300.
        foreach (float x in new[] { 300f, -300f })
        {
            GameObject button = Make("Button " + x, camera.transform);
            button.transform.localPosition = new Vector3(x, 0f, 0f);
            button.AddComponent<CylavelButton>();
            button.AddComponent<Collider>();
        }
        NGUIRealSenseInput input = Make("Input").AddComponent<NGUIRealSenseInput>();
        Core.Instance.RealSense.HandPaused = false;
        RealSenseCamera.SetHand(0.5f, 0f, 0.5f);
        Run(0.1f);

        input.PrepareInput();
        // The expected x is the button's 300 shifted by 640 and scaled by 1920 / 1280: 940 × 1.5 =
        // 1410, checked to two decimals.
        Assert.Equal(1920f * (300f + 640f) / 1280f, input.mousePosition.x, 2);
        Assert.False(input.GetMouseButton(0));

        // A fist presses mouse button 0. It reads as down only on its first frame, as held while
        // the fist lasts, and as up on the frame it opens.
        RealSenseCamera.Fist = true;
        Run(1f / 30f);
        Assert.True(input.GetMouseButton(0));
        Assert.True(input.GetMouseButtonDown(0));
        Run(1f / 30f);
        Assert.False(input.GetMouseButtonDown(0));

        RealSenseCamera.Fist = false;
        Run(1f / 30f);
        Assert.True(input.GetMouseButtonUp(0));
        Assert.False(input.GetMouseButton(0));
    }

    [Fact]
    public void CylavelButtonClicksRepeatsWhileHeldAndAnimatesOnHover()
    {
        GameScene.Start();
        GameObject go = Make("Button");
        Make("Label", go.transform).AddComponent<UILabel>();
        GameObject arrow = Make("Arrow", go.transform);
        arrow.AddComponent<RawImage>();
        AnimatedUITexture frames = arrow.AddComponent<AnimatedUITexture>();
        frames.Frames = new Texture[] { new Texture2D(8, 8), new Texture2D(8, 8), new Texture2D(8, 8) };
        CylavelButton button = go.AddComponent<CylavelButton>();
        button.ArrowOnStartFrame = 1;
        button.ArrowOnEndFrame = 2;
        var events = new List<string>();
        button.Click += b => events.Add("click");
        button.MouseDown += b => events.Add("down");
        button.MouseDownRepeat += b => events.Add("repeat");
        button.MouseUp += b => events.Add("up");
        button.HoverEnter += b => events.Add("enter");
        button.HoverLeave += b => events.Add("leave");

        // onClick raises Click at once. OnPress true raises MouseDown, and no repeat has fired
        // within the first 0.45 s.
        button.onClick.Invoke();
        go.SendMessage("OnPress", true);
        Run(0.45f);
        Assert.Equal(new[] { "click", "down" }, events);
        // Held another 0.45 s and then released, the button is expected to repeat four or five
        // times, the range allowing for frame timing, with MouseUp as the last event.
        Run(0.45f);
        go.SendMessage("OnPress", false);
        Run(0.5f);
        Assert.InRange(events.Count(e => e == "repeat"), 4, 5);
        Assert.Equal("up", events.Last());

        events.Clear();
        // A second OnHover true must not raise HoverEnter again. After 0.1 s the arrow shows frame
        // 2, the ArrowOnEndFrame, and leaving puts frame 0 back without another Run.
        go.SendMessage("OnHover", true);
        go.SendMessage("OnHover", true);
        Run(0.1f);
        Assert.Same(frames.Frames[2], arrow.GetComponent<RawImage>().texture);
        go.SendMessage("OnHover", false);
        Assert.Equal(new[] { "enter", "leave" }, events);
        Assert.Same(frames.Frames[0], arrow.GetComponent<RawImage>().texture);
    }

    /// <summary>
    /// Records each relayed call, so the test can check their order and arguments.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public List<string> Calls = new List<string>();

        void Clicked()
        {
            Calls.Add("clicked");
        }

        void Pressed(bool pressed)
        {
            Calls.Add("pressed " + pressed);
        }

        void Keyed(KeyCode key)
        {
            Calls.Add("key " + key);
        }
    }

    [Fact]
    public void EventProxyRelaysNamedEventsToItsTarget()
    {
        Receiver receiver = Make("Target").AddComponent<Receiver>();
        GameObject go = Make("Proxy");
        NguiEventProxy proxy = go.AddComponent<NguiEventProxy>();
        proxy.Target = receiver.gameObject;
        proxy.OnClickMethod = "Clicked";
        proxy.OnPressMethod = "Pressed";
        proxy.OnKeyMethod = "Keyed";

        go.SendMessage("OnClick");
        go.SendMessage("OnPress", true);
        go.SendMessage("OnKey", KeyCode.Escape);
        // No method is set for OnHover, so only three calls are expected at the receiver.
        go.SendMessage("OnHover", true);

        Assert.Equal(new[] { "clicked", "pressed True", "key Escape" }, receiver.Calls);
    }
}
