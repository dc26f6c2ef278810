using UnityEngine;

/// <summary>
/// 蜘蛛的判定脚本,将其挂载到 蜘蛛预制体 或 Player 上
/// </summary>
public class SpiderHitBoxChecker : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {

    }
}
