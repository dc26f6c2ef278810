/*
 * Continue button that shows the first save file name from MenuManager's list, which is ordered by
 * descending name. A click continues that file, and it is ignored while no name is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenuContinue : ButtonsParentClass {

    public Text mFileNameText;

    void Awake() {
        if(MenuManager.instance != null){
            if(MenuManager.instance.saveFiles.Count > 0){
                mFileNameText.text = MenuManager.instance.saveFiles[0].Name;
            }
        }
    }

    public override void ClickEvents(BaseEventData arg0)
    {
        if(mFileNameText == null || string.IsNullOrEmpty(mFileNameText.text)){
            return;
        }
        ButtonsParentClass.EffectiveClickEffect();
        MenuManager.instance.ContinueGame(mFileNameText.text);
    }
}
