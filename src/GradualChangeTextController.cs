/*
 * Spawns one text prefab per non-empty entry of textStrs under this object when it is enabled, and
 * hands each one the fade time, the delay and its string. A coroutine then waits twice time plus
 * delayTime and deactivates the parent. Disabling this object also deactivates the parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GradualChangeTextController : MonoBehaviour {
    public GameObject textPrefab;
    private GameObject mPrefabInstance;
    private RectTransform mRectTransform;
    [TextArea]
    public string [] textStrs;
    public float time = 3;
    public float delayTime = 5;

    void OnEnable() {
        CreateText(textStrs);
        StartCoroutine(CloseGameObject());
    }

    void OnDisable() {
        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// i mirrors the foreach position, so null or empty entries get no prefab but still advance the
    /// index.
    /// </summary>
    public void CreateText(string[] mTextStrs) {
        int i = 0;
        foreach(string item in mTextStrs) {
            if(!string.IsNullOrEmpty(mTextStrs[i])) {
                mPrefabInstance = Instantiate(textPrefab) as GameObject;
                mPrefabInstance.transform.parent = gameObject.transform;
                mRectTransform = mPrefabInstance.GetComponent<RectTransform>();
                mRectTransform.localScale = Vector3.one;
                mRectTransform.anchoredPosition3D = Vector3.zero;
                FadeText fadeText = mPrefabInstance.GetComponent<FadeText>();
                /************优化处理*********/
                fadeText.time = time;
                fadeText.delayTime = delayTime;
                mPrefabInstance.GetComponentInChildren<I18NUI>().setText(mTextStrs[i]);
                /***********优化处理*********/
            }
            ++i;
        }
    }

    IEnumerator CloseGameObject() {
        // Realtime wait is not affected by Time.timeScale. With the defaults of 3 and 5 it waits
        // 3*2+5 = 11 seconds.
        yield return new WaitForSecondsRealtime(time * 2 + delayTime);
        transform.parent.gameObject.SetActive(false);
    }
}
