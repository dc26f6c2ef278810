/*
 * Retargets the trigger to Restorable objects; the empty stay name disables stay events.
 */
using UnityEngine;

public class RestoreField : PowerField
{
    public RestoreField()
    {
        targetTag = "Restorable";
        targetFSMName = "Restorable";
        enterEventName = "enter";
        stayEventName = string.Empty;
        exitEventName = "exit";
    }
}
