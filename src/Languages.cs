/*
 * Copies the assigned definition into a static field on Awake, so other screens can read it
 * without holding a reference.
 */
using UnityEngine;
using DYPayTool;

/// <summary>
/// 用于其他界面的预备语言获取
/// </summary>
public class Languages : MonoBehaviour
{
    public LanguagesDefinition languagesDefinition;
    public static LanguagesDefinition mLanguagesDefinition;

    private void Awake ()
    {
        mLanguagesDefinition = this.languagesDefinition;
    }
}
