/*
 * Contract for a pool that creates and destroys objects by prefab id.
 */
using UnityEngine;

public interface IPunPrefabPool
{
	GameObject Instantiate (string prefabId, Vector3 position, Quaternion rotation);

	void Destroy (GameObject gameObject);
}
