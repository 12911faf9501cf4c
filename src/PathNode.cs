using UnityEngine;

public class PathNode : MonoBehaviour
{
    [SerializeField] internal float Pitch;

    [SerializeField] internal bool isTurn;
    [SerializeField] internal Transform turnControl;
    [SerializeField] internal Transform turnNext;
    [SerializeField] internal Transform turnFail;
    [SerializeField] internal float curveLength;

    [SerializeField] internal bool PlaceChunkNode = false;

    /// <summary>
    /// Hides Component.transform with a cached field, refreshed in Awake, OnEnable, Start and
    /// OnDrawGizmos so it is set before use.
    /// </summary>
    public Transform transform;

    private void Awake()
    {
        transform = base.transform;
    }
    private void OnEnable()
    {
        transform = base.transform;
    }

    // Start is called before the first frame update
    private void Start()
    {
        transform = base.transform;
        if (isTurn)
        {
            Vector3 point = transform.position;
            Vector3 last = point;

            //Calculate ultimate length of curve
            for (float t = 0; t <= 1; t += 0.01f)
            {
                Vector3 next = MathUtils.Bezier2(point, turnControl.position, turnNext.position, t);
                // Adds to the serialized value rather than resetting it, so any inspector value is
                // included in the total.
                curveLength += Vector3.Distance(last, next);
                last = next;
            }
        }
    }

    private void OnDrawGizmos()
    {
        // Gizmos are drawn in the editor before Awake has run.
        transform = base.transform;
        Gizmos.DrawIcon(transform.position, "spline.png");

        if (isTurn)
        {
            Vector3 point = transform.position;

            //Draw curve
            for (float t = 0; t <= 1; t += 0.01f)
            {
                Gizmos.DrawSphere(MathUtils.Bezier2(point, turnControl.position, turnNext.position, t), 0.1f);
            }
        }
    }
}
