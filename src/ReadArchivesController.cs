/*
 * Inspector flags about reading a save at start; ifCompletedReadArchivesFun returns
 * ifCompletedReadArchives unchanged, and Awake does nothing.
 */
using UnityEngine;

public class ReadArchivesController : MonoBehaviour
{
    [Header("游戏开始后是否读档")]
    public bool ifReadArchives;

    [Header("是否完成读档")]
    public bool ifCompletedReadArchives;
    /// <summary>
    /// 是否完成读档
    /// </summary>
    /// <returns></returns>
    public bool ifCompletedReadArchivesFun()
    {
        return ifCompletedReadArchives;
    }

    [Header("是否有存档文件")]
    public bool ifHaveFile;
    void Awake()
    {
        
    }
}
