/*
 * For each BoxLink entry, finds the parent object named in ParentName in the scene and removes
 * that parent's child left by an earlier run. It then attaches a fresh copy of the entry's
 * collider object at the parent's local origin. The component runs in edit mode, so it removes
 * objects with DestroyImmediate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//  给Player添加上需要的碰撞盒并且链接
[Serializable]
[ExecuteInEditMode]
    public class PlayerAddBox : MonoBehaviour
    {
        /// <summary>
        /// 19 is only the starting capacity; the list can grow beyond it.
        /// </summary>
        public List<BoxLink> groups = new List<BoxLink>(19);

        PlayerAddBox()
        {
            // 初始化后的List编辑器显示格
            BoxLink boxGroupNumber = new BoxLink();
            groups.Add(boxGroupNumber);
        }

        // 删除 重置 对应的组链接
        public void CutBoxParent()
        {
            foreach (var value in groups)
            {
                // Entries without a collider object are skipped.
                if (value.BoxCollider != null)
                {
                    // GameObject.Find returns null when ParentName matches no active object, and
                    // then the entry is skipped.
                    var parentObject = GameObject.Find(value.ParentName);
                    if (parentObject == null)
                    {
                        continue;
                    }
                    // Transform.Find searches only direct children by name; the rename below is
                    // what lets it find an earlier copy.
                    var restParent=parentObject.transform.Find(value.BoxCollider.name);
                    if (restParent != null)
                    {
                        DestroyImmediate(restParent.gameObject);
                        restParent = null;
                    }
                    var cutBoxGameObject = Instantiate(value.BoxCollider);
                    // Removes the "(Clone)" suffix that Instantiate adds, so the next run can find
                    // and replace this copy.
                    cutBoxGameObject.name = value.BoxCollider.name;
                    cutBoxGameObject.transform.parent = GameObject.Find(value.ParentName).transform;
                    cutBoxGameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    // The local transform is set to identity so the copy sits exactly on its
                    // parent.
                    cutBoxGameObject.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
                    cutBoxGameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
        }
    }


    // 盒子链接信息
    [Serializable]
    public class BoxLink
    {
        public string PartName;
        public string ParentName;
        public GameObject BoxCollider;
    }
