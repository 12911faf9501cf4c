/*
 * Plays a damage sound, or a crash sound when one life or fewer remains, then removes a life and
 * shakes the PlayerCamera.
 */
using UnityEngine;

public class HurtReceiver : MonoBehaviour
{
    private void DoHurt()
    {
        if (GameInterface.Instance.Lives > 1)
        {
            AudioControl.Instance.TakeDamage.Play();
        }
        else
        {
            AudioControl.Instance.Crash.Play();
        }

        GameInterface.Instance.ReduceLives();
        (FindObjectOfType(typeof(PlayerCamera)) as PlayerCamera).DamageShake();
    }
}
