/*
 * Adds the SphereCollider of each qualifying object entering this trigger to the shared
 * EnemyGroup, at most once per collider.
 */
using UnityEngine;

public class EnemyEnterDetect : MonoBehaviour
{
    private readonly string LAYER_ENEMY = "Enemy";
    private readonly string LAYER_SWORD = "Sword";
    private readonly string TAG_ITEM = "Item";
    private void OnTriggerEnter(Collider other)
    {
        // An object qualifies if it is on the Enemy layer with an Animator and its parent's
        // ObjectIdentity type is not Sleeper, or if it is on the Sword layer, or if it is tagged
        // Item. The parent lookup runs only for Enemy-layer objects that have an Animator.
        if (((other.gameObject.layer == LayerMask.NameToLayer(LAYER_ENEMY) && other.GetComponent<Animator>()!= null && other.gameObject.transform.parent.GetComponent<ObjectIdentity>().type != typeof(ObjectIdentity.Enemy.Sleeper)) 
            || (other.gameObject.layer == LayerMask.NameToLayer(LAYER_SWORD) || other.gameObject.tag == TAG_ITEM)))
        {
            if (other.gameObject.GetComponent<SphereCollider>() != null && !Const.playerGlobalVariableAgent.EnemyGroup.Contains(other.gameObject.GetComponent<SphereCollider>()))
            {
                Const.playerGlobalVariableAgent.EnemyGroup.Add(other.gameObject.GetComponent<SphereCollider>());
            }
        }
    }
}
