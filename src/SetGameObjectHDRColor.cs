/*
 * Sets _EmissionColor of the material at index on the given transform's Renderer to a grey of
 * value hdr, so 2 gives (2, 2, 2) HDR brightness.
 */
using UnityEngine;

public class SetGameObjectHDRColor : MonoBehaviour
{


    public SetGameObjectHDRColor()
    {
    }

    /// <summary>
    /// 修改色块颜色效果
    /// </summary>
    ///<param name="material">渲染对象</param>
    ///<param name="index">序号</param>
    ///<param name="hdr">HDR</param>
    public void RefreshColor(Transform material, int index, float hdr)
    {
        Renderer _Renderer = material.GetComponent<Renderer>();
        _Renderer.materials[index].SetColor("_EmissionColor", new Color(hdr, hdr, hdr));
    }

}
