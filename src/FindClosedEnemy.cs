/*
 * Each frame prunes the shared EnemyGroup filled by the enter and exit detectors and picks two
 * targets from it. ClosedEnemy is the Enemy-layer entry most nearly in front of the player by
 * horizontal bearing. ClosedAdsorbObject is the entry of any layer that is within attack reach and
 * most nearly in front. Both are null when the group is empty. mClosedEnemy is scratch space
 * shared by the two searches and is reset at the start of each.
 */
using System.Collections.Generic;
using UnityEngine;

public class FindClosedEnemy : MonoBehaviour
{
    private SphereCollider mClosedEnemy;
    private List<SphereCollider> insideEnemy = new List<SphereCollider>();   //敌人范围内的敌人群组
    private List<SphereCollider> insideAdsorbObject = new List<SphereCollider>();   //吸附剑范围内的敌人群组
    private readonly float DISTANCE_ATTACK = 1.5f;       //玩家攻击距离
    private readonly string LAYER_ENEMY = "Enemy";

    void Update()
    {
        // Iterating backward keeps removals from shifting entries not yet visited; == null also
        // catches colliders whose object was destroyed.
        for (int i = Const.playerGlobalVariableAgent.EnemyGroup.Count - 1; i >= 0; --i)
        {
            if (Const.playerGlobalVariableAgent.EnemyGroup[i] == null || !Const.playerGlobalVariableAgent.EnemyGroup[i].gameObject.activeInHierarchy)
            {
                Const.playerGlobalVariableAgent.EnemyGroup.Remove(Const.playerGlobalVariableAgent.EnemyGroup[i]);
            }
        }
        if (Const.playerGlobalVariableAgent.EnemyGroup.Count == 0)
        {
            Const.playerGlobalVariableAgent.ClosedEnemy = null;
            Const.playerGlobalVariableAgent.ClosedAdsorbObject = null;
        }
        else
        {
            FindOutClosedEnemy();
            FindOutClosedAdsorbObject();
        }
    }

    private void FindOutClosedAdsorbObject()
    {
        // 1000 exceeds the largest possible angle of 180°, so the first candidate is always taken.
        float minAngle = 1000f;
        mClosedEnemy = null;
        insideAdsorbObject.Clear();
        for (int i = 0; i < Const.playerGlobalVariableAgent.EnemyGroup.Count; i++)
        {
            Vector3 enemy = Const.playerGlobalVariableAgent.EnemyGroup[i].transform.TransformPoint(Const.playerGlobalVariableAgent.EnemyGroup[i].center);
            // This measures the gap to the collider's edge: a centre 2.5 away horizontally with
            // radius 1.2 leaves 1.3, under 1.5, so it counts. radius is the collider's unscaled
            // value.
            if (Vector3.Distance(Vector3.Scale(Const.player.transform.position, new Vector3(1f, 0f, 1f)), Vector3.Scale(enemy, new Vector3(1f, 0f, 1f))) - Const.playerGlobalVariableAgent.EnemyGroup[i].radius < DISTANCE_ATTACK)
            {
                insideAdsorbObject.Add(Const.playerGlobalVariableAgent.EnemyGroup[i]);
            }
        }

        if (insideAdsorbObject.Count > 0)
        {
            for (int i = 0; i < insideAdsorbObject.Count; i++)
            {
                Vector3 enemy = insideAdsorbObject[i].transform.TransformPoint(insideAdsorbObject[i].center);
                Vector3 enemyDirection = enemy - Const.player.transform.position;
                // Flattening the direction ignores height, so targets are judged by bearing only;
                // <= means a tie goes to the later entry.
                float angle = Vector3.Angle(Vector3.Scale(enemyDirection, new Vector3(1f, 0f, 1f)).normalized, Const.player.transform.forward);

                if (angle <= minAngle)
                {
                    mClosedEnemy = insideAdsorbObject[i];
                    minAngle = angle;
                }
            }
        }
        Const.playerGlobalVariableAgent.ClosedAdsorbObject = mClosedEnemy;
    }

    private void FindOutClosedEnemy()
    {
        float minAngle = 1000f;
        mClosedEnemy = null;
        for (int i = 0; i < Const.playerGlobalVariableAgent.EnemyGroup.Count; i++)
        {
            // Only Enemy-layer entries qualify here; Sword-layer entries and items are considered
            // only for the adsorb target.
            if (Const.playerGlobalVariableAgent.EnemyGroup[i].gameObject.layer == LayerMask.NameToLayer(LAYER_ENEMY))
            {
                Vector3 enemy = Const.playerGlobalVariableAgent.EnemyGroup[i].transform.TransformPoint(Const.playerGlobalVariableAgent.EnemyGroup[i].center);
                Vector3 enemyDirection = enemy - Const.player.transform.position;
                float angle = Vector3.Angle(Vector3.Scale(enemyDirection, new Vector3(1f, 0f, 1f)).normalized, Const.player.transform.forward);

                if (angle <= minAngle)
                {
                    mClosedEnemy = Const.playerGlobalVariableAgent.EnemyGroup[i];
                    minAngle = angle;
                }
            }
        }
        Const.playerGlobalVariableAgent.ClosedEnemy = mClosedEnemy;
    }
}
