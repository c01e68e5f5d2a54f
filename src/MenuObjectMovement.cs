/*
 * Moves a UI element from where it starts to endPos, then bobs it between two idle points. Start
 * waits delayTime and then sets canMove. Update eases the RectTransform toward endPos with
 * SmoothDamp, and once it is within 0.1 units it switches to idle. In idle the element steps
 * toward idlePos1 or idlePos2 in turn, swapping the target on each arrival. ResetPosition snaps
 * the element back to origPos and clears both flags, so it only moves again if canMove is set from
 * outside.
 */
using UnityEngine;

public class MenuObjectMovement : MonoBehaviour
{
    private RectTransform rectTransform;
    [SerializeField]
    private Vector2 endPos, origPos, idlePos1, idlePos2;
    public bool canMove, idle;
    private Vector3 buttonVelocity = Vector3.zero;
    [SerializeField]
    private float smoothTime = 0.5f;
    [SerializeField]
    private float delayTime = 0.5f;
    [SerializeField]
    private float idleTime = 0.5f;

    public bool p;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        Invoke("CanMoveInvoke", delayTime);
    }

    public void ResetPosition()
    {
        canMove = false;
        idle = false;
        rectTransform.localPosition = origPos;
    }

    private void CanMoveInvoke()
    {
        canMove = true;
    }

    private void Update()
    {
        if(idle && !canMove)
        {
            // p picks the idle target: false heads for idlePos1 and true heads for idlePos2. Each
            // flip also checks p's current value, so the flip happens once per arrival and not on
            // every frame spent near the point.
            if(Vector2.Distance(rectTransform.localPosition, new Vector3(idlePos1.x, idlePos1.y, 0)) < 0.1f && !p)
            {
                p = true;
            }
            if (Vector2.Distance(rectTransform.localPosition, new Vector3(idlePos2.x, idlePos2.y, 0)) < 0.1f && p)
            {
                p = false;
            }

            if (p)
            {
                // The MoveTowards step is idleTime per frame and is not scaled by frame time, so
                // 0.5 moves half a unit each frame.
                rectTransform.localPosition = Vector3.MoveTowards(rectTransform.localPosition, idlePos2, idleTime);
            }
            else
            {
                rectTransform.localPosition = Vector3.MoveTowards(rectTransform.localPosition, idlePos1, idleTime);
            }
        }
        else if (canMove)
        {
            if (Vector2.Distance(rectTransform.localPosition, new Vector3(endPos.x, endPos.y, 0)) > 0.1f)
            {
                rectTransform.localPosition = Vector3.SmoothDamp(rectTransform.localPosition, endPos, ref buttonVelocity, smoothTime);
            }
            else
            {
                canMove = false;
                idle = true;
            }
        }
    }
}
