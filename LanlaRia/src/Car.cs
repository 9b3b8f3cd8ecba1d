/*
 * Drives a vehicle horizontally between its start position and endPoint in a coroutine. After an
 * ignition delay it switches to the driving clip and the "Moving" animation. It moves until close
 * enough, then restores the engine clip, plays "Ignition" and calls OnTransitionEnded. Move passes
 * calls to the base class only while no drive is in progress. Start records the start position
 * that leftward drives return to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanlaRia;

public class Car : Vehicle
{

    public AudioClip engineClip;

    public AudioClip drivingClip;

    public float ignitionTime = 1;

    bool isMoving = false;
    protected override void Start()
    {
        if (audio)
        {
            audio.volume = PlayerPrefs.GetFloat("SFX", 0.5f);
            if (!engineClip)
                engineClip = audio.clip;
            DXSoundManager.instance.RegisterAudioToList(audio);
        }
        // basePos and endPoint are flattened to y = 0. MoveEnum then sets the destination's y to
        // the car's current height on every frame, so only horizontal distance decides arrival.
        basePos = transform.position;
        basePos.y = 0;
        endPoint.y = 0;
        if (mode == VehicleMode.RequiredToRide)
        {
            EventManager<Transform>.AddListener("BeforeRespawn", OnBeforeRespawn);
        }
        started = true;
    }

    protected override void Update()
    {
        base.Update();
    }
    protected override IEnumerator MoveEnum(bool goRight = true)
    {
        isMoving = true;
        // The ignition wait counts down with Time.deltaTime, so it does not advance while
        // deltaTime is zero.
        var t = ignitionTime;

        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }
        if (drivingClip)
        {
            audio.clip = drivingClip;
            audio.Play();
        }
        GetComponent<Animator>().Play("Moving");
        float dirX = goRight ? 1 : -1;
        Vector3 destination = goRight ? endPoint : basePos;
        destination.y = transform.position.y;
        // The squared distance is compared directly against stoppingDistance, which therefore acts
        // as a squared threshold: a value of 4 stops the car within 2 units.
        float sqrlen = (destination - transform.position).sqrMagnitude;
        while (sqrlen > stoppingDistance)
        {
            if (useRigidBody)
            {
                var oldVel = rigidbody2D.velocity;
                rigidbody2D.velocity = new Vector2(dirX * speed, oldVel.y);
            }
            else
            {
                transform.position += dirX * Vector3.right * speed * Time.deltaTime;
            }
            destination.y = transform.position.y;
            sqrlen = (destination - transform.position).sqrMagnitude;
            yield return null;
        }
        if (useRigidBody)
        {
            rigidbody2D.velocity = Vector2.zero;
        }
        isMoving = false;
        if (engineClip)
        {
            audio.clip = engineClip;
            audio.Play();
        }
        GetComponent<Animator>().Play("Ignition");
        OnTransitionEnded();
        yield return 0;
    }

    public override void Move(bool goRight = true)
    {
        // Calls are ignored while MoveEnum has isMoving set, so a second Move cannot start a
        // competing drive.
        if (!isMoving)
        {
            base.Move(goRight);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
}
