/*
 * On enable, instantiates the menu prefab under this object, stretches it to its parent by zeroing
 * the offsets, and names it MenuCanvas so that name lookups elsewhere find it. On game over, the
 * default background and first page are hidden and a game-over panel is added inside the menu.
 * OnDisable clears the flag and destroys the menu, so each enable starts fresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatePauseMenu : MonoBehaviour
{
    public GameObject menuPrefab;
    public GameObject menuObj;

    public GameObject gameOverUIPrefab;
    public GameObject mGameOverObj;

    private GameObject bgObj;
    private GameObject firstPageObj;
    private string MenuCanvasStr = "MenuCanvas";
    private string bgStr = "Bg";
    private string firstPageStr = "首页";

    private string path_Bg = "MenuCanvas/Bg";
    private string path_FirstPage = "MenuCanvas/首页";

    private void OnEnable()
    {
        menuObj = Instantiate(menuPrefab);
        menuObj.transform.parent = this.transform;

        menuObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        menuObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        menuObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        menuObj.GetComponent<RectTransform>().localScale = Vector3.one;
        menuObj.name = MenuCanvasStr;

        if (GameUI.instance.isGameOver)
        {
            // These paths begin with MenuCanvas, so they only resolve after the rename above;
            // Transform.Find searches from this object.
            bgObj = transform.Find(path_Bg).gameObject;
            bgObj.SetActive(false);
            firstPageObj = transform.Find(path_FirstPage).gameObject;
            firstPageObj.SetActive(false);
        }

        menuObj.SetActive(true);

        if (GameUI.instance.isGameOver)
        {
            mGameOverObj = Instantiate(gameOverUIPrefab);
            mGameOverObj.transform.parent = menuObj.transform;
            mGameOverObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            mGameOverObj.GetComponent<RectTransform>().localScale = Vector3.one;
            mGameOverObj.SetActive(true);

            ButtonsParentClass.EffectiveClickEffect();
        }
    }

    private void OnDisable()
    {
        GameUI.instance.isGameOver = false;
        Destroy(menuObj);
        menuObj = null;
    }
}
