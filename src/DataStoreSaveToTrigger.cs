/*
 * Trigger object component pointing to the DataStore that an area collects.
 */
using UnityEngine;

public class DataStoreSaveToTrigger : MonoBehaviour {
	//数据仓库
	public DataStore dataStore;
}
