/*
 * A difficulty button that starts a new game, either by queuing the steps for a hint window or by
 * running them at once. When JudgeInterface sees the hint interface clone, it queues the matching
 * MenuManager difficulty setter on mClickActions, and adds newGame plus the hint's
 * CreateButtons.TempAction to MenuManager.action. DirectFunction instead plays the click effect,
 * applies the setter and calls newGame immediately.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ChangeDifficulty : OpenInterface
{
    [Header("简单(故事模式)-0,一般(挑战模式)-1")]
    public int difficultySequenceNumber; // 难度选择的序号,简单(故事模式)-0,一般(挑战模式)-1

    // 按钮变化是接下来发生的事件
    public override void JudgeInterface(GameObject mInterfaceName)
    {
        base.JudgeInterface(mInterfaceName);
        if (mInterfaceName.name == "HintInterface(Clone)")
        {
            // A value other than 0 or 1 queues no difficulty change but still queues newGame.
            if (difficultySequenceNumber == 0)
            {
                MenuManager.instance.mClickActions += MenuManager.instance.ChangeDifficultyEasy;
            }
            else if (difficultySequenceNumber == 1)
            {
                MenuManager.instance.mClickActions += MenuManager.instance.ChangeDifficultyHard;
            }
            MenuManager.instance.action += MenuManager.instance.newGame;
            MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;
        }
    }

    public override void DirectFunction(BaseEventData arg0)
    {
        ButtonsParentClass.EffectiveClickEffect();
        if (difficultySequenceNumber == 0)
        {
            MenuManager.instance.ChangeDifficultyEasy(arg0);
        }
        else if (difficultySequenceNumber == 1)
        {
            MenuManager.instance.ChangeDifficultyHard(arg0);
        }
        MenuManager.instance.newGame();
    }
}
