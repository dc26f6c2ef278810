/*
 * Writes one float to the _DitherDistance property of the material at index on the given renderer;
 * the index must lie inside its materials array.
 */
using UnityEngine;

public class SetGameObjectDitherDistance : MonoBehaviour
{
    readonly string NAME_DITHERDISTANCE = "_DitherDistance";

    public SetGameObjectDitherDistance()
    {
    }

    /// <summary>
    /// 修改色块_Dither属性效果
    /// </summary>
    /// <param name="material">渲染对象</param>
    /// <param name="index">序号</param>
    /// <param name="hdr">设定值</param>
    public void RefreshDitherDistance(Renderer material, int index, float hdr)
    {
        material.materials[index].SetFloat(NAME_DITHERDISTANCE, hdr);
    }

}
