/*
 * Each frame, MenuManager's directional flags drive a chapter strip. Left and right step the
 * MoveChapterButton, up reselects its current chapter button, and down selects the first Button
 * under ButtonVertical. The component destroys its own object once the strip reference is gone,
 * and does nothing while the strip is inactive.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChaptersWindow : MonoBehaviour
{
    public GameObject ButtonVertical;
    public MoveChapterButton Content_MoveChapterButton;

    void Update()
    {
        if (Content_MoveChapterButton == null)
        {
            Destroy(gameObject);
        }

        if (Content_MoveChapterButton != null && !Content_MoveChapterButton.gameObject.activeInHierarchy)
        {
            return;
        }

        if (MenuManager.canMoveRight)
        {
            Content_MoveChapterButton.ButtonMoveToNext();
        }
        else if (MenuManager.canMoveLeft)
        {
            Content_MoveChapterButton.ButtonMoveToLast();
        }
        
        // Horizontal and vertical flags are checked independently, so a single frame can both step
        // the strip and change the selection.
        if (MenuManager.canMoveUp)
        {
            Content_MoveChapterButton.buttons[Content_MoveChapterButton.currentButton]
                .GetComponent<Button>().Select();
        }
        else if (MenuManager.canMoveDown)
        {
            Button firstButton = ButtonVertical.GetComponentInChildren<Button>();
            if (firstButton != null)
            {
                firstButton.Select();
                firstButton = null;
            }
        }
    }
}
