/*
 * Removes the SphereCollider of an object leaving this trigger from the shared EnemyGroup, using
 * the same filter as the enter detector.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyExitDetect : MonoBehaviour
{
    private readonly string LAYER_ENEMY = "Enemy";
    private readonly string LAYER_SWORD = "Sword";
    private readonly string TAG_ITEM = "Item";

    private void OnTriggerExit(Collider other)
    {
        // The filter is checked again on exit, so an entry whose layer, tag or identity changed
        // meanwhile stays in the list; FindClosedEnemy prunes only destroyed or inactive entries.
        if (((other.gameObject.layer == LayerMask.NameToLayer(LAYER_ENEMY) && other.GetComponent<Animator>() != null && other.gameObject.transform.parent.GetComponent<ObjectIdentity>().type != typeof(ObjectIdentity.Enemy.Sleeper)) 
            || (other.gameObject.layer == LayerMask.NameToLayer(LAYER_SWORD) || other.gameObject.tag == TAG_ITEM)))
        {
            if (other.gameObject.GetComponent<SphereCollider>() != null && Const.playerGlobalVariableAgent.EnemyGroup.Contains(other.gameObject.GetComponent<SphereCollider>()))
            {
                Const.playerGlobalVariableAgent.EnemyGroup.Remove(other.gameObject.GetComponent<SphereCollider>());
            }
        }
    }
}
