using UnityEngine;

public class PitchAnimator : MonoBehaviour
{
    [SerializeField] private AudioSource source;
    [SerializeField] private float amp = 1;
    [SerializeField] private float freq = 1;

    private float @base = 1;

    // Start is called before the first frame update
    private void Start()
    {
        // Captures the inspector pitch as the floor of the oscillation.
        @base = source.pitch;
    }

    // Update is called once per frame
    private void Update()
    {

        // Sine is remapped to the range 0 to 1, so pitch swings between base and base + amp, e.g.
        // base 1 and amp 0.5 gives 1 to 1.5.
        source.pitch = @base + (0.5f + Mathf.Sin(Time.time * freq) * 0.5f) * amp;

    }
}
