/*
 * Declares a component class with no fields or behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PlayMaker;

public class CartoonSerialNumber : MonoBehaviour
{
}
