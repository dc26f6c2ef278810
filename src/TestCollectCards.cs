/*
 * Debug GUI with two buttons that act on the shared CollectionData.instance. One adds cardTitle to
 * the collected cards, the other adds one to the death count and logs the new total.
 */
using UnityEngine;

public class TestCollectCards : MonoBehaviour{
    public string cardTitle;
    public bool increaseSwordNumber;
    private void OnGUI()
    {
        if (GUILayout.Button("收集卡片" + cardTitle))
        {
            CollectionData.instance.AddElementInCards(cardTitle);
        }
       
        if (GUILayout.Button("增加死亡次数"))
        {
            CollectionData.instance.IncreaseNumberOfDeaths();
            // numberOfDeaths is read after the increment, so the log shows the updated count.
            Debug.Log("死亡次数:  "+ CollectionData.instance.numberOfDeaths);
        }

    }
    private void Update()
    {
    }
}
