using UnityEngine;

/// <summary>
/// Defines an interface for observed component to fit into ViewBase without beeing a MonoBehaviour.
/// </summary>
public interface IPunObservable
{
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info);
}
