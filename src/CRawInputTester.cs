/*
 * Draws Unity's raw joystick input for one device as an immediate-mode debug view, bypassing the
 * joystick maps. Numbered buttons pick a Unity joystick index, and another button switches back to
 * the mapped tester on the same object. Button and axis readings fill columns in a horizontal
 * scroll view and wrap to a new column when one is full.
 */
using UnityEngine;
using GartaLio.ObmeLio;

public class CRawInputTester : MonoBehaviour {
    private const float LINE_HEIGHT = 20;
    private const float LINE_WIDTH = 150;

    [SerializeField]
    private int _joystickNum;

    private CInputTester _inputTester = null;
    private Vector2 _scrollPos = Vector2.zero;

    // Use this for initialization
    void Awake () {
        _inputTester = GetComponent<CInputTester>();
    }

    void OnGUI() {
        string[] joysticks = Input.GetJoystickNames();
        // Really simple value clamp
        if (_joystickNum < 0) {
            // With no joysticks, the upper bound sets the index to -1, but the early return below
            // stops it from being used.
            _joystickNum = 0;
        } else if (_joystickNum >= joysticks.Length) {
            _joystickNum = joysticks.Length - 1;
        }
        Rect labelRect1 = new Rect(30, 5, Screen.width, 30);
        Rect buttonRect1 = new Rect(labelRect1.x + 5, labelRect1.y, LINE_HEIGHT, LINE_HEIGHT);

        for (int i = 0; i < joysticks.Length; i++) {
            if (GUI.Button(buttonRect1, (i+1).ToString())) {
                _joystickNum = i;
            }
            buttonRect1.x += buttonRect1.width + 5;
        }

        if (_inputTester != null) {
            buttonRect1.width = 80;
            if (GUI.Button(buttonRect1, "ObmeLio")) {
                _inputTester.enabled = true;
                enabled = false;
            }
            buttonRect1.x += buttonRect1.width + 5;
        }

        labelRect1.y += labelRect1.height;
        if (joysticks.Length == 0) {
            GUI.Label(labelRect1, "No joystick");
            return;
        }
        GUI.Label(labelRect1, (_joystickNum + 1) + ": " + joysticks[_joystickNum]);
        labelRect1.y += LINE_HEIGHT;

        // Good layout
        labelRect1.width = Screen.width - 125;
        labelRect1.height = Screen.height - 45 - LINE_HEIGHT;
        float scrollHeight = labelRect1.height;
        // Rows that fit in a column before the wrap below; a 300 px view fits 13 rows.
        float rowsPerColumn = Mathf.Max(1, Mathf.Ceil((scrollHeight - LINE_HEIGHT - 25) / LINE_HEIGHT));
        // Columns taken by the 20 button rows, including the column the axes skip to.
        float buttonsWidth = (Mathf.Floor(CJoystick.MAX_BUTTONS / rowsPerColumn) + 1) * LINE_WIDTH;
        // Columns taken by the 28 axis rows.
        float axesWidth = Mathf.Ceil(CJoystick.MAX_AXES / rowsPerColumn) * LINE_WIDTH;

        // The scope ends the scroll view when it is disposed. Storing scrollPosition back keeps
        // the scroll offset across GUI events.
        using (var scrollScope = new GUI.ScrollViewScope(labelRect1, _scrollPos, new Rect(0, 0, buttonsWidth + axesWidth, labelRect1.height - 25))) {
            _scrollPos = scrollScope.scrollPosition;

            labelRect1.x = 0;
            labelRect1.y = 0;

            for (int i = 0; i < CJoystick.MAX_BUTTONS; i++) {
                    // JOYSTICK_BUTTONS must have a row for every Unity joystick index, holding one
                    // KeyCode per button.
                    GUI.Label(labelRect1, "Button " + i + ": " + Input.GetKey(CJoystick.JOYSTICK_BUTTONS[_joystickNum][i]));
                    labelRect1.y += LINE_HEIGHT;

                    // Wraps once y reaches the limit. For a 300 px view the limit is 255, so rows
                    // sit at 0 to 240 and 13 fit per column, matching rowsPerColumn.
                    if (labelRect1.y >= scrollHeight - LINE_HEIGHT - 25) {
                        labelRect1.y = 0;
                        labelRect1.x += LINE_WIDTH;
                    }
            }

            // Joystick axes
            labelRect1.y = 0;
            // Always moves on one column, so the axes start on a fresh column even when the last
            // button column is only partly filled; buttonsWidth counts that extra column.
            labelRect1.x += LINE_WIDTH;
            for (int i = 0; i < CJoystick.MAX_AXES; i++) {
                // Input.GetAxis needs each name to be defined in the project's input settings, or
                // it throws.
                GUI.Label(labelRect1, "Axis " + i + ": " + Input.GetAxis(CJoystick.JOYSTICK_AXES[_joystickNum][i] + ""));
                labelRect1.y += LINE_HEIGHT;

                if (labelRect1.y >= scrollHeight - LINE_HEIGHT - 25) {
                    labelRect1.y = 0;
                    labelRect1.x += LINE_WIDTH;
                }
            }
        }
    }
}
