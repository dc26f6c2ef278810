/*
 * Draws an on-screen debug view of one mapped joystick from CInputManager, using immediate-mode
 * GUI redrawn on every GUI event. A row of numbered buttons picks a slot, one button hands over to
 * the raw Unity tester on the same object, and another flips the global XInput flag. For the
 * picked slot, it lists each mapped button with its sprite and state and each axis with its value.
 * Beside them, a table shows which Axis values the map treats as an axis or a button.
 */
using GartaLio;
using GartaLio.ObmeLio;
using UnityEngine;

public class CInputTester : MonoBehaviour {
    private const float LINE_HEIGHT = 20;

    [SerializeField]
    private int _joystickNum;

    /// <summary>
    /// Null when no CRawInputTester sits on the same GameObject, and then the switch button is not
    /// drawn.
    /// </summary>
    private CRawInputTester _rawInputTester = null;
    private Vector2 _scrollPos1 = Vector2.zero;
    private Vector2 _scrollPos2 = Vector2.zero;

    // Use this for initialization
    void Awake() {
        _rawInputTester = GetComponent<CRawInputTester>();
    }

    void OnGUI() {
        Rect labelRect1 = new Rect(30, 5, Screen.width, 30);
        Rect buttonRect1 = new Rect(labelRect1.x + 5, labelRect1.y, LINE_HEIGHT, LINE_HEIGHT);

        // One button per slot, null slots included, so each label is the GetJoystick index plus
        // one.
        for (int i = 0; i < CInputManager.joysticks.Length; i++) {
            if (GUI.Button(buttonRect1, (i + 1).ToString())) {
                _joystickNum = i;
            }
            buttonRect1.x += buttonRect1.width + 5;
        }

        if (_rawInputTester != null) {
            buttonRect1.width = 80;
            if (GUI.Button(buttonRect1, "Unity Input")) {
                _rawInputTester.enabled = true;
                // Disabling this component stops its OnGUI, so only the raw tester draws from then
                // on.
                enabled = false;
            }
            buttonRect1.x += buttonRect1.width + 5;
        }

        buttonRect1.width = 95;
        if (GUI.Button(buttonRect1, (!CInputControl.useXInput ? "Enable" : "Disable") + " XInput")) {
            // Flips the static CInputControl flag, so the change reaches every reader of that flag
            // and not just this view.
            CInputControl.useXInput = !CInputControl.useXInput;
        }
        buttonRect1.x += buttonRect1.width + 5;

        labelRect1.y += labelRect1.height;

        // Kept so that the right-hand table header lines up with the joystick label.
        float tempY = labelRect1.y;
        CJoystick joystick = CInputManager.Inst.GetJoystick(_joystickNum);
        if (joystick != null) {
            GUI.Label(labelRect1, (_joystickNum + 1) + ": " + joystick.name + ": " + joystick.mapName);
            labelRect1.y += LINE_HEIGHT;

            labelRect1.width = 450;
            CJoystick.Axis[] joyButtons = joystick.GetButtonsList();
            CJoystick.Axis[] joyAxes = joystick.GetAxisList();


            labelRect1.height = Screen.height - labelRect1.y;
            // The content height fits the longer of the two lists at one row each.
            _scrollPos1 = GUI.BeginScrollView(labelRect1, _scrollPos1, new Rect(0, 0, labelRect1.width - 25, Mathf.Max(joyButtons.Length, joyAxes.Length) * LINE_HEIGHT));

            // Scroll view coordinates are local, so x and y restart here. Button labels start at
            // 25 to leave room for the sprite drawn at 0.
            labelRect1.x = 25;
            labelRect1.y = 0;
            Rect spriteRect = new Rect(0, 0, LINE_HEIGHT, LINE_HEIGHT);

            for (int i = 0; i < joyButtons.Length; i++) {
                CJoystick.Axis button = joyButtons[i];
                DrawSprite(joystick.GetSprite(button), spriteRect);
                GUI.Label(labelRect1, joystick.GetAxisHumanName(button) + ": " + joystick.GetButton(button).ToString());
                labelRect1.y += LINE_HEIGHT;
                spriteRect.y += LINE_HEIGHT;
            }

            labelRect1.y = 0;
            labelRect1.x = 250;
            for (int i = 0; i < joyAxes.Length; i++) {
                // y is advanced before drawing, so the axis column starts one row below the button
                // column.
                labelRect1.y += LINE_HEIGHT;
                CJoystick.Axis axis = joyAxes[i];
                GUI.Label(labelRect1, joystick.GetAxisHumanName(axis) + ": " + joystick.GetAxis(axis).ToString());
            }

            GUI.EndScrollView();

            CJoystick.Axis[] allAxes = CEnumUtils.GetValues<CJoystick.Axis>();

            labelRect1.y = tempY;
            labelRect1.x = 510;
            labelRect1.width = 300;
            GUI.Label(labelRect1, "NAME: IS AXIS - IS BUTTON");
            labelRect1.y += LINE_HEIGHT;

            _scrollPos2 = GUI.BeginScrollView(labelRect1, _scrollPos2, new Rect(0, 0, labelRect1.width - 25, LINE_HEIGHT * allAxes.Length));

            labelRect1.x = 0;
            labelRect1.y = 0;
            labelRect1.height = LINE_HEIGHT;

            for (int i = 0; i < allAxes.Length; i++) {
                CJoystick.Axis curAxis = allAxes[i];
                // An Axis counts as an axis when the map returns a value above zero for it, and as
                // a button when it resolves to a key other than KeyCode.None.
                bool isAxis = joystick.GetMap().GetAxis(curAxis) > 0;
                bool isButton = joystick.GetButtonKey(curAxis) != KeyCode.None;

                GUI.Label(labelRect1, joystick.GetAxisHumanName(curAxis) + ": " + isAxis.ToString() + " - " + isButton.ToString());
                labelRect1.y += LINE_HEIGHT;
            }

            GUI.EndScrollView();
        } else {
            GUI.Label(labelRect1, "No joystick");
        }
    }

    private void DrawSprite(Sprite aSprite, Rect aPos) {
        // A null sprite draws nothing, which leaves that row's sprite cell blank.
        if (aSprite != null) {
            Texture texture = aSprite.texture;
            Rect spriteCoords = aSprite.textureRect;
            // Converts the sprite's pixel rect into 0-1 texture coordinates. For example, a 32x32
            // sprite at (64, 0) in a 256x128 texture gives (0.25, 0, 0.125, 0.25).
            Rect texCoord = new Rect(
                spriteCoords.x / texture.width,
                spriteCoords.y / texture.height,
                spriteCoords.width / texture.width,
                spriteCoords.height / texture.height
                );

            GUI.DrawTextureWithTexCoords(aPos, texture, texCoord);
        }
    }
}
