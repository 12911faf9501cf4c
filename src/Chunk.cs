using UnityEngine;

/// <summary>
/// A piece of track. Its path starts at the chunk's origin heading along its z axis; the last
/// spline node marks where the next chunk is attached and which way it faces.
/// </summary>
public class Chunk : MonoBehaviour
{
	public PathNode[] SplineNodes;

	public Transform End
	{
		get
		{
			// Read through Component, since PathNode hides transform with a field set in Awake.
			Component last = SplineNodes[SplineNodes.Length - 1];
			return last.transform;
		}
	}
}
