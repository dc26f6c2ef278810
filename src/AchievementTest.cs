/*
 * Debug overlay that draws three buttons at the right edge of the screen. Two of them load named
 * scenes through Const.director, and the third passes the inspector fields filePath and firstName
 * to BatchRename.ChangeName.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementTest : MonoBehaviour {
    [Header("批量重命名文件夹路径")]
    public string filePath;
    public string firstName;
    void Start()
    {
        // Unity does not call OnGUI on a disabled component, so the buttons stay hidden until the
        // component is enabled again.
        enabled = false;
    }
    void OnGUI()
    {
        if (GUI.Button(new UnityEngine.Rect(Screen.width - 120, 20, 100, 60), "感谢场景"))
        {
            Const.director.loadScene("ThanksForPlaying");
        }
        if (GUI.Button(new Rect(Screen.width - 120, 180, 100, 60), "结束动画场景"))
        {
            Const.director.loadScene("Epilogue");
        }
        if (GUI.Button(new Rect(Screen.width - 120, 420, 100, 60), "批量重命名"))
        {
            BatchRename.ChangeName(filePath, firstName);
        }
    }
}
