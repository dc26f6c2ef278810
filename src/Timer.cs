/*
 * Accumulates scaled play time in a static counter while enabled. It writes per-scene totals,
 * current run, and best time into CollectionData when a scene ends, then saves them.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by all Timer instances and survives scene loads; nothing here resets
    /// it.
    /// </summary>
    public static float playTime;
    public float showThisPlayTime;
    public bool canTime;

    public static bool initLastTime;
    public static string lastTimeScene;

    private void OnEnable()
    {
        // The flag makes CollectionData.InitLastTime run once for lastTimeScene, then it is
        // cleared.
        if (initLastTime)
        {
            CollectionData.instance.InitLastTime(lastTimeScene);
            initLastTime = false;
        }
        canTime = true;
    }

    private void Update()
    {
        if (canTime)
        {
            // Scaled deltaTime, so time stops accumulating while timeScale is 0.
            playTime += Time.deltaTime;
            showThisPlayTime = playTime;
        }
    }

    private void OnDisable()
    {
        canTime = false;
    }

    /// <summary>
    /// Scans the dictionary for sceneName; an unknown scene changes and saves nothing.
    /// </summary>
    public void PassedScene(string sceneName,bool isPassed)
    {
        foreach (var key in CollectionData.instance.ScenesInfosDic)
        {
            if (key.Key == sceneName)
            {
                CollectionData.instance.ScenesInfosDic[sceneName].isPassed = isPassed;
                // The total adds earlier time to this run, e.g. lastTime 120 plus playTime 45
                // gives 165.
                CollectionData.instance.ScenesInfosDic[sceneName].playTime = CollectionData.instance.ScenesInfosDic[sceneName].lastTime + playTime;
                CollectionData.instance.ScenesInfosDic[sceneName].thisPlayTime = playTime;
                Debug.Log("此关卡一共用的时间: " + CollectionData.instance.ScenesInfosDic[sceneName].playTime);
                Debug.Log("以前玩的时间: " + CollectionData.instance.ScenesInfosDic[sceneName].lastTime);
                Debug.Log("这次玩的时间: " + CollectionData.instance.ScenesInfosDic[sceneName].thisPlayTime);

                CollectionData.instance.Achievement29(playTime);

                if (isPassed)
                {
                    // A shortestTime of 0 means no record yet. A pass sets the record when none
                    // exists or the total is lower, e.g. 165 replaces 200. CountAllTime runs only
                    // when a record is set.
                    if ((CollectionData.instance.ScenesInfosDic[sceneName].playTime < CollectionData.instance.ScenesInfosDic[sceneName].shortestTime && CollectionData.instance.ScenesInfosDic[sceneName].shortestTime != 0) || CollectionData.instance.ScenesInfosDic[sceneName].shortestTime == 0)
                    {
                        CollectionData.instance.ScenesInfosDic[sceneName].shortestTime = CollectionData.instance.ScenesInfosDic[sceneName].playTime;
                        CollectionData.instance.CountAllTime();
                    }
                }

                // Saved on both pass and fail once the scene is found.
                HandleData.instance.SaveCollectionDataAsFile();
                break;
            }
        }
    }
}
