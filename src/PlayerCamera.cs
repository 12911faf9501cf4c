/*
 * Moves the camera toward a point above and beside the player, with sinusoidal sway and a
 * lane-based sideways shift. It closes the gap at a rate scaled by the player's speed and keeps
 * aiming at the player. Nonzero static overrides replace the follow power, height and vertical
 * offset. Once the level is done, a slow fixed rate and the serialized values take over. A child
 * transform carries the vertical offset and the damage shake, so shaking does not disturb the
 * follow motion. StartGame places the camera at a fixed spot and runs an intro, during which
 * following pauses and the camera only turns toward the player.
 */
using System.Collections;
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    [SerializeField] private Transform shakeTarget;
    private float introLength = 2;
    [SerializeField] private float followPower = 0.1f;
    [SerializeField] private float followHeight = 3;

    [SerializeField] private float damageShakeTime = 0.3f;
    [SerializeField] private float damageShakeOutroTime = 0.2f;
    [SerializeField] private float damageShakeForce = 50;
    [SerializeField] private float damageShakeAmp = 0.25f;

    [SerializeField] private float swayFreq = 1;
    [SerializeField] private float swayAmp = 0.1f;

    [SerializeField] private float laneAdjust = 0.5f;
    [SerializeField] private bool laneAdjustInvert = true;

    [SerializeField] private float yOffset = 1;

    public static float FollowHeightOverride;
    public static float FollowYOffsetOverride;
    public static float FollowXOffsetOverride;
    public static float FollowPowerOverride = 0;
    public static float SideOffset;

    private Transform playerTransform;

    private PlayerMovement playerMovement;

    private float introStart;

    private bool introRunning = false;

    // Start is called before the first frame update
    private void Start()
    {
        playerMovement = FindObjectOfType(typeof(PlayerMovement)) as PlayerMovement;
        playerTransform = playerMovement.transform;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        if (introRunning)
        {
            return;
        }

        float pow = FollowPowerOverride == 0 ? followPower : FollowPowerOverride;
        float height = FollowHeightOverride == 0 ? followHeight : FollowHeightOverride;
        float yOff = FollowYOffsetOverride == 0 ? yOffset : FollowYOffsetOverride;

        // After the level ends, overrides are ignored and the tiny power leaves the camera
        // drifting slowly toward its target.
        if (GameInterface.Instance.LevelDone)
        {
            pow = 0.005f;
            height = followHeight;
            yOff = yOffset;
        }

        Vector3 sway = Mathf.Sin(Time.time * swayFreq) * 0.5f * swayAmp * Vector3.up;
        Vector3 sway2 = Mathf.Cos((Time.time + 0.1f) * swayFreq) * 0.5f * swayAmp * playerTransform.right;

        // SideOffset is negated when laneAdjustInvert is set, then scaled. With SideOffset 1,
        // laneAdjust 0.5 and the default invert, the camera shifts 0.5 units to the player's left.
        Vector3 side = playerTransform.right * (laneAdjustInvert ? -SideOffset : SideOffset) * laneAdjust;
        Vector3 target = playerTransform.position + Vector3.up * height + playerTransform.right * FollowXOffsetOverride + sway + sway2 + side;

        // The backward offset reuses pow, so with the default 0.1 the target sits only 0.1 units
        // behind the raised point.
        Vector3 targetPos = target + -playerTransform.forward * pow;
        Vector3 delta = (targetPos - transform.position) * Time.deltaTime * (playerMovement.getSpeed() * pow);

        // Eases the child's height toward yOff by deltaTime each frame while keeping its x and z,
        // so changed offsets settle gradually.
        shakeTarget.localPosition = Vector3.Lerp(shakeTarget.localPosition, new Vector3(shakeTarget.localPosition.x, yOff, shakeTarget.localPosition.z), Time.deltaTime);
        transform.position += delta;
        transform.LookAt(playerTransform);
    }

    public void DisplayIntro()
    {
        StartCoroutine(DisplayIntroRoutine());
    }

    /// <summary>
    /// Each call starts its own coroutine, so hits that overlap run shakes side by side, and each
    /// one writes the child position.
    /// </summary>
    public void DamageShake()
    {
        StartCoroutine(ShakeRoutine(damageShakeTime, damageShakeOutroTime));
    }

    private IEnumerator ShakeRoutine(float time, float outro)
    {
        float start = Time.time;
        Vector3 offset = Vector3.zero;

        // Samples once per physics step for time seconds; x and y oscillate at damageShakeForce
        // radians per second around the rest height yOffset.
        while (start + time >= Time.time)
        {
            offset.x = Mathf.Sin(Time.time * damageShakeForce) * damageShakeAmp;
            // The 0.3 time offset and cosine put the vertical shake out of phase with the
            // horizontal one.
            offset.y = yOffset + Mathf.Cos((Time.time + 0.3f) * damageShakeForce) * damageShakeAmp;
            shakeTarget.localPosition = offset;
            yield return new WaitForFixedUpdate();
        }

        start = Time.time;

        while (start + outro >= Time.time)
        {
            // Blends from the last shake offset back to rest; for example, 0.1 s into a 0.2 s
            // outro places the child halfway.
            shakeTarget.localPosition = Vector3.Lerp(offset, new Vector3(0, yOffset, 0), Mathf.Clamp01(((Time.time - start) / outro)));
            yield return new WaitForFixedUpdate();
        }

        // Snaps exactly to rest in case the last outro sample fell short of a full blend.
        shakeTarget.localPosition = new Vector3(0, yOffset, 0);
        yield break;
    }

    private IEnumerator DisplayIntroRoutine()
    {
        introRunning = true;
        introStart = Time.time;

        // For introLength seconds LateUpdate returns early, so the camera only turns toward the
        // player without moving.
        while ((Time.time - introStart) < introLength)
        {
            transform.LookAt(playerTransform);
            yield return null;
        }

        introRunning = false;
        yield break;
    }

    internal void StartGame()
    {
        transform.position = new Vector3(-6, 0.5f, 25);
        transform.rotation = Quaternion.Euler(0, 90, 0);

        DisplayIntro();
    }
}
