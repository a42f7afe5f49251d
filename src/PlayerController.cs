/*
 * Drives the player character. Update reads keys and mouse to set facing, stretch, the spray can
 * and the animation. FixedUpdate checks for ground and applies acceleration, gravity, damping and
 * jumps to the Rigidbody2D velocity. pressedJump carries a Space press from Update to the next
 * physics step, which uses it up.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;
using Vector2 = UnityEngine.Vector2;

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    public float groundAcceleration;
    public float airAcceleration;
    public float groundDamping;
    public float airDamping;
    public float jumpSpeed;
    public float gravity;
    public float turnAccelerationBoost;
    bool pressedJump;
    bool grounded;
    Rigidbody2D rb;
    Animator anim;

    public ParticleSystem dustParticles;
    public ParticleSystem jumpParticles;

    public GameObject can;


    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Combined with OR so a press caught between fixed steps waits for FixedUpdate and is not
        // overwritten by a later frame.
        pressedJump |= Input.GetKeyDown(KeyCode.Space);

        if (grounded) {
            transform.localScale = new Vector2(transform.localScale.x, 1f);
        }
        else {
            // Stretches the height while rising: an upward speed of 50 gives 1.1, capped at 1.2
            // from 100. Falling clamps to 0, which leaves the height at 1.
            transform.localScale = new Vector2(transform.localScale.x, 1+Mathf.Abs(Mathf.Clamp(rb.velocity.y,0,100))*0.002f);
        }

        float targetScale = transform.localScale.x;
        float h = 0;
        if (Input.GetKey(KeyCode.A)) {
            h--;
            targetScale = -1;
        }

        // With A and D both held, h is 0 and D decides the facing.
        if (Input.GetKey(KeyCode.D)) {
            h++;
            targetScale = 1;
        }

        bool hMoving = Mathf.Abs(h) > 0.01f;


        bool isSpraying = Input.GetMouseButton(0) || Input.GetMouseButton(1);

        if (!hMoving) {
            if (isSpraying) {
                // Standing still while spraying turns toward the cursor; Mathf.Sign returns 1 at
                // 0, so a cursor straight above faces right.
                targetScale = Mathf.Sign(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - transform.position.x);
            }                
        }

        can.SetActive(isSpraying);
        

        transform.localScale = new Vector3(targetScale, transform.localScale.y, transform.localScale.z);

        if (grounded) {
            if (Mathf.Abs(h) > 0.05) {
                anim.Play("PlayerRun");
            }
            else {
                anim.Play("PlayerIdle");
            }
        }
        else {
            if (rb.velocity.y > 0) {
                anim.Play("PlayerJump");        
            }
            else {
                anim.Play("PlayerFall"); 
            }
        }
    }

    public Vector2 getVelocity()
    {
        return rb.velocity;
    }

    void FixedUpdate()
    {
        bool wasGrounded = grounded;
        // Casts a 32x16 box 2 units downward, and a hit on any collider counts as grounded.
        RaycastHit2D hit = Physics2D.BoxCast(transform.position, new Vector2(32, 16), 0, Vector2.down, 2 );
        grounded = hit.collider != null;

        Vector2 vel = rb.velocity;

        float h = 0;
        if (Input.GetKey(KeyCode.A)) {
            h--;
        }

        if (Input.GetKey(KeyCode.D)) {
            h++;
        }

        bool hMoving = Mathf.Abs(h) > 0.01f;

        if ((grounded && hMoving)) {
            if (!dustParticles.isPlaying) {
                dustParticles.Play();
            }
            AudioManager.instance.TryPlaySound("running1", true);
        }
        else {
            AudioManager.instance.StopSound("running1");
            if (dustParticles.isPlaying) {
                dustParticles.Stop();
            }
        }
        
        float acc = grounded ? groundAcceleration : airAcceleration;
        float damping = grounded ? groundDamping : airDamping;

        vel.x += h * acc * Time.deltaTime;
        vel.y -= gravity * Time.deltaTime;

        // Damps both axes, so dt 0.02 with damping 5 divides the velocity by 1.1.
        vel *= 1f / (1f + Time.deltaTime * damping);

        // Adds an extra push when input opposes the current motion; since Mathf.Sign(0) is 1,
        // pressing A from rest also gets it.
        if (hMoving && Mathf.Sign(h) != Mathf.Sign(vel.x)) {
            vel.x += h * turnAccelerationBoost * Time.deltaTime;
        }

        if (grounded && pressedJump) {
            // The sound is forced so it restarts on every jump.
            AudioManager.instance.TryPlaySound("jumping1", false, true);
            vel.y = jumpSpeed;
            jumpParticles.Play();
        }

        // Landing also bursts the jump particles.
        if (grounded && !wasGrounded) {
            jumpParticles.Play();
        }

        rb.velocity = vel;

        // Cleared after every physics step, so a press made in the air is dropped rather than kept
        // until landing.
        pressedJump = false;
    }
}
