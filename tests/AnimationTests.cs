/*
 * Drives the game's small animation and helper components frame by frame through the player loop
 * and checks their values at set times. xUnit builds a new instance for each test, so the
 * constructor boots the battle scene every time. Add makes a bare object with one component,
 * optionally under a parent. Run advances the loop by a number of seconds, and PlayerLoop.Step
 * advances it by one frame. Each test sets fields on a component, runs the loop and asserts the
 * numbers its behaviour must reach, so the expected values pin down speeds, ranges and timings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimationTests
{
    public AnimationTests() { PlayerLoop.Boot("battle"); }

    static void Run(float seconds) { PlayerLoop.Run(seconds); }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    [Fact]
    public void TweenAlphaClimbsToOneAndEveryThirdTimeToOneAndAHalf()
    {
        Image image = Add<Image>("glow");
        image.color = new Color(1, 1, 1, 0.3f);
        image.gameObject.AddComponent<TweenAlpha>();
        Run(0.3f);
        // Alpha starts at 0.3 and reaches 0.6 after 0.3 s, so it climbs by about one per second.
        Assert.Equal(0.6f, image.color.a, 0.02f);
        List<float> peaks = new List<float>();
        float last = image.color.a, low = 1;
        bool up = true;
        // The MonoComponent test gets 19 updates from one Step plus 0.6 s, which points to 30
        // frames a second, so these 180 frames cover about six seconds. A peak is recorded on the
        // frame where a rise turns into a fall, rounded to one decimal so that 1.49 and 1.5
        // compare equal.
        for (int i = 0; i < 180; i++, last = image.color.a)
        {
            PlayerLoop.Step();
            if (up && image.color.a < last) peaks.Add((float)Math.Round(last, 1));
            up = image.color.a > last;
            low = Math.Min(low, image.color.a);
        }
        // There are four turning points, and only the third climb overshoots to 1.5 while the
        // others stop at 1.
        Assert.Equal(new[] { 1f, 1f, 1.5f, 1f }, peaks);
        // Each fall bottoms out back near the starting alpha of 0.3.
        Assert.Equal(0.3f, low, 0.04f);
    }

    [Fact]
    public void TweenPositionMovesAtSpeedAndSwapsEndsWithLoop()
    {
        TweenPosition tween = Add<TweenPosition>("cloud");
        tween.to = new Vector3(10, 0, 0);
        tween.speed = 3; tween.loop = true;
        Run(1);
        // At speed 3 toward x 10, the object is at x 3 after one second.
        Assert.Equal(3, tween.transform.localPosition.x, 0.05f);
        Run(3);
        // At that speed the far end at 10 is reached after about 3.3 s, so 6.1 after four seconds
        // depends on loop swapping the ends and moving the object back.
        Assert.Equal(6.1f, tween.transform.localPosition.x, 0.2f);
    }

    [Fact]
    public void TweenRotationTurnsSixtyDegreesASecondOrRocksBetween330And359()
    {
        Transform wheel = Add<TweenRotation>("wheel").transform, flag = Add<TweenRotation>("flag").transform;
        wheel.GetComponent<TweenRotation>().loop = true;
        Run(1);
        // The looping wheel turns 60 degrees in one second.
        Assert.Equal(60, wheel.localRotation.eulerAngles.z, 0.5f);
        float min = 360, max = 0;
        // The flag has no loop set, and 90 frames (about three seconds) are long enough to see
        // both ends of its rocking. The loop increment steps after each sample, so the first
        // sample is the angle that Run(1) left behind.
        for (int i = 0; i < 90; i++, PlayerLoop.Step())
        {
            min = Math.Min(min, flag.localRotation.eulerAngles.z);
            max = Math.Max(max, flag.localRotation.eulerAngles.z);
        }
        // The lower end of the rock reads near 328 and the upper end just short of 360, on the
        // 0..360 scale of eulerAngles.
        Assert.Equal(328, min, 0.5f);
        Assert.True(max > 359);
    }

    [Fact]
    public void TweenScaleGrowsInATenthSecondOverSpeedAndGoesAwayWithoutLoop()
    {
        TweenScale once = Add<TweenScale>("once"), pulse = Add<TweenScale>("pulse");
        foreach (TweenScale t in new[] { once, pulse }) { t.start = 1; t.to = 2; t.speed = 1.5f; }
        once.once = true;
        // This waits 0.1 s divided by the speed of 1.5, about 0.067 s, which is the time the pulse
        // needs to reach its end scale of 2.
        Run(0.1f / 1.5f);
        Assert.Equal(2, pulse.transform.localScale.x, 0.01f);
        Run(0.5f);
        // The tween with once set holds its end scale of 2.
        Assert.Equal(2, once.transform.localScale.x, 0.01f);
        Assert.Null(pulse.gameObject.GetComponent<TweenScale>());
        // The pulse tween, with neither once nor loop set, is expected to remove itself and leave
        // its object back at scale 1.
        Assert.Equal(1, pulse.transform.localScale.x, 0.01f);
    }

    [Fact]
    public void WaitDestroyFadesTextAndImageAfterTheWaitThenRemovesTheObject()
    {
        Text text = Add<Text>("damage");
        WaitDestroy wait = text.gameObject.AddComponent<WaitDestroy>();
        wait.image = text.gameObject.AddComponent<Image>();
        wait.waittime = 0.5f;
        // The wait is 0.5 s, so at 0.45 s the text is still fully opaque.
        Run(0.45f);
        Assert.Equal(1, text.color.a);
        Run(0.55f);
        // At one second in all, half a second past the wait, alpha is down to 0.5, so the fade
        // runs at about one per second. The image carries the same alpha as the text.
        Assert.Equal(0.5f, text.color.a, 0.04f);
        Assert.Equal(text.color.a, wait.image.color.a);
        Run(0.7f);
        // By 1.7 s the object has been destroyed.
        Assert.True(text.gameObject == null);
    }

    [Fact]
    public void MonoComponentRunsItsHooksAndItsDelayedCall()
    {
        MonoComponent mono = Add<MonoComponent>("host");
        int updates = 0, fixedUpdates = 0;
        List<object> calls = new List<object>();
        mono.OnUpdate = () => updates++; mono.OnFixedUpdate = () => fixedUpdates++;
        // The first argument is the delay in seconds, and the action receives the last argument.
        mono.StartCoroutine(0.5f, calls.Add, "later");
        mono.StartCoroutine(0, calls.Add, "next");
        // A zero delay still waits for the next frame, so one Step is enough to run it.
        PlayerLoop.Step();
        Assert.Equal(new object[] { "next" }, calls);
        Run(0.4f);
        // One frame plus 0.4 s is still short of the 0.5 s delay.
        Assert.Single(calls);
        Run(0.2f);
        Assert.Equal(new object[] { "next", "later" }, calls);
        // One Step plus 0.6 s gives 19 frames, and each frame calls both hooks once.
        Assert.Equal(new[] { 19, 19 }, new[] { updates, fixedUpdates });
    }

    [Fact]
    public void TVBtnEffectsComeAndGoWithTheFocus()
    {
        GameObject panel = new GameObject("panel");
        // The panel stays inactive while its buttons are set up, then is activated before
        // changeUIImmediatly gives it the focus.
        panel.SetActive(false);
        TVBtn[] btns = { Add<TVBtn>("pos", panel), Add<TVBtn>("input", panel), Add<TVBtn>("scale", panel) };
        btns[0].btntype = TVBtn.btnType.ChangePos; btns[0].chooseAddY = 10;
        btns[1].btntype = TVBtn.btnType.INPUT; btns[2].btntype = TVBtn.btnType.SCALE;
        Transform pos = btns[0].transform;
        pos.localPosition = new Vector3(5, 20, 0);
        InputField field = btns[1].gameObject.AddComponent<InputField>();
        TweenScale tween = Add<TweenScale>("scale", btns[2].gameObject);
        tween.loop = true; tween.start = 1; tween.to = 1.2f; tween.enabled = field.enabled = false;
        ControlUITV control = panel.AddComponent<ControlUITV>();
        control.buttons = btns; control.xNum = 3;
        panel.SetActive(true);
        UIControl.GetInstance().changeUIImmediatly(panel);
        // The first button holds the focus, so ChangePos raises it by chooseAddY: 20 + 10 = 30.
        Assert.Equal(30, pos.localPosition.y);
        PlayerLoop.Press(KeyCode.RightArrow);
        // Moving the focus to the INPUT button puts the first button back at 20 and enables and
        // focuses its InputField.
        Assert.Equal(20, pos.localPosition.y);
        Assert.True(field.enabled && field.isFocused);
        PlayerLoop.Press(KeyCode.RightArrow);
        // Leaving the INPUT button disables its field again.
        Assert.False(field.enabled);
        Run(0.1f);
        // The SCALE button turns on its child TweenScale, which grows from 1 toward 1.2.
        Assert.True(tween.transform.localScale.x > 1.05f);
        PlayerLoop.Press(KeyCode.LeftArrow);
        Run(0.1f);
        // Moving back left stops the tween, resets its scale to one and leaves the field enabled.
        Assert.True(!tween.enabled && tween.transform.localScale == Vector3.one && field.enabled);
    }

    [Fact]
    public void SoundManagerPlaysNewMusicAfterASecondAndPausesContinuesStops()
    {
        AudioSource source = Add<AudioSource>("music");
        source.gameObject.AddComponent<SoundManager>();
        SoundManager.ChangeMusic("up");
        Run(0.9f);
        Assert.False(source.isPlaying);
        Run(0.2f);
        // The new track has not started 0.9 s after ChangeMusic, but it is playing by 1.1 s.
        Assert.True(source.isPlaying);
        SoundManager.Pause();
        Assert.False(source.isPlaying);
        SoundManager.Continue();
        Assert.True(source.isPlaying);
        SoundManager.Stop();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void CenterOnItemScrollsTowardTheItemInOneSecond()
    {
        GameObject panel = new GameObject("SaveListPanel");
        Add<Button>("CloseBtn", panel);
        ScrollRect scroll = Add<ScrollRect>("scroll", panel);
        scroll.content = (RectTransform)Add<GridLayoutGroup>("grid", scroll.gameObject).transform;
        scroll.content.sizeDelta = new Vector2(300, 500);
        scroll.normalizedPosition = new Vector2(0, 1);
        Transform item = Add<Button>("save", scroll.content.gameObject).transform;
        item.localPosition = new Vector3(50, -200, 0);
        SaveListPanel.GetInstance().Init(panel.transform);
        SaveListPanel.GetInstance().CenterOnItem((RectTransform)item);
        // The item is 50 right and 200 down of the 100x100 view's centre, with 200 and 400 to
        // scroll over.
        Run(0.5f);
        // The target is (50/200, 1 - 200/400) = (0.25, 0.5), reached from (0, 1). Halfway through
        // the one-second move the position is near (0.125, 0.75).
        Assert.True(Vector2.Distance(new Vector2(0.125f, 0.75f), scroll.normalizedPosition) < 0.05f);
        Run(0.6f);
        // After 1.1 s the move has ended exactly on the target.
        Assert.Equal(new Vector2(0.25f, 0.5f), scroll.normalizedPosition);
    }

    [Fact]
    public void AnnouncementScrollsLeftForFifteenSecondsThenHides()
    {
        Game.Start();
        Game.Press("ok");
        // The countdown belongs to the panel and outlives scenes: run out here.
        typeof(MainPanel).GetField("checkAnnounceTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MainPanel.GetInstance(), 0f);
        List<string> list = GameManager.GetInstance().AnnounceList;
        // AnnounceList lives on the GameManager instance that the other tests share, so it is
        // refilled for this test and emptied again in finally.
        list.Clear();
        list.Add("hello");
        try
        {
            Transform text = Game.Find("UI/Main/AnnouceUI/Text");
            Game.Wait(0.1f);
            Assert.Contains("hello", Game.Screen);
            Assert.Equal(571, text.localPosition.x);
            Game.Wait(3 + 7.5f);
            // The text travels 1136 plus its own width to the left. After a 3 s wait the scroll
            // lasts 15 s, so 7.5 s into it the text should sit midway.
            float end = 571 - 1136 - text.GetComponent<Text>().preferredWidth;
            Assert.Equal((571 + end) / 2, text.localPosition.x, 10f);
            Game.Wait(8);
            // By then more than 3 + 15 s have passed, so the announcement is hidden.
            Assert.DoesNotContain("hello", Game.Screen);
            Assert.Empty(PlayerLoop.Errors);
        }
        finally { list.Clear(); }
    }

    [Fact]
    public void SpineTimelinesInterpolateBetweenKeysAndRotationsTurnTheShortWay()
    {
        Skeleton skeleton = new Skeleton();
        Bone bone = new Bone(new BoneData { scaleX = 2, scaleY = 3 });
        skeleton.bones.Add(bone);
        RotateTimeline turn = new RotateTimeline(2);
        Func<float, float, float, float> rotation = (from, to, time) =>
        {
            // The two keys sit at times 1 and 2 with the given angles, and the bone's setup
            // rotation is 0.
            turn.SetFrame(0, 1, from); turn.SetFrame(1, 2, to);
            bone.rotation = 0;
            turn.Apply(skeleton, 0, time, null, 1);
            return bone.rotation;
        };
        // Before the first key the timeline leaves the bone untouched.
        Assert.Equal(0, rotation(50, 100, 0.5f));
        Assert.Equal(25, rotation(0, 100, 1.25f), 0.01f);
        // From 170 to -170 the short way crosses 180, a step of +20. A quarter of that step gives
        // 175, where plain interpolation would give 85.
        Assert.Equal(175, rotation(170, -170, 1.25f), 0.01f);
        // Past the last key, 350 is applied as -10, the same heading reached by turning the short
        // way from 0.
        Assert.Equal(-10, rotation(0, 350, 3), 0.01f);
        ScaleTimeline grow = new ScaleTimeline(2);
        // The frames hold two keys of time, x and y: (1, 1.5, 1) and (2, 2, 0.5). The keyed values
        // multiply the setup scales of 2 and 3.
        grow.frames = new[] { 1, 1.5f, 1, 2, 2, 0.5f };
        grow.Apply(skeleton, 0, 0.5f, null, 1);
        Assert.Equal(new[] { 2f, 3f }, new[] { bone.scaleX, bone.scaleY });
        grow.Apply(skeleton, 0, 1.5f, null, 1);
        // At time 1.5 the keys interpolate to 1.75 and 0.75, and multiplying by 2 and 3 gives 3.5
        // and 2.25.
        Assert.Equal(new[] { 3.5f, 2.25f }, new[] { bone.scaleX, bone.scaleY });
        grow.Apply(skeleton, 0, 3, null, 1);
        // Past the last key the result is 2 × 2 and 0.5 × 3.
        Assert.Equal(new[] { 4f, 1.5f }, new[] { bone.scaleX, bone.scaleY });
    }
}
