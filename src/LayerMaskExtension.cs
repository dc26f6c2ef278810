/*
 * Tests the layer's bit in the mask; layer 3 checks bit value 8.
 */
using UnityEngine;

public static class LayerMaskExtension
{
    public static bool ContainsLayer(this LayerMask layerMask, int layer)
    {
        return (layerMask.value & (1 << layer)) > 0;
    }
}
