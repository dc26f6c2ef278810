/*
 * Builds the chapter selection list from the chapter definition in the loaded build settings. It
 * instantiates one prefab per non-hidden chapter and labels it with the chapter's display and
 * scene names. The parent object's name picks the layout and whether lock images are shown: under
 * "UI" or "ChaptersWindow", each entry shows a lock unless CollectionData holds its scene.
 * Pressing an entry hides the menus, clears run data and loads the scene named on the button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class ChapterMenuController : MonoBehaviour
{
    public ChapterGroupDefinition groupDef;
    public GameObject chapterPrefab;
    public Transform chapters;
    [HideInInspector]
    public Button[] buttons;
    private OpenInterface mOpenInterface;
    public bool unlockAll;

    private bool canInit = true;
    private static string strButtonName = "Button";
    [HideInInspector]
    public float length = 2500;

    void Awake()
    {
        // A placeholder button is selected first. The coroutine starts before Init, but it resumes
        // only at end of frame, after Init has filled buttons.
        GameObject.Find("HiddenSelectionButton").GetComponent<Button>().Select();
        StartCoroutine(selectDefault());
        // This replaces any inspector-assigned groupDef, so the build settings supply the
        // chapters.
        groupDef = BuildSettingsLoader.LoadedSettings.chapterDefinition; 
        if (BuildSettingsLoader.LoadedSettings.unlockAllLevels || unlockAll)
        {
            // This runs before Init, so lock images already reflect the unlocked scenes. Scenes
            // are only recorded under a "UI" or "ChaptersWindow" parent.
            UnlockAllChapters();
        }

        Init();
    }

    public void Init()
    {
        // Init runs at most once; later calls return without adding duplicate entries.
        if (!canInit)
            return;

        if (this.transform.parent.name == "Chapter列表" || this.transform.parent.name == "ChapterUI")
        {
            foreach (var chapter in groupDef.chapters)
            {
                if (chapter.hidden)
                {
                    continue;
                }
                var go = Instantiate(chapterPrefab);

                go.transform.SetParent(chapters);
                go.transform.localScale = Vector3.one;
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                mOpenInterface = go.GetComponent<OpenInterface>();
                if (mOpenInterface != null)
                {
                    mOpenInterface.newInterfaceParent = this.transform.parent.parent;
                    mOpenInterface.disabled0bj = this.transform.parent.gameObject;
                }

            }
        }
        else
        {
            int i = 0;
            foreach (var chapter in groupDef.chapters)
            {
                if (chapter.hidden)
                {
                    continue;
                }
                var go = Instantiate(chapterPrefab);

                go.transform.SetParent(chapters);
                // Entries in this layout are mirrored horizontally. The first sits at x 0 and
                // every later one at x = length (2500 by default), all at y 100.
                go.transform.localScale = new Vector3(-1, 1, 1);
                if (i == 0)
                {
                    go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 100, 0);
                }
                else
                {
                    go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(length, 100, 0);
                }

                mOpenInterface = go.GetComponent<OpenInterface>();
                if (mOpenInterface != null)
                {
                    mOpenInterface.newInterfaceParent = this.transform.parent.parent;
                    mOpenInterface.disabled0bj = this.transform.parent.gameObject;
                }

                i++;
            }
        }

        // j walks these buttons in step with the non-hidden chapters. So each prefab must add
        // exactly one Button, and no other Button may come before them under this object.
        buttons = GetComponentsInChildren<Button>();

        int j = 0;
        foreach (var chapter in groupDef.chapters)
        {
            if (chapter.hidden)
            {
                continue;
            }
            if (this.transform.parent.name == "Chapter列表" || this.transform.parent.name == "ChapterUI")
            {
                buttons[j].transform.Find("displayName").GetComponent<I18NUI>().setText(chapter.displayName);
                // The scene name is kept in a Text child so ChapterPressed can read which scene to
                // load.
                buttons[j].transform.Find("sceneName").GetComponent<Text>().text = chapter.sceneName;
            }

            if (this.transform.parent.name == "UI" || this.transform.parent.name == "ChaptersWindow")
            {
                buttons[j].transform.Find("displayName").GetComponent<I18NUI>().setText(chapter.displayName);
                buttons[j].transform.Find("sceneName").GetComponent<Text>().text = chapter.sceneName;
                if (CollectionData.instance.scenes.ContainsKey(chapter.sceneName))
                {
                    buttons[j].transform.Find("LockImage").gameObject.SetActive(false);
                }
                else
                {
                    buttons[j].transform.Find("LockImage").gameObject.SetActive(true);
                }
            }

            j++;
        }
        canInit = false;
    }

    IEnumerator selectDefault()
    {
        yield return new WaitForEndOfFrame();

        foreach (var item in buttons)
        {
            if (item.gameObject.activeSelf)
            {
                item.Select();
                break;
            }
        }
    }

    public void ChapterPressed(MenuButton sender)
    {
        // The sibling index is only checked against the full chapter count. The scene actually
        // loaded comes from the button's sceneName text.
        int number = sender.transform.GetSiblingIndex();

        if (number > groupDef.chapters.Count - 1)
        {
            return;
        }

        gameObject.transform.parent.gameObject.SetActive(false);
        gameObject.transform.parent.parent.parent.gameObject.SetActive(false);
        Debug.Log(sender.gameObject.name + "进入章节...");

        // This call comes before ClearData, so it uses Data's current scene as it stands before
        // clearing.
        CollectionData.instance.ClearTime(Data.instance.currentScene);

        Data.instance.ClearData();

        Debug.Log(sender.transform.Find("sceneName").GetComponent<Text>().text);
        Data.instance.startGameOnMainMenu = true;
        Const.director.loadScene(sender.transform.Find("sceneName").GetComponent<Text>().text);
    }

    public void UnlockAllChapters()
    {
        foreach (var chapter in groupDef.chapters)
        {
            if (this.transform.parent.name == "UI" || this.transform.parent.name == "ChaptersWindow")
            {
                CollectionData.instance.AddToScenes(chapter.sceneName);
            }
        }
    }




}
