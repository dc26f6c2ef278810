using UnityEngine;

/// <summary>
/// A world mechanism the player can use, and where the player stands to use it.
/// </summary>
public interface IInteractiveObject
{
    // Behaviour.enabled implements it.
    bool enabled { get; }

    InteractiveType getInteractiveType();

    bool isReceivingInput();

    void act(UnityEngine.Object sender);

    Transform getPlayerPos();
}
