using UnityEngine;

/// <summary>
/// A trigger volume in a chunk: when the rider's collider enters, its message (DoJump1, DoJump2,
/// DoHurt, DoSpawnPickups, SlowDownOthers, LevelDone, LevelEnd) goes up the rider's hierarchy.
/// </summary>
public class ChunkTrigger : MonoBehaviour
{
	public string message;

	private void OnTriggerEnter(Collider pOther)
	{
		for (Transform t = pOther.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<PlayerMovement>() != null)
			{
				pOther.SendMessageUpwards(message, SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
	}
}
