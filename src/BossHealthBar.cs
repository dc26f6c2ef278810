/*
 * Drives a three-phase boss health bar in which the whole fight fills from 1 down to 0, one third
 * per phase. Callers set each phase's hitpoints and report damage through static wrappers, which
 * forward to the instance registered in Awake. HP jumps to its new value at once, HPTransition
 * trails behind it in Update, and HPTransitionMask fills whatever HP leaves empty. The bar resets
 * to phase 1 and hides on start and on every scene load, and it reappears only when setPhaseHealth
 * is called. Chapter title text is wrapped in decoration sprites whenever its localized text
 * changes, which also queues a layout pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class BossHealthBar : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static wrappers below dereference it, so they throw if called before this
    /// component has woken.
    /// </summary>
    public static BossHealthBar instance;

    public Image HP;
    public Image HPTransition;
    public Image HPTransitionMask;

    public TextMeshProUGUI TMPBossName;
    public TextMeshProUGUI TMPChapterName;
    public TextMeshProUGUI TMPBossNameShadow;
    public TextMeshProUGUI TMPChapterNameShadow;

    CanvasGroup canvasGroup;

    int health;
    int currentPhaseHealth;
    float hitpointUnit;
    float animatedHealth;
    float fltHealth;
    float fltLastHealth;
    float maxDeltaHealth;

    const int totalPhase = 3;
    int phase = 1;

    bool visible;
    bool needRefreshLayout;
    static string strDecoration = "<sprite name=\"point\" tint=1>";
    
    public static void SetPhaseHealth(int phaseHealth)
    {
        instance.setPhaseHealth(phaseHealth);
    }

    public static void Damage(int hitpoints)
    {
        instance.damage(hitpoints);
    }

    public static void SetBossName(string strBossName)
    {
        instance.setBossName(strBossName);
    }

    public static void SetChapterName(string strChapterName)
    {
        instance.setChapterName(strChapterName);
    }

    public void setPhaseHealth(int phaseHealth)
    {
        // A phase needs at least one hitpoint, which also keeps the division below from being by
        // zero.
        if (phaseHealth < 1)
        {
            phaseHealth = 1;
        }

        currentPhaseHealth = phaseHealth;

        // This is the share of the whole bar that one hitpoint is worth: with phaseHealth 10 it is
        // 1/3/10 = 1/30.
        hitpointUnit = 1f / totalPhase / phaseHealth;

        // This is the top of the current phase: phase 1 gives 3/3 = 1 and phase 2 gives 2/3. HP
        // itself is not redrawn until the next damage call.
        fltHealth = (totalPhase - phase + 1) / (float)totalPhase;


        if (!visible)
        {
            visible = true;
            gameObject.SetActive(true);
        }
    }

    public void damage(int hitpoints)
    {
        //calculate the healthbar value
        fltHealth = (totalPhase - phase) / (float)totalPhase;

        currentPhaseHealth -= hitpoints;

        if (currentPhaseHealth > 0)
        {
            fltHealth += hitpointUnit * currentPhaseHealth;
        }
        else
        {
            // Once a phase is emptied, the bar rests at the phase boundary (phase 1 ends at 2/3).
            // currentPhaseHealth stays at or below zero until setPhaseHealth is called again.
            phase++;

            switch (phase)
            {
                case 1:
                    break;
                case 2:
                    InteractiveMusic.setBossFightState(InteractiveMusic.BossFightState.BossFight2);
                    break;
                case 3:
                    InteractiveMusic.setBossFightState(InteractiveMusic.BossFightState.BossFight3);
                    break;
            }
        }

        //set value
        HP.fillAmount = fltHealth;
        HPTransitionMask.fillAmount = 1f - HP.fillAmount;
    }

    public void setBossName(string strBossName)
    {
        TMPBossName.GetComponent<I18NUI>().setText(strBossName);
        TMPBossNameShadow.GetComponent<I18NUI>().setText(strBossName);
    }
    public void setChapterName(string strChapterName)
    {
        TMPChapterName.GetComponent<I18NUI>().setText(strChapterName);
        TMPChapterNameShadow.GetComponent<I18NUI>().setText(strChapterName);
    }

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        calculateLayout();
        init();
    }

    void calculateLayout()
    {
        StartCoroutine(coroutineCalculateLayout());
    }

    /// <summary>
    /// Every child VerticalLayoutGroup is disabled for one frame and re-enabled at end of frame, so
    /// the groups lay out again after their text changes.
    /// </summary>
    IEnumerator coroutineCalculateLayout()
    {
        var groups = GetComponentsInChildren<VerticalLayoutGroup>();

        foreach (var i in groups)
        {
            i.enabled = false;
        }

        yield return new WaitForEndOfFrame();

        foreach (var i in groups)
        {
            i.enabled = true;
        }
    }

    private void init()
    {
        SceneManager.sceneLoaded += onSceneLoaded;

        canvasGroup = GetComponent<CanvasGroup>();

        TMPChapterName.GetComponent<I18NUI>().OnRealTextChange += onRealTextChange;
        TMPChapterNameShadow.GetComponent<I18NUI>().OnRealTextChange += onRealTextChange;

        reset();
    }

    void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        reset();
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= onSceneLoaded;
    }

    void onRealTextChange(I18NUI comp, string realText)
    {

        // Text that already carries the decoration is left alone, so repeated changes do not stack
        // sprites.
        if (!realText.Contains(strDecoration))
        {
            comp.GetComponent<TextMeshProUGUI>().text = strDecoration + I18NUI.Get(realText) + strDecoration;
        }

        // The flag is consumed by the next Update, which reruns the layout coroutine.
        needRefreshLayout = true;
    }

    private void reset()
    {
        phase = 1;
        HP.fillAmount = 1;
        HPTransition.fillAmount = 1;
        HPTransitionMask.fillAmount = 0;
        visible = false;
        if(gameObject.activeSelf)
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (needRefreshLayout)
        {
            calculateLayout();
            needRefreshLayout = false;
        }

        // The bar is transparent while hidden or while player input is disabled.
        if (visible && !Const.GetPlayerDisableInput())
        {
            canvasGroup.alpha = 1;
        }
        else if (!visible || Const.GetPlayerDisableInput())
        {
            canvasGroup.alpha = 0;
        }

        // HPTransition only trails when it sits above HP. If HP rises above it, the trail snaps to
        // HP at once.
        if (animatedHealth - HP.fillAmount > Const.Epsilon)
        {
            if (fltLastHealth > fltHealth)
            {
                // Each new drop resets the speed to the current gap. Moving at half that gap per
                // second, the trail closes it in about two seconds; for example, a 0.1 gap moves
                // at 0.05 per second.
                maxDeltaHealth = animatedHealth - HP.fillAmount;
            }

            animatedHealth = Mathf.MoveTowards(animatedHealth, HP.fillAmount, maxDeltaHealth * 0.5f * Time.deltaTime);

            HPTransition.fillAmount = animatedHealth;
        }
        else
        {
            animatedHealth = HP.fillAmount;
            HPTransition.fillAmount = HP.fillAmount;
        }

        fltLastHealth = fltHealth;
    }
}
