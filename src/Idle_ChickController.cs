/*
 * Drives one chick in the idle scene. After a spawn animation it hops at random intervals and,
 * once it has touched the floor, paces left and right toward random points around its assigned
 * building. Idle_ChickGroundCheck sets touchGround and firstGroundTouch, which gate the hopping
 * impulse and the horizontal movement. The building assignment is saved per chick index through
 * the save event on SavingScript. Load restores it, and Idle_Controller calls Load after setting
 * idx.
 */
using UnityEngine;

public class Idle_ChickController : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private SpriteRenderer renderer;
    [HideInInspector] public Animator animator;
    private Animator anim_heart;

    [SerializeField] public GameObject actual_target;
    [SerializeField] private GameObject heart;
    [SerializeField] private bool faceRight = true;
    [SerializeField] private Vector2 temp_target;
    [SerializeField] private bool flyingActive;
    [SerializeField] private float move_speed;
    [SerializeField] private float fly_height;

    public bool targetSet;
    public bool touchGround = true;
    public bool firstGroundTouch;
    public bool assigned;
    public bool spawnedFromSky;

    /// <summary>
    /// -1 means no building; any other value is an index into Idle_Controller.Instance.buildings,
    /// and Save writes this value.
    /// </summary>
    public int buildingIdx = -1;
    public int idx;

    private float x_current;
    private float x_previous;

    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        rigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();

        anim_heart = heart.GetComponent<Animator>();
    }

    /// <summary>
    /// Rigidbody constraints are relaxed one second after spawn, giving the spawn animation time to
    /// play.
    /// </summary>
    private void Start()
    {
        SetNewTarget();

        animator.Play("ChickSpawn");
        Invoke("ActivateChick", 1f);

        if (!flyingActive) StartCoroutine(Fly());
    }

    private void ActivateChick()
    {
        // The final value is FreezeRotation alone, so any position freeze on the body is released
        // while rotation stays locked.
        rigidbody.constraints = RigidbodyConstraints2D.None;
        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    private void Update()
    {
        if (firstGroundTouch)
        {
            MoveToTarget();
            FlipSprite();
        }
    }

    /// <summary>
    /// Compares x with the previous frame's x: moving right clears flipX, and anything else,
    /// including standing still, sets it.
    /// </summary>
    private void FlipSprite()
    {
        //X FLIP IDLE
        x_current = transform.position.x;
        if (x_current > x_previous)
        {
            renderer.flipX = false;
            faceRight = false;
        }
        else
        {
            renderer.flipX = true;
            faceRight = true;
        }
        x_previous = transform.position.x;
    }

    /// <summary>
    /// Moves only along x at move_speed units per second and keeps the current y, so gravity and
    /// hops are untouched. Within 0.2 units horizontally, a new target is picked.
    /// </summary>
    private void MoveToTarget()
    {
        if (targetSet)
        {
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(temp_target.x, transform.position.y), move_speed * Time.deltaTime);

            if (Vector2.Distance(new Vector2(transform.position.x, 0f), new Vector2(temp_target.x, 0f)) < .2f)
            {
                SetNewTarget();
            }
        }
    }


    /// <summary>
    /// The integer Range overload gives an offset from -40 to 39. For example, a building at x = 10
    /// and an offset of -5 give a target x of 5; without a building, the offset is taken from x =
    /// 0.
    /// </summary>
    void SetNewTarget()
    {
        targetSet = false;
        float temp_x = Random.Range(-40, 40);

        if (actual_target != null)
        {
            temp_target = new Vector2(actual_target.transform.position.x + temp_x, transform.position.y);
            targetSet = true;
        }
        else
        {
            temp_target = new Vector2(temp_x, transform.position.y);
            targetSet = true;
        }
    }

    /// <summary>
    /// Every 0.5 to 2 seconds, applies an upward impulse of fly_height times a factor of 0.5 to
    /// 1.5, but only if the chick is grounded. It then marks the chick airborne until the ground
    /// check resets touchGround.
    /// </summary>
    private System.Collections.IEnumerator Fly()
    {
        flyingActive = true;
        while (true)
        {
            var temp = Random.Range(0.5f, 2f);

            if (touchGround)
            {
                rigidbody.AddForce(transform.up * fly_height * Random.Range(.5f, 1.5f), ForceMode2D.Impulse);
                animator.SetBool("fly", false);
                touchGround = false;
            }

            yield return new WaitForSeconds(temp);
        }
    }

    public void HeartAnim()
    {
        heart.SetActive(true);
        anim_heart.Play("HeartSpawn");

        Invoke("HideHeart", 1f);
    }

    private void HideHeart()
    {
        heart.SetActive(false);
    }


    void Save()
    {
        SavingScript.instance.SaveInt(buildingIdx, "C2" + idx);
    }

    /// <summary>
    /// Loading an assignment also increments the building's chick count, so Load should run once
    /// per chick per scene load. Unassigned chicks that were not spawned from the sky start at a
    /// random x on the floor level, y = -114.5.
    /// </summary>
    public void Load()
    {
        buildingIdx = SavingScript.instance.LoadInt("C2" + idx, (-1));
        if (buildingIdx != -1)
        {
            assigned = true;

            actual_target = Idle_Controller.Instance.buildings[buildingIdx].gameObject;

            //ASIGN CHICK TO HOUSE
            Idle_Controller.Instance.buildings[buildingIdx].chicks++;

            //MOVE TO BUILDING
            transform.position = new Vector2(actual_target.transform.position.x, actual_target.transform.position.y + 5f);
        }
        else if (!spawnedFromSky) transform.position = new Vector2(Random.Range(-10f, 10f), -114.5f);
    }

    /// <summary>
    /// Subscribing while enabled makes each save-all in SavingScript also write this chick's
    /// building index.
    /// </summary>
    private void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
    }

    private void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
    }
}
