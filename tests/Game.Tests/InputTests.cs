using System.IO;
using EIU;
using GartaLio.ObmeLio;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;
using static InputScene;

public class InputTests : FrameTest
{
    static GraphicRaycaster Raycaster => GameObject.Find("GameUI").GetComponentInChildren<GraphicRaycaster>(true);

    // Job 1: keyboard through EasyInputUtility's keys, a pad through Rewired, and the device (and cursor) follow.
    [Fact]
    public void UnifiedInputAnswersFromBoundKeysAndRewiredAndFollowsTheDevice()
    {
        var input = Director();
        PauseMenu.SetActive(true);
        Input.SetKey(KeyCode.D, true);
        Input.SetKey(KeyCode.Space, true);
        Assert.True(input.getKeyDown("AButton"));
        Assert.False(input.getKeyUp("AButton"));
        RunFor(0.5f);
        Assert.Equal(1f, input.getAxis("LeftStickXAxis"));
        Assert.True(input.getKey("AButton"));
        Input.SetKey(KeyCode.Space, false);
        Assert.True(input.getKeyUp("AButton"));
        Assert.False(input.getKeyDown("AButton"));

        var pad = ReInput.StandIn.AddJoystick("Xbox One Controller");
        ReInput.StandIn.SetAxis(0, "LeftStickYAxis", -0.8f, pad);
        Assert.Equal(-0.8f, input.getAxis("LeftStickYAxis"));
        Engine.Step();
        Assert.Equal(HardInputManager.InputDevice.XBox, input.currentInputDevice);
        Assert.Same(CursorHidden, Cursor.texture);
        Assert.False(Raycaster.enabled);

        ReInput.StandIn.SetAxis(0, "LeftStickYAxis", 0f, pad);
        Input.SetAxis("Mouse X", 3f);
        Engine.Step();
        Assert.Equal(HardInputManager.InputDevice.KBMouse, input.currentInputDevice);
        Assert.Same(CursorShown, Cursor.texture);
        Assert.True(Raycaster.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DisabledInputAnswersNothingUnlessForcedAndGameplayKeepsTheCursorHidden()
    {
        var input = Director();
        Input.SetKey(KeyCode.Space, true);
        Input.SetAxis("Mouse X", 3f);
        Engine.Step();
        Assert.Same(CursorHidden, Cursor.texture);
        PlayerConst.rDisableInput = true;
        Assert.False(input.getKey("AButton"));
        Assert.True(input.getKey("AButton", true));
        ReInput.StandIn.SetAxis(0, "LeftTriggerAxis", 1f, ReInput.StandIn.AddJoystick("Xbox One Controller"));
        Assert.Equal(0f, input.getAxis("LeftTriggerAxis"));
        Assert.Equal(1f, input.getAxis("LeftTriggerAxis", true));
    }

    [Fact]
    public void SteamsPadTypeOutranksThePadsName()
    {
        var input = Director(() =>
        {
            SteamAPI.StandInRunAsLocalUser("tester");
            SteamController.StandInConnect(ESteamInputType.k_ESteamInputType_PS4Controller);
            new GameObject("Steam").AddComponent<SteamManager>();
        });
        ReInput.StandIn.SetButton(0, "AButton", true, ReInput.StandIn.AddJoystick("Xbox One Controller"));
        Assert.True(input.getKey("AButton"));
        Assert.Equal(HardInputManager.InputDevice.XBox, input.currentJoystickMapping);
        Assert.Equal(HardInputManager.InputDevice.PS, input.currentInputDevice);
    }

    [Fact]
    public void AReconnectedPadAndATouchControllerAreDetectedAgain()
    {
        var input = Director();
        var xbox = ReInput.StandIn.AddJoystick("Xbox One Controller");
        ReInput.StandIn.SetButton(0, "BButton", true, xbox);
        Assert.True(input.getKeyDown("BButton"));
        Assert.Equal(HardInputManager.InputDevice.XBox, input.currentInputDevice);
        Engine.Step();
        ReInput.StandIn.RemoveController(xbox);
        var ps = ReInput.StandIn.AddJoystick("Sony DualShock 4");
        ReInput.StandIn.SetButton(0, "BButton", false, ps);
        ReInput.StandIn.SetButton(0, "YButton", true, ps);
        Assert.True(input.getKey("YButton"));
        Assert.Equal(0, input.bridgedInputIndex);
        Assert.Equal(HardInputManager.InputDevice.PS, input.currentInputDevice);

        ReInput.StandIn.SetButton(0, "YButton", true, ReInput.StandIn.AddCustomController("Touch Screen", 1));
        Assert.True(input.getKey("YButton"));
        Assert.Equal(100, input.bridgedInputIndex);
        Engine.Step();
        Assert.Equal(HardInputManager.InputDevice.Touch, input.currentInputDevice);
    }

    // Job 2: XInput pads polled into CXBox360 slots, other joysticks mapped by name, rumble that decays.
    [Fact]
    public void GamepadLayerReadsXInputPadsAndJoysticksMappedByName()
    {
        Input.SetJoystickNames("Wireless Controller");
        GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true });
        var manager = InputManager();
        CJoystick xbox = CInputManager.joysticks[0], ps4 = manager.GetJoystick(4);
        Assert.IsType<CXBox360>(xbox);
        Assert.Equal("PS4", ps4.mapName);

        GamePad.SetState(PlayerIndex.One, new GamePadState
        {
            IsConnected = true, Buttons = new GamePadButtons { A = ButtonState.Pressed },
            ThumbSticks = new GamePadThumbSticks { Left = new GamePadThumbSticks.StickValue(0.5f, -0.25f) },
            Triggers = new GamePadTriggers { Right = 1f },
        });
        Input.SetKey(KeyCode.Joystick1Button1, true);
        Input.SetAxis("joystick 1 axis 2", 0.4f);
        Engine.Step();
        Assert.True(xbox.GetButtonDown(CJoystick.Axis.BTN1));
        Assert.Equal(0.5f, xbox.GetAxis(CJoystick.Axis.LH));
        Assert.True(xbox.GetTrigger(CJoystick.Axis.R2));
        Assert.True(ps4.GetButtonDown(CJoystick.Axis.BTN1));
        Assert.Equal(-0.4f, ps4.GetAxis(CJoystick.Axis.LV), 4);
        Engine.Step();
        Assert.False(xbox.GetButtonDown(CJoystick.Axis.BTN1));
        Assert.True(xbox.GetButton(CJoystick.Axis.BTN1));
        Assert.False(ps4.GetButtonDown(CJoystick.Axis.BTN1));
        Input.SetKey(KeyCode.Joystick1Button1, false);
        Engine.Step();
        Assert.True(ps4.GetButtonUp(CJoystick.Axis.BTN1));

        xbox.VibrateMotor(0, 1f, 2f, 0f);
        RunFor(0.25f);
        Assert.InRange(GamePad.Vibration(PlayerIndex.One).left, 0.4f, 0.6f);
        RunFor(0.5f);
        Assert.Equal(0f, GamePad.Vibration(PlayerIndex.One).left);
    }

    [Fact]
    public void EachRumbleWaitsForItsDelayAndTriggersHonourTheirThreshold()
    {
        GamePad.SetState(PlayerIndex.Two, new GamePadState { IsConnected = true, Triggers = new GamePadTriggers { Left = 0.6f } });
        InputManager();
        var pad = CInputManager.joysticks[1];
        Engine.Step();
        Assert.True(pad.GetTrigger(CJoystick.Axis.L2, 0.5f));
        Assert.False(pad.GetTrigger(CJoystick.Axis.L2));

        pad.VibrateMotor(1, 1f, 4f, 0f);
        RunFor(0.5f);
        Assert.Equal(0f, GamePad.Vibration(PlayerIndex.Two).right);
        pad.VibrateMotor(1, 0.8f, 4f, 0.2f);
        RunFor(0.1f);
        Assert.Equal(0.8f, GamePad.Vibration(PlayerIndex.Two).right);
        RunFor(0.2f);
        Assert.True(GamePad.Vibration(PlayerIndex.Two).right < 0.8f);
    }

    [Fact]
    public void JoysticksAreRecheckedWhenTheirNamesChangeAndXboxNamesAreLeftToXInput()
    {
        Input.SetJoystickNames("Xbox Wireless Controller", "Generic USB Pad");
        var manager = InputManager();
        Assert.Null(manager.GetJoystick(4));
        Assert.Equal("Default", manager.GetJoystick(5).mapName);
        int changes = 0;
        manager.SetJoystickChangeCallback(() => changes++);
        Input.SetJoystickNames("Wireless Controller");
        Engine.Step();
        Assert.Equal(1, changes);
        Assert.Equal("PS4", manager.GetJoystick(4).mapName);
        Assert.Null(manager.GetJoystick(5));
    }

    [Fact]
    public void JoystickMapSavesAndLoadsItsJson()
    {
        string file = Path.Combine(Path.GetTempPath(), "map-" + System.Guid.NewGuid().ToString("N") + ".json");
        try
        {
            Ps4Map().SaveAsJSON(file);
            var loaded = Map("Empty", new (CJoystick.Axis, int)[0], new (CJoystick.Axis, int, float)[0]);
            loaded.LoadJSON(file);
            Assert.Equal(1, loaded.GetButton(CJoystick.Axis.BTN1));
            Assert.Equal(9, loaded.GetButton(CJoystick.Axis.START));
            Assert.Equal(1, loaded.GetAxis(CJoystick.Axis.LV));
            Assert.Equal(-1f, loaded.GetAxisMultiplier(CJoystick.Axis.LV));
            Assert.Equal("PS4 BTN2", loaded.GetName(CJoystick.Axis.BTN2));
            Assert.Equal(new[] { CJoystick.Axis.LH, CJoystick.Axis.LV }, loaded.GetAxisList());
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void AJoystickMapThatDoesNotParseLeavesTheMapAsItWas()
    {
        string file = Path.Combine(Path.GetTempPath(), "map-" + System.Guid.NewGuid().ToString("N") + ".json");
        var map = Ps4Map();
        map.CacheData();
        try
        {
            foreach (var text in new[] { "  ", "{\"buttons\":[{\"input\":\"BTN1\",\"button\":7}]}" })
            {
                File.WriteAllText(file, text);
                map.LoadJSON(file);
                Assert.Equal(1, map.GetButton(CJoystick.Axis.BTN1));
            }
            File.WriteAllText(file, "{\"name\":\"x\",\"buttons\":[{\"input\":\"NOPE\",\"button\":3},{\"input\":\"BTN2\",\"button\":5}]}");
            map.LoadJSON(file);
            Assert.Equal(-1, map.GetButton(CJoystick.Axis.BTN1));
            Assert.Equal(5, map.GetButton(CJoystick.Axis.BTN2));
        }
        finally { File.Delete(file); }
    }

    // Job 3: open the rebind dialog, press a key, the axis takes it, it is saved and the next start restores it.
    [Fact]
    public void RebindingTakesThePressedKeyAndTheNextStartRestoresIt()
    {
        Director();
        var menu = ControlsMenu();
        var row = Row(menu, "XButton");
        Assert.Equal("J", row.keyName_text.text);
        Assert.Equal("LeftStickXAxis-", Row(menu, "LeftStickXAxis", true).axisName_text.text);
        Click(row.gameObject);
        Assert.True(menu.rebBtn.gameObject.activeSelf);
        Tap(KeyCode.L);
        Assert.False(menu.rebBtn.gameObject.activeSelf);
        Assert.Equal("L", row.keyName_text.text);
        Input.SetKey(KeyCode.L, true);
        Assert.True(HardInputManager.instance.getKeyDown("XButton"));
        Assert.Empty(Engine.Exceptions);

        Engine.Reset();
        var input = Director();
        Input.SetKey(KeyCode.L, true);
        Assert.True(input.getKeyDown("XButton"));
    }

    [Fact]
    public void AKeyBoundElsewhereAsksFirstYesSwapsTheKeysNoAndCancelKeepThem()
    {
        var input = Director();
        var menu = ControlsMenu();
        var xRow = Row(menu, "XButton");
        Click(xRow.gameObject);
        Tap(KeyCode.Space);
        Assert.True(menu.coverageReminding.activeSelf);
        Click(menu.coverageReminding.transform.Find("No").gameObject);
        Assert.False(menu.coverageReminding.activeSelf);
        Assert.False(menu.rebBtn.gameObject.activeSelf);
        Assert.Equal("J", xRow.keyName_text.text);

        Click(xRow.gameObject);
        Engine.Step();
        Click(menu.rebBtn.transform.Find("Cancel").gameObject);
        Tap(KeyCode.Space);
        Assert.False(menu.coverageReminding.activeSelf);
        Assert.Equal("J", xRow.keyName_text.text);

        Click(xRow.gameObject);
        Tap(KeyCode.Space);
        Click(menu.coverageReminding.transform.Find("Yes").gameObject);
        Assert.Equal("Space", xRow.keyName_text.text);
        Assert.Equal("J", Row(menu, "AButton").keyName_text.text);
        Input.SetKey(KeyCode.J, true);
        Assert.True(input.getKeyDown("AButton"));
        Assert.False(input.getKeyDown("XButton"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheKeyThatSubmitsTheRowIsNotTakenAsItsNewKey()
    {
        Director();
        Engine.BuildScene(() =>
        {
            var events = new GameObject("EventSystem");
            events.AddComponent<UnityEngine.EventSystems.EventSystem>();
            events.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        });
        var menu = ControlsMenu();
        var row = Row(menu, "XButton");
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(row.gameObject);
        Input.SetButton("Submit", true);
        Tap(KeyCode.Return);
        Assert.Equal("J", row.keyName_text.text);
        Assert.True(menu.rebBtn.gameObject.activeSelf);
        Tap(KeyCode.M);
        Assert.Equal("M", row.keyName_text.text);
    }

    [Fact]
    public void RestorePutsBackTheDefaultKeysForThisAndTheNextStart()
    {
        Director();
        var menu = ControlsMenu();
        var row = Row(menu, "LeftStickXAxis", true);
        Click(row.gameObject);
        Tap(KeyCode.H);
        Assert.Equal("H", row.keyName_text.text);
        Engine.Step();
        Click(menu.restoreButton);
        Assert.Equal("A", row.keyName_text.text);

        Engine.Reset();
        var input = Director();
        Input.SetKey(KeyCode.A, true);
        RunFor(0.5f);
        Assert.Equal(-1f, input.getAxis("LeftStickXAxis"));
    }

    [Fact]
    public void ASecondCopyOfTheInputAndAudioUtilitiesLeavesWithoutRunning()
    {
        Director();
        var menu = ControlsMenu();
        Click(Row(menu, "AButton").gameObject);
        Tap(KeyCode.G);
        GameObject audioCopy = null;
        Engine.BuildScene(() =>
        {
            new GameObject("Audio").AddComponent<EasyAudioUtility>().helper = new[] { new EasyAudioUtility_Helper { name = "BG" } };
            audioCopy = new GameObject("Audio copy");
            audioCopy.AddComponent<EasyAudioUtility>().helper = new[] { new EasyAudioUtility_Helper { name = "BG" } };
            AddEasyInputUtility("EasyInputUtility copy");
        });
        Assert.Same(EasyInputUtility.instance.Axes, menu.Axes);
        Assert.Equal(KeyCode.G, menu.Axes.Find(a => a.axisName == "AButton").positiveKey);
        Assert.Null(audioCopy.GetComponent<AudioSource>());
        Engine.Step();
        Assert.Null(GameObject.Find("EasyInputUtility copy"));
    }

    // Job 4: the player's FixedUpdate turns the axes and buttons into its Input* fields, skipped while control is disabled.
    [Fact]
    public void PlayerReadsSticksAndButtonsIntoItsInputFieldsWithEdgeFlags()
    {
        Director();
        var player = Player();
        Input.SetKey(KeyCode.Space, true);
        Input.SetKey(KeyCode.W, true);
        ReInput.StandIn.SetAxis(0, "RightStickXAxis", 0.5f, ReInput.StandIn.AddJoystick("Xbox One Controller"));
        FixedStep();
        Assert.True(player.InputAButtonDown);
        Assert.True(player.InputAButtonIncessant);
        Assert.Equal(0.5f, player.InputRightStickX);
        Assert.InRange(player.InputLeftStickY, 0.01f, 0.1f);
        FixedStep();
        Assert.False(player.InputAButtonDown);
        Assert.True(player.InputAButtonIncessant);
        RunFor(0.5f);
        Assert.Equal(1f, player.InputLeftStickY);

        player.SetDisableControl(true);
        Input.SetKey(KeyCode.J, true);
        FixedStep();
        Assert.Equal(0f, player.InputLeftStickY);
        Assert.False(player.InputXButtonIncessant);
        player.SetDisableControl(false);
        FixedStep();
        Assert.True(player.InputXButtonDown);
        Assert.Equal(1f, player.InputLeftStickY);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TriggerPressesNeedMoreThanPointTwoAndReleasesLessThanPointOne()
    {
        Director();
        var player = Player();
        var pad = ReInput.StandIn.AddJoystick("Xbox One Controller");
        bool Down(float trigger)
        {
            ReInput.StandIn.SetAxis(0, "LeftTriggerAxis", trigger, pad);
            FixedStep();
            Assert.Equal(trigger, player.InputLeftTrigger);
            return player.InputLeftTriggerDown;
        }
        Assert.False(Down(0.15f));
        Assert.True(Down(0.3f));
        Assert.False(Down(0.15f));
        Assert.False(Down(0.3f));
        Assert.False(Down(0.05f));
        Assert.True(Down(0.25f));
    }
}
