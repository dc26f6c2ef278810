/*
 * Hides a collection button's red "new" marker and marks the matching collection entry as seen,
 * then saves collection data.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideRedPoints : MonoBehaviour
{
    public HideRedPoints()
    {

    }
    public void SetRedPoint(Button button)
    {
        // The button must have a direct child named RedPoint; its marker is hidden before any
        // title check.
        GameObject mObj = button.gameObject.transform.Find("RedPoint").gameObject;
        mObj.SetActive(false);
        Transform transform = button.gameObject.transform.Find("Title");
        // Without a Title child, only the marker is hidden and nothing is saved.
        if (transform == null)
        {
            return;
        }
        Text title = transform.gameObject.GetComponent<Text>();

        // The button's name picks the dictionary, tested in order, so a name containing both
        // "Cartoon" and "Card" updates cartoons. Titles not already present as keys are ignored.
        if (button.name.Contains("Cartoon"))
        {
            if (CollectionData.instance.cartoons.ContainsKey(title.text))
            {
                CollectionData.instance.cartoons[title.text] = true;
            }
        }
        else if (button.name.Contains("Animation"))
        {
            if (CollectionData.instance.animations.ContainsKey(title.text))
            {
                CollectionData.instance.animations[title.text] = true;
            }
        }
        else if (button.name.Contains("Card"))
        {
            if (CollectionData.instance.cards.ContainsKey(title.text))
            {
                CollectionData.instance.cards[title.text] = true;
            }
        }
        // Saves even when no dictionary entry changed.
        HandleData.instance.SaveCollectionDataAsFile();
    }
}
