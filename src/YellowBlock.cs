/*
 * Runs a yellow block through a timed colour cycle that contact starts. The first BlockEnter sets
 * RedColor. FixedUpdate then lerps the first material's colour toward each state's target and
 * moves on once it gets there: RedColor to HideColor, which scales the texture to zero and turns
 * both colliders into triggers; then RedHideColor once CountNumber is zero; then ShowColor after
 * stayTime; and finally None, with the block solid again. BlockEnter, BlockExit and FixedUpdate
 * share CountNumber, State and mTime. OnDisable and StateReset restore the shown, idle state.
 */
using UnityEngine;
public class YellowBlock : FunctionBlock {
    [SerializeField] private Renderer BlockRenderer;
    [SerializeField] private AkEvent AkEvent;
    [SerializeField] private GameObject HidePartical;
    [SerializeField] private Transform TextureObject;
    [SerializeField] private Collider YellowCollider = null;
    [SerializeField] private Collider TextureCollider = null;
    [SerializeField] private GameObject SpicalGameObject;
    [SerializeField] private float transitionTime = 0.2f;//顏色變化所要花費的時間
    [SerializeField] private float goRedTime = 0.3f;//變為紅色所要花費的時間
    [SerializeField] private float stayTime = 2.5f;//留在紅色時間
    private float mTime;//時間變數
    private Color CurrentColor = new Color(1, 1, 1, 1);//方塊當前顏色
    //碰撞進入
    public override void BlockEnter() {
        // CountNumber tracks overlapping contacts and is kept between 0 and 50.
        CountNumber++;
        CountNumber = Mathf.Clamp(CountNumber, 0, 50);
        //碰撞計數由0到1
        if (CountNumber == 1) {
            // Only the first contact starts the cycle; later contacts just raise the count.
            State = ColorState.RedColor;
            Const.playerGlobalVariableAgent.RYL_HandleEvent(AkEvent);
            HidePartical.SetActive(true);
            // mTime stamps the start of each timed phase in unscaled real time, so Time.timeScale
            // does not change how long a fade takes.
            mTime = Time.realtimeSinceStartup;
            IsAffected = true;
        }
    }
    public override void BlockExit() {
        CountNumber--;
        CountNumber = Mathf.Clamp(CountNumber, 0, 50);
        if (CountNumber <= 0) {
            // If the hide fade finished while something was still on the block, the HideColor
            // branch went to None, so the last exit starts the red-hide wait here. Otherwise the
            // HideColor branch starts that wait itself.
            if (CurrentColor == RedHideColor) {
                mTime = Time.realtimeSinceStartup;
                State = ColorState.RedHideColor;
                IsAffected = false;
            }
        }
    }
    private void Start() {
        CountNumber = 0;
        HidePartical.SetActive(false);
    }
    //固定更新
    private void FixedUpdate() {
        if (State == ColorState.RedColor) {//如果狀態為紅色
            // Lerp clamps t at 1. With goRedTime at 0.3, the colour matches RedColor once 0.3 s
            // have passed since mTime, and the check below relies on that. Feeding CurrentColor
            // back in makes it arrive sooner.
            CurrentColor = Color.Lerp(CurrentColor, RedColor, (Time.realtimeSinceStartup - mTime) / goRedTime);
            BlockRenderer.materials[0].SetColor(NAME_COLOR, CurrentColor);
            if (CurrentColor == RedColor) {
                BlockRenderer.materials[0].SetColor(NAME_COLOR, RedColor);
                //改變為隱藏狀態
                State = ColorState.HideColor;
                mTime = Time.realtimeSinceStartup;
            }
        } else if (State == ColorState.ShowColor) {//如果狀態為顯示
            CurrentColor = Color.Lerp(CurrentColor, ShowColor, (Time.realtimeSinceStartup - mTime) / transitionTime);
            BlockRenderer.materials[0].SetColor(NAME_COLOR, CurrentColor);
            // The texture's scale tracks the colour's alpha during the fade.
            TextureObject.localScale = new Vector3(CurrentColor.a, CurrentColor.a, CurrentColor.a);
            if (CurrentColor == ShowColor) {
                if (SpicalGameObject != null) {
                    SpicalGameObject.SetActive(true);
                }
                //到達顯示顏色
                BlockRenderer.materials[0].SetColor(NAME_COLOR, ShowColor);
                YellowCollider.isTrigger = false;
                TextureObject.localScale = Vector3.one;
                //改變為無狀態
                State = ColorState.None;
                HidePartical.SetActive(false);
            }
        }
        else if (State == ColorState.HideColor) {//如果狀態為隱藏
            CurrentColor = Color.Lerp(CurrentColor, RedHideColor, (Time.realtimeSinceStartup - mTime) / transitionTime);
            BlockRenderer.materials[0].SetColor(NAME_COLOR, CurrentColor);
            if (CurrentColor == RedHideColor) {
                BlockRenderer.materials[0].SetColor(NAME_COLOR, RedHideColor);
                TextureObject.localScale = Vector3.zero;
                // Both colliders become triggers, so the hidden block no longer physically stops
                // anything.
                TextureCollider.isTrigger = true;
                YellowCollider.isTrigger = true;
                if (SpicalGameObject != null) {
                    SpicalGameObject.SetActive(false);
                }
                // The stayTime wait starts here only if nothing is touching the block; otherwise
                // BlockExit starts it later.
                if (CountNumber <= 0) {
                    mTime = Time.realtimeSinceStartup;
                    //改變為紅色隱藏狀態
                    State = ColorState.RedHideColor;
                }
                else {
                    //改變為無狀態
                    State = ColorState.None;
                }
            }
        }
        else if (State == ColorState.RedHideColor) {//如果方塊狀態為紅色隱藏
            //如果現在所花費的時間超過stayTime
            if (Time.realtimeSinceStartup - mTime >= stayTime) {
                // The texture collider turns solid again here; the yellow collider only does so
                // when the show fade completes.
                TextureCollider.isTrigger = false;
                //改變為顯示狀態
                State = ColorState.ShowColor;
                mTime = Time.realtimeSinceStartup;
            }
        }
    }
    private void OnDisable() {//當腳本不是啟動狀態
        TextureObject.gameObject.SetActive(true);
        CountNumber = 0;
        BlockRenderer.materials[0].SetColor(NAME_COLOR, ShowColor);
        CurrentColor = ShowColor;
        YellowCollider.isTrigger = false;
        TextureCollider.isTrigger = false;
        TextureObject.localScale = Vector3.one;
        State = ColorState.None;
        HidePartical.SetActive(false);
    }
    /// <summary>
    /// Does the same reset as OnDisable, except that the texture is left at zero scale.
    /// </summary>
    public void StateReset() {
        TextureObject.gameObject.SetActive(true);
        CountNumber = 0;
        BlockRenderer.materials[0].SetColor(NAME_COLOR, ShowColor);
        CurrentColor = ShowColor;
        YellowCollider.isTrigger = false;
        TextureCollider.isTrigger = false;
        TextureObject.localScale = Vector3.zero;
        State = ColorState.None;
        HidePartical.SetActive(false);
    }
}
