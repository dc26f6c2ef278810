/*
 * An empty component marked to also run in edit mode; it holds nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ValdaDex : MonoBehaviour
{
    
}
