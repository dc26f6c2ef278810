using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps a gallery's scroll view on the selected thumbnail and remembers the last one selected,
/// so the gallery reopens on it.
/// </summary>
public class MoveScrollbar : MonoBehaviour
{
    [HideInInspector]
    public Button currentButton;

    private Button[] buttons = new Button[0];
    private ScrollRect scrollRect;

    /// <summary>
    /// Collects the thumbnails once the gallery is filled.
    /// </summary>
    public void InitMoveScrollbar()
    {
        buttons = GetComponentsInChildren<Button>(true);
        scrollRect = GetComponentInChildren<ScrollRect>(true);
    }

    void Update()
    {
        if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject == null)
        {
            return;
        }
        int index = System.Array.FindIndex(buttons, b => b != null && b.gameObject == EventSystem.current.currentSelectedGameObject);
        if (index < 0)
        {
            return;
        }
        currentButton = buttons[index];
        if (scrollRect != null && buttons.Length > 1)
        {
            // The first thumbnail is at the top (1) and the last at the bottom (0).
            scrollRect.verticalNormalizedPosition = 1f - (float)index / (buttons.Length - 1);
        }
    }
}
