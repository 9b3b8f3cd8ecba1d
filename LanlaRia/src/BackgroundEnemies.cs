/*
 * Scenery enemy derived from BackgroundEnemy. Action plays Surprise. Once the Surprise-end event
 * or an animator Run state sets run, it moves at RunSpeed each frame and, with ScreenCulling on,
 * is destroyed when its renderer is off-screen.
 */
using UnityEngine;
using LanlaRia;

[RequireComponent(typeof(Rigidbody2D))]
public class BackgroundEnemies : BackgroundEnemy 
{
    Renderer rend;

    public bool ScreenCulling = true;

    public float RunSpeed = 4;

    protected bool run;

    public bool IsFacingRight = true;

    protected Animator _animator;

    protected virtual void Start() 
    {
        rend = GetComponentInChildren<Renderer>();
        _animator = GetComponent<Animator>();
    }

    protected override void Action() 
    {
        GetComponent<Animator>().Play("Surprise");
    }

    protected override void Update() 
    {
        base.Update();
        if(run)
        {          
            if (ScreenCulling && !rend.isVisible)
            {
                Destroy(gameObject);
            }
            
            // Only x velocity is set, and gravity still drives y; since velocity is in world
            // space, a positive RunSpeed moves right whatever the rotation.
            rigidbody2D.velocity = new Vector2(RunSpeed, rigidbody2D.velocity.y);
        }
        else
        {
            AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);

            if (info.IsName("Run"))
            {
                run = true;
                // A one-time nudge of 0.3 right and 0.1 up, applied when the Run state is first
                // seen.
                transform.position += new Vector3(0.3f, 0.1f);
            }
        }
    }


    protected virtual void OnSurpriseAnimationEnded()
    {
        run = true;

        if (!IsFacingRight)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
    }
}
