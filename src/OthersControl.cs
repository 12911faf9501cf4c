/*
 * Moves this object each frame toward a point behind the player along the player's facing. The
 * rate is scaled by the player's speed, and movement stops once the level is done. The trailing
 * distance shrinks when one life remains, and nonzero static overrides replace the distance and
 * the rate. StartGame returns the object to where it stood at Start and plays three animations
 * half a second apart.
 */
using System.Collections;
using UnityEngine;

public class OthersControl : MonoBehaviour
{
    [SerializeField] private Animation anim1;
    [SerializeField] private AnimationClip anim1Clip;
    [SerializeField] private Animation anim2;
    [SerializeField] private AnimationClip anim2Clip;
    [SerializeField] private Animation anim3;
    [SerializeField] private AnimationClip anim3Clip;

    [SerializeField] private float lives2Distance = 5f;
    [SerializeField] private float lives1Distance = 1f;
    [SerializeField] private float followPower = 0.3f;

    public static float OverrideFollowDistance = 0;
    public static float OverrideFollowPower;

    private Vector3 startPos;

    private Transform playerTransform;

    private PlayerMovement playerMovement;

    // Start is called before the first frame update
    private void Start()
    {
        // Recorded so StartGame can put the object back where it was placed.
        startPos = transform.position;
        playerMovement = FindObjectOfType(typeof(PlayerMovement)) as PlayerMovement;
        playerTransform = playerMovement.transform;
    }

    // Update is called once per frame
    private void Update()
    {
        if (GameInterface.Instance.LevelDone)
        {
            return;
        }

        float dist = lives2Distance;
        // A zero override counts as unset, so the serialized followPower applies.
        float pow = OverrideFollowPower == 0 ? followPower : OverrideFollowPower;

        if (GameInterface.Instance.Lives == 1)
        {
            dist = lives1Distance;
        }

        // The static override wins over both life-based distances whenever it is nonzero.
        if (OverrideFollowDistance != 0)
        {
            dist = OverrideFollowDistance;
        }

        if (GameInterface.Instance.LevelDone)
        {
            pow = 0;
        }

        Vector3 target = playerTransform.position;

        Vector3 targetPos = target + -playerTransform.forward * dist;
        // Scaling the gap by deltaTime, speed and pow closes a fixed fraction of it per frame. For
        // example, speed 10, pow 0.3 at 60 fps gives 1/60 × 10 × 0.3 = 0.05, so 5% of the gap is
        // closed each frame.
        Vector3 delta = (targetPos - transform.position) * Time.deltaTime * (playerMovement.getSpeed() * pow);

        transform.position += delta;
        // target minus targetPos is the player's forward direction scaled by dist, so the object
        // faces the player's heading rather than the player.
        transform.rotation = Quaternion.LookRotation((target - targetPos).normalized, Vector3.up);
    }

    internal void StartGame()
    {
        transform.position = startPos;
        StartCoroutine(AnimRotation());
    }

    private IEnumerator AnimRotation()
    {
        // Stopping first restarts a clip that may still be playing from an earlier StartGame.
        anim1.Stop();
        anim1.Play(anim1Clip.name);
        yield return new WaitForSeconds(0.5f);

        anim2.Stop();
        anim2.Play(anim2Clip.name);
        yield return new WaitForSeconds(0.5f);

        anim3.Stop();
        anim3.Play(anim3Clip.name);
        yield break;
    }
}
