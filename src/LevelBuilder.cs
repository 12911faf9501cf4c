using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the level out of chunk prefabs: a straight start, the level's chunks in an order fixed by
/// the level number, the finish. A few chunks lie ahead of the rider; each chunk entered places
/// one more at the end of the track and takes the oldest behind away.
/// </summary>
public class LevelBuilder : MonoBehaviour
{
	public Chunk straight;
	public Chunk turnLeft;
	public Chunk turnRight;
	public Chunk ramp;
	public Chunk obstacle;
	public Chunk bigJump;
	public Chunk phone;
	public Chunk pickup;
	public Chunk finish;

	/// <summary>
	/// The selected character's phone call, set by CharacterSelectionManager; it plays when the
	/// phone is picked up.
	/// </summary>
	public AudioSource ladyFromThreeSound;

	private const int CHUNKS_AHEAD = 3;
	private const int CHUNKS_BEHIND = 3;

	private List<Chunk> _plan = new List<Chunk>();
	private List<Chunk> _placed = new List<Chunk>();
	private int _next;
	private bool _pickupNext;
	private Vector3 _endPosition;
	private Quaternion _endRotation;
	private PlayerMovement _player;

	public void Build()
	{
		foreach (Chunk chunk in _placed)
		{
			// Out of the way at once: Destroy only happens at the end of the frame.
			chunk.gameObject.SetActiveRecursively(false);
			Destroy(chunk.gameObject);
		}
		_placed.Clear();
		_player = FindObjectOfType(typeof(PlayerMovement)) as PlayerMovement;
		_next = 0;
		_pickupNext = false;
		_endPosition = Vector3.zero;
		_endRotation = Quaternion.identity;
		LevelSession.Chunk = 0;
		Plan();
		for (int i = 0; i < CHUNKS_AHEAD; i++)
		{
			Place();
		}
	}

	/// <summary>
	/// 6 + 2 * level chunks: a straight, one of each kind in the middle (more drawn at random as
	/// the level rises), the finish. Turns alternate left and right so the track never loops.
	/// </summary>
	private void Plan()
	{
		System.Random random = new System.Random(LevelSession.Level);
		int count = 6 + 2 * Mathf.Max(1, LevelSession.Level);
		List<Chunk> middle = new List<Chunk>(new Chunk[] { turnLeft, turnRight, ramp, obstacle, bigJump, phone });
		Chunk[] extra = new Chunk[] { straight, obstacle, ramp, turnLeft, obstacle, straight };
		while (middle.Count < count - 2)
		{
			middle.Add(extra[random.Next(extra.Length)]);
		}
		_plan.Clear();
		_plan.Add(straight);
		while (middle.Count > 0)
		{
			int i = random.Next(middle.Count);
			_plan.Add(middle[i]);
			middle.RemoveAt(i);
		}
		_plan.Add(finish);
		bool left = random.Next(2) == 0;
		for (int i = 0; i < _plan.Count; i++)
		{
			if (_plan[i] == turnLeft || _plan[i] == turnRight)
			{
				_plan[i] = left ? turnLeft : turnRight;
				left = !left;
			}
		}
	}

	public void PlaceNewChunk()
	{
		LevelSession.Chunk++;
		Place();
		while (_placed.Count > CHUNKS_AHEAD + CHUNKS_BEHIND)
		{
			// Oldest first, as the rider's node list expects.
			Chunk old = _placed[0];
			_placed.RemoveAt(0);
			_player.Chunk_PopChunk(old);
			Destroy(old.gameObject);
		}
	}

	public void PlacePickupChunk()
	{
		_pickupNext = true;
		if (ladyFromThreeSound != null)
		{
			ladyFromThreeSound.Play();
		}
	}

	private void Place()
	{
		Chunk prefab = straight;
		if (_pickupNext)
		{
			prefab = pickup;
			_pickupNext = false;
		}
		else if (_next < _plan.Count)
		{
			prefab = _plan[_next++];
		}
		// Past the finish the track runs on straight, so the rider never runs out of nodes.
		GameObject clone = Instantiate(prefab.gameObject, _endPosition, _endRotation) as GameObject;
		clone.SetActiveRecursively(true);
		Chunk chunk = clone.GetComponent<Chunk>();
		_endPosition = chunk.End.position;
		_endRotation = chunk.End.rotation;
		_player.Chunk_PushChunk(chunk);
		_placed.Add(chunk);
	}
}
