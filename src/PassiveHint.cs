/*
 * Interactive object that does nothing when used and always accepts input; its only effect is
 * showing the hint stored under the serialized hintKey when the UI asks for it.
 */
using UnityEngine;
using System;

public class PassiveHint : MonoBehaviour, IInteractiveObject, IInteractiveHint
{
    // public properties
    [SerializeField]
    private string hintKey;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region IInteractiveObject Members
    public InteractiveType getInteractiveType()
    {
        return InteractiveType.PassiveHint;
    }

    public bool isReceivingInput()
    {
        return true;
    }

    public void act(UnityEngine.Object sender)
    {
    }

    public Transform getPlayerPos()
    {
        return transform;
    }

    public void showHint()
    {
        GameUI.instance.showHint(this, hintKey);
    }
    #endregion
}
