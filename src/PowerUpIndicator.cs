using UnityEngine;

/// <summary>
/// Shows the active power-up. Its child tweeners are named like the power-up textures (Magnet,
/// Multiplier); the one named after the texture plays in, the others play out.
/// </summary>
public class PowerUpIndicator : MonoBehaviour
{
	public static PowerUpIndicator Instance;

	private PlayingState.PowerupHandler _handler;

	private void Awake()
	{
		Instance = this;
		_handler = new PlayingState.PowerupHandler(GetComponentsInChildren<UITweener>(true));
	}

	private void Update()
	{
		// The double score hides itself when it runs out; the magnet goes when its timeout passes.
		if (_handler.active.EndsWith("Magnet") && Time.time > PlayerMovement.MagnetTimeout)
		{
			HidePowerup();
		}
	}

	public void Reset()
	{
		_handler.SetActive("");
	}

	public void SetPowerup(Texture2D pTexture)
	{
		_handler.SetActive(pTexture.name);
	}

	public void HidePowerup()
	{
		_handler.SetActive("");
	}
}
