/*
 * Runs from a root scene and loads chapter scenes additively behind a progress bar and a white
 * fade mask. Start finds the UI objects and the first scene, and when only the root is open it
 * plays the splash logos before loading that scene. loadScene pauses time. A coroutine then
 * unloads the previous chapter, loads the next with activation held back, and makes it active.
 * Each loaded scene's SceneOrganizer registers through addOrganizer. Update maps unload, load and
 * organizer progress onto the bar, fades the mask in, starts play and fades it out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;


public class SceneDirector : MonoBehaviour
{

    public string firstSceneName = string.Empty;

    public ChapterGroupDefinition groupDef;

    AsyncOperation operationLoad;
    AsyncOperation operationUnload;
    float loadingProgress;

    Slider progressBar;

    bool isAllLoaded;
    bool isTansitioning;
    bool isGameRunning;

    List<SceneOrganizer> arrOrganizers = new List<SceneOrganizer>();

    private float fadingFactor;

    private Camera camDirector;
    private Image mask;
    private Canvas canvas;

    private string rootSceneName;

    void Awake()
    {
        // Publishing the instance through Const.director is how SceneOrganizer.Start reaches this
        // object to register.
        Const.director = this;
        // The director's own scene becomes the root, which the loader never unloads and makes
        // active during transitions.
        rootSceneName = gameObject.scene.name;
        gameObject.AddComponent<PlatformSettings>();
    }



    // Use this for initialization
    void Start()
    {
        camDirector = GameObject.Find("DirectorCamera").GetComponent<Camera>();
        progressBar = GameObject.Find("ProgressBar").GetComponent<Slider>();
        mask = GameObject.Find("Mask").GetComponent<Image>();
        canvas = mask.GetComponentInParent<Canvas>();

        var cs = canvas.GetComponent<CanvasScaler>();
        // Matching height against a 1920 by 1080 reference sizes the bar and mask by screen
        // height.
        cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        cs.matchWidthOrHeight = 1;
        cs.referenceResolution = new Vector2(1920, 1080);

        // The chapter definition from build settings replaces any inspector value; its first scene
        // only fills an empty firstSceneName.
        groupDef = BuildSettingsLoader.LoadedSettings.chapterDefinition;

        if (string.IsNullOrEmpty(firstSceneName))
        {
            if (groupDef != null) firstSceneName = groupDef.firstSceneName;
        }

        // A scene count of one means only the root is open; with a chapter already open alongside
        // it, nothing loads automatically.
        if (SceneManager.sceneCount == 1 && !string.IsNullOrEmpty(firstSceneName))
        {
            StartCoroutine(splashAndLoad());
        }
    }


    IEnumerator splashAndLoad()
    {
        SplashScreenDefinition splashDef = BuildSettingsLoader.LoadedSettings.splashScreenDefinition;
        if (splashDef != null)
        {
            var splashGO = Instantiate(Resources.Load("Splash", typeof(GameObject)), Vector3.zero, Quaternion.identity, canvas.transform ) as GameObject;
            splashGO.name = "Splash";
            splashGO.transform.localPosition = Vector3.zero;
            splashGO.transform.localRotation = Quaternion.identity;
            splashGO.transform.localScale = Vector3.one;

            Image img = splashGO.transform.GetChild(0).GetComponent<Image>();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            Color transparent = new Color(1, 1, 1, 0);
            // Logos without a sprite, or with a duration of zero or less, are skipped. Each shown
            // logo fades in over 1 s, holds for its duration, fades out over 0.5 s and is followed
            // by a 0.2 s gap. The alpha polling loops wait for the iTween fades to finish.
            foreach (SplashScreenSprite splash in splashDef.logos)
            {
                if (splash.logo != null && splash.duration > 0)
                {
                    img.sprite = splash.logo;
                    img.color = transparent;
                    iTween.FadeTo(img.gameObject, 1, 1f);
                    while (img.color.a < 1)
                    {
                        yield return null;
                    }
                    yield return new WaitForSeconds(splash.duration);
                    iTween.FadeTo(img.gameObject, 0f, 0.5f);
                    while (img.color.a > 0)
                    {
                        yield return null;
                    }
                    yield return new WaitForSeconds(0.2f);
                }
            }
            Destroy(splashGO);

        }
        loadScene(firstSceneName);
        yield break;
    }

    void OnApplicationQuit()
    {
        if (!Application.isEditor)System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    // Update is called once per frame
    void Update()
    {
        // Fading uses unscaled time because pause sets timeScale to 0; a factor of 2 takes the
        // mask from clear to opaque in 0.5 s.
        if (fadingFactor != 0)
        {
            float alpha = mask.color.a;
            alpha += fadingFactor * Time.unscaledDeltaTime;
            if (fadingFactor > 0)
            {
                if (alpha >= 1)
                {
                    alpha = 1;
                    fadingFactor = 0;
                    if (isAllLoaded)
                    {
                        // Once the mask is opaque with everything loaded, the game starts under it
                        // and the fade reverses: 1 s for hidden chapters (factor -1) and 2 s
                        // otherwise (factor -0.5).
                        fadingFactor = isChaperHidden(SceneManager.GetActiveScene().name) ? -1 : -0.5f;
                        play();
                    }
                }
            }
            else
            {
                if (alpha <= 0)
                {
                    alpha = 0;
                    fadingFactor = 0;
                    if (isAllLoaded)
                    {
                        // After the fade-out the director camera stops rendering and the bar
                        // resets for the next load.
                        camDirector.enabled = false;
                        isTansitioning = false;
                        progressBar.value = 0;
                    }
                }
            }
            mask.color = new Color(mask.color.r, mask.color.g, mask.color.b, alpha);
        }

        // The fade above keeps running while the game plays; the progress logic below runs only
        // during a load.
        if (isGameRunning) { return; }

        if (operationUnload != null)
        {
            // The bar moves through stages: unloading fills 0 to 0.1, loading 0.1 to 0.2,
            // organizer activation 0.2 to 0.5, and a final climb 0.5 to 1.
            progressBar.value = operationUnload.progress * 0.10f;
        }
        else if (operationLoad != null && operationLoad.progress < 0.9f)
        {
            // Load progress stops at 0.9 while activation is held back, so dividing by 0.9 spans
            // the whole stage; a progress of 0.45 shows 0.15.
            progressBar.value = 0.1f + operationLoad.progress / 0.9f * 0.1f;
        }
        else
        {
            if (operationLoad != null && arrOrganizers.Count == 0)
            {
                progressBar.value = 0.2f;
            }

            if (arrOrganizers.Count > 0)
            {
                float sum = 0;
                for (int i = 0; i < arrOrganizers.Count; i++)
                {
                    sum += arrOrganizers[i].activePercentage;
                }
                // The organizers' average completion fills 0.3 of the bar; two organizers at 0.5
                // and 1.0 give 0.2 + 0.75 × 0.3 = 0.425.
                progressBar.value = (sum / arrOrganizers.Count * 0.3f) + 0.2f;

                bool bAllComplete = true;
                for (int i = 0; i < arrOrganizers.Count; i++)
                {
                    if (!arrOrganizers[i].isAllActive)
                    {
                        bAllComplete = false;
                        break;
                    }
                }
                if (bAllComplete)
                {
                    arrOrganizers.Clear();
                    isAllLoaded = true;
                }
            }
            else if (isAllLoaded)
            {
                if (progressBar.value < 0.5f)
                {
                    progressBar.value = 0.5f;
                    return;
                }
                // At 2.5 per unscaled second the bar goes from 0.5 to full in about 0.2 s. The
                // Slider clamps its value at its maximum, so with a maximum of 1 the exact
                // comparison below succeeds.
                progressBar.value += 2.5f * Time.unscaledDeltaTime;
                GameUI.instance.enabled = true;
                if (camDirector.enabled && progressBar.value == 1 && !isTansitioning)
                {
                    isTansitioning = true;
                    // The transition flag keeps this branch from restarting the fade-in on later
                    // frames.
                    fadingFactor = 2;
                }
            }
        }
    }

    public void addOrganizer(SceneOrganizer org)
    {
        arrOrganizers.Add(org);
    }

    public string getNextSceneName(string currentSceneName)
    {
        string nextSceneName = null;
        // The loop stops one short of the end, so the last chapter, or an unknown name, finds no
        // successor. It then falls through to the credits scene, or back to the first scene when
        // none is set; for chapters A, B, C, B gives C and C gives the credits.
        for (int i = 0; i < groupDef.chapters.Length - 1; i++)
        {
            if (groupDef.chapters[i].sceneName.Equals(currentSceneName))
            {
                nextSceneName = groupDef.chapters[i + 1].sceneName;
                break;
            }
        }
        if (string.IsNullOrEmpty(nextSceneName))
        {
            if (string.IsNullOrEmpty(groupDef.creditSceneName))
            {
                nextSceneName = firstSceneName;
            }
            else
            {
                nextSceneName = groupDef.creditSceneName;
            }
        }
        return nextSceneName;
    }
    /// <summary>
    /// LoadNextScene
    /// </summary>
    public void loadNextScene(string currentSceneName)
    {
        CollectionData.instance.SaveTime(true);
        string nextSceneName = getNextSceneName(currentSceneName);
        loadScene(nextSceneName);
    }
    public void loadScene(string nextSceneName)
    {
        // pause comes first: it freezes time, shows the bar, clears the mask and stops any fade,
        // so Update starts this load from a clean state.
        pause();
        canvas.enabled = !isHideProgressBar(nextSceneName);
        Timer.playTime = 0;
        Timer.initLastTime = true;
        Timer.lastTimeScene = nextSceneName;

        Data.SetCurrentScene(nextSceneName);
        StartCoroutine(couroutineLoadScene(nextSceneName));
    }

    public void transitToScene(string nextSceneName)
    {
    }
    public bool isChaperHidden(string sceneName)
    {
        // True when any chapter entry with this scene name has its hidden flag set; this picks the
        // faster fade-out and is also what isHideFadeIn returns.
        foreach (ChapterDef def in groupDef.chapters)
        {
            if (def.hidden && def.sceneName.Equals(sceneName))
                return true;
        }
        return false;
    }
    public bool isHideProgressBar(string nextSceneName)
    {
        return false;
    }
    public bool isHideFadeIn(string sceneName)
    {
        return isChaperHidden(sceneName);
    }
    private void play()
    {
        Time.timeScale = 1;
        isGameRunning = true;
        progressBar.gameObject.SetActive(false);
        camDirector.clearFlags = CameraClearFlags.Depth;
        canvas.enabled = true;

    }
    private void pause()
    {
        Time.timeScale = 0;
        isGameRunning = false;
        progressBar.gameObject.SetActive(true);
        camDirector.clearFlags = CameraClearFlags.SolidColor;
        camDirector.backgroundColor = Color.white;
        mask.color = maskColor;
        fadingFactor = 0;
        isTansitioning = false;
        GameUI.instance.enabled = false;
    }


    /// <summary>
    /// Transparent white; pause resets the mask to it, so every load starts with the mask clear.
    /// </summary>
    static Color maskColor = new Color(1f, 1f, 1f, 0);
    IEnumerator couroutineLoadScene(string nextSceneName)
    {
        isAllLoaded = false;
        Scene currentScene = SceneManager.GetActiveScene();

        if (currentScene.name != rootSceneName)
        {
            Color bgColor = Color.white;
            // The root becomes the active scene and its camera renders white before the old
            // chapter unloads; on the first load the active scene is already the root and this
            // block is skipped.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(rootSceneName));
            camDirector.enabled = true;
            camDirector.backgroundColor = bgColor;

            if (currentScene.name == "Logo0")
            {
                //delete splash screen
                Destroy(GameObject.Find("splash"));
            }

            var op = SceneManager.UnloadSceneAsync(currentScene.name);
            // Exposing the operation lets Update draw the unload stage; resetting it to null moves
            // the bar on to the load stage.
            operationUnload = op;
            yield return new WaitForEndOfFrame();

            while (!op.isDone && op.progress < 0.99999f)
            {
                yield return null;
            }
            yield return new WaitForEndOfFrame();
            operationUnload = null;
            yield return new WaitForEndOfFrame();
        }
        System.GC.Collect();
        yield return new WaitForEndOfFrame();

        PlayerConst.rDisableInput = false;

        UnityEngine.Debug.Log("Load start" + System.DateTime.Now.ToString("mm:ss ffffff"));

        {
            var op = SceneManager.LoadSceneAsync(nextSceneName, LoadSceneMode.Additive);
            operationLoad = op;
            // With activation held back, Unity stops load progress at 0.9, so the first wait ends
            // there and unused assets are released before the scene may activate.
            op.allowSceneActivation = false;
            yield return new WaitForEndOfFrame();
            while (!op.isDone && op.progress < 0.9f)
            {
                yield return null;
            }
            yield return new WaitForEndOfFrame();

            Resources.UnloadUnusedAssets();
            yield return new WaitForEndOfFrame();

            op.allowSceneActivation = true;

            while (!op.isDone && op.progress < 0.99999f)
            {
                yield return null;
            }
        }
        operationLoad = null;
        Scene next = SceneManager.GetSceneByName(nextSceneName);
        // Making the new scene active means objects created afterwards go into it; the input
        // manager then re-registers raycasters for the new content.
        SceneManager.SetActiveScene(next);
        Debug.Log("Scene active " + nextSceneName);
        HardInputManager.instance.registerRaycasters();
        yield break;

    }
}
