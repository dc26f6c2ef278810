/*
 * Lets a chapter entry jump the shared chapter carousel to itself by comparing its sibling index
 * with the carousel's current point.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumpToSpecifiedChapter : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share one carousel reference; each Start overwrites it.
    /// </summary>
    private static MoveChapterButton mMoveChapterButton;
    private int idex;
    private int mNumber01;
    private int mNumber02;
    public JumpToSpecifiedChapter()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        mMoveChapterButton = transform.parent.parent.parent.GetComponentInChildren<MoveChapterButton>();
        // The sibling index is this entry's chapter position in the carousel.
        idex = transform.GetSiblingIndex();
    }

    public void Jump()
    {
        // Signed distance, e.g. idex 5 and currentPoint 2 give 3, so ButtonMoveToNext_02(3) runs.
        mNumber01 = idex - mMoveChapterButton.currentPoint;
        mNumber02 = Mathf.Abs(mNumber01);
        mMoveChapterButton.buttons[mMoveChapterButton.currentButton].Select();
        mMoveChapterButton.canMove = true;
        // At distance 0, no move is made, but the current button is still selected and canMove is
        // still set.
        if (mNumber01 == 1)
        {
            mMoveChapterButton.ButtonMoveToNext();
        }
        else if (mNumber01 == -1)
        {
            mMoveChapterButton.ButtonMoveToLast();
        }
        else if (mNumber01 > 1)
        {
            mMoveChapterButton.ButtonMoveToNext_02(mNumber02);
        }
        else if (mNumber01 < -1)
        {
            mMoveChapterButton.ButtonMoveToLast_02(mNumber02);
        }
    }
}
