/*
 * Fills the save-slot buttons from the save file list that MenuManager built. A first pass writes
 * each file's name and formatted timestamp into a button. A second pass reads each named file back
 * into Data.instance to show its chapter name, save point number and background, and registers it
 * with CollectionData. Start then refreshes the first active button through
 * ShowCurrentSaveFileScene_02.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class InitSaveFileInterface : MonoBehaviour
{
    public Button[] archiveButtons;
    string sceneStr = "scene";
    string nameStr = "Name:";
    string scenesavStr = "scene.sav";
    string fileNameStr = "fileName";
    string displayNameStr = "displayName";
    string emptyStr = "empty";
    string sceneNameStr = "sceneName";
    string savePointNumberStr = "savePointNumber";

    string darkCloudBossStr = "DarkCloudBoss";
    string darkCloudBoss_01Str = "DarkCloudBoss_01";
    string darkCloudBoss_02Str = "DarkCloudBoss_02";

    string sceneBgStr = "SceneBg";

    public List<FileInfo> saveFiles = new List<FileInfo>();

    /// <summary>
    /// ResetSaveButtons runs first, so the refreshed button already carries its file name and
    /// Data.instance holds the data of the last slot read. Only the first button whose own object
    /// is active is refreshed, because the loop breaks after it.
    /// </summary>
    void Start() {
        saveFiles = MenuManager.instance.saveFiles;
        ResetSaveButtons();
        Button[] tempButtons = GetComponentsInChildren<Button>();
        for(int i = 0; i < tempButtons.Length; i++) {
            if(tempButtons[i].gameObject.activeSelf) {
                Button mTempButton = tempButtons[i];
                ShowCurrentSaveFileScene_02 mShowCurrentSaveFileScene_02 = mTempButton.GetComponent<ShowCurrentSaveFileScene_02>();
                mShowCurrentSaveFileScene_02.ChangeShowText();
                mShowCurrentSaveFileScene_02.ChangeSavePointNumber();
                break;
            }
        }
    }

    /// <summary>
    /// Returns immediately when the build settings disable saving, leaving the buttons untouched.
    /// </summary>
    public void ResetSaveButtons() {

        BuildSettings myBuildSettings = BuildSettingsLoader.LoadedSettings;
        if (myBuildSettings.disableSave) {
            // 不允许存档：直接返回
            return;
        }
        FileButtonBgsDefinition mFileButtonBgsDefinition = Collections.mFileButtonBgsDefinition;
        // Only active child buttons are collected. The last one is never filled as a slot, because
        // both passes stop at Length - 2.
        archiveButtons = GetComponentsInChildren<Button>();
        string savePath = Application.persistentDataPath;
        int i = 0;
        // i advances only on names that start with "scene", so it is both the file index and the
        // slot index.
        foreach(FileInfo item in saveFiles) {
            if(saveFiles[i].Name.StartsWith(sceneStr)) {
                Debug.Log(nameStr + saveFiles[i].Name);
                // Example: with 5 buttons, slots 0 to 3 are filled, and a fifth file (i = 4 > 3)
                // ends the loop.
                if(i > archiveButtons.Length - 2) {
                    break;
                }
                // The name must split into at least seven dash-separated parts. For
                // "scene-a-b-c-d-e-f.sav" the display text becomes "a-b-c   d:e:f".
                string tempStr = saveFiles[i].Name.Replace(".sav", string.Empty);
                string[] tempStrs = tempStr.Split('-');
                string displayNameStr = tempStrs[1] + "-" + tempStrs[2] + "-" + tempStrs[3];
                string displayNameStr2 = tempStrs[4] + ":" + tempStrs[5] + ":" + tempStrs[6];
                archiveButtons[i].transform.Find(fileNameStr).GetComponent<Text>().text = saveFiles[i].Name;
                // this.displayNameStr is the field holding the child object's name. The local
                // displayNameStr shadows it and holds the date text.
                archiveButtons[i].transform.Find(this.displayNameStr).GetComponent<Text>().text = displayNameStr + "   " + displayNameStr2;
                // A single space blanks the slot's empty-placeholder text once a file fills it.
                archiveButtons[i].transform.Find(emptyStr).GetComponent<I18NUI>().setText(" ");
                i++;
            }
        }

        // Walks the slots downward, so slot 0 is read last and its data is what remains in
        // Data.instance. A slot whose fileName text names no existing file is skipped.
        for(i = archiveButtons.Length - 2; i >= 0; i--) {
            string tempStr = archiveButtons[i].transform.Find(fileNameStr).GetComponent<Text>().text;
            if(File.Exists(savePath + "/" + tempStr)) {
                // Clearing before each read makes every slot start from an empty Data rather than
                // from the previous slot's values.
                Data.instance.ClearData();

                HandleData.instance.ReadFileToData(tempStr);

                // Every chapter whose sceneName matches writes the text, so with duplicate entries
                // the last match wins.
                foreach(ChapterDef chapterDef in myBuildSettings.chapterDefinition.chapters) {
                    if(Data.instance.currentScene == chapterDef.sceneName) {
                        archiveButtons[i].transform.Find(sceneNameStr).GetComponent<I18NUI>().setText(chapterDef.displayName);
                    }
                }
                archiveButtons[i].transform.Find(savePointNumberStr).GetComponent<Text>().text = string.Empty + Data.instance.savePointNumber;
                /************************** 将temp放入temps集合  ***********************/
                CollectionData.SaveFileInfos temp = new CollectionData.SaveFileInfos();
                temp.path = tempStr;
                temp.currentScene = Data.instance.currentScene;
                temp.resurrectionPosition = Data.instance.resurrectionPosition;
                CollectionData.instance.AddTo_saveFilesList(temp);
                /************************ 设置背景图 ****************************/

                string tempStr2 = null;
                // The DarkCloudBoss scene maps to two background keys: a zero resurrection
                // position selects _01 and any other position selects _02.
                if(Data.instance.currentScene == darkCloudBossStr){
                    if(Data.instance.resurrectionPosition == Vector3.zero){
                        tempStr2 = darkCloudBoss_01Str;
                    }else{
                        tempStr2 = darkCloudBoss_02Str;
                    }
                }else{
                    tempStr2 = Data.instance.currentScene;
                }
                // Every entry of bgs is checked in order; the first match is used.
                for (int j = 0; j < mFileButtonBgsDefinition.bgs.Count; j++) {
                    if(mFileButtonBgsDefinition.bgs[j].sceneName == tempStr2){
                        Image tempImg = archiveButtons[i].transform.Find(sceneBgStr).GetComponent<Image>();
                        // A null sprite keeps the image's current sprite, but the colour is still
                        // set to white.
                        if(mFileButtonBgsDefinition.bgs[j].sprite != null){
                            tempImg.sprite = mFileButtonBgsDefinition.bgs[j].sprite;
                        }
                        tempImg.color = Color.white;
                        break;
                    }
                }
            }
        }
    }
}
