/*
 * A charging elephant that waits until its renderer first becomes visible. It then starts a
 * looping sound, shakes the cameras every shakeDelay seconds and moves along x each frame. While
 * moving it checks a circle for the player and deals its unblockable damage at most once. After
 * the player passes it by distanceToDisable it is untagged and deactivated, and OnDisable stops
 * the sound and the shake.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
public class Elephan : MonoBehaviour, IDamager {
   private bool isVisible;
   private bool canInflictDamage = true;
   public float speed = 3.0f;
   public float damageRadius = 2.0f;
   public float shakeDelay = 0.5f;
   public float distanceToDisable = 20.0f;
   public int damage = 30;
   private int audioID = -1;
   private Transform Player;
   public AudioClip elephanSound;
   public Renderer rend;
   
   // Use this for initialization
   void Start () {
      Player = GameObject.FindWithTag("Player").transform;
      if(!rend) rend = GetComponentInChildren<Renderer>();
   }
   IEnumerator ShakeRoutine(){
      while(true){
         yield return new WaitForSeconds(shakeDelay);
         Thinksquirrel.Utilities.CameraShake.ShakeAll();
      }
   }
   // Update is called once per frame
   void Update () {
      if(isVisible){
         if(transform.position.x + distanceToDisable <= Player.position.x){
            gameObject.tag = "Untagged";
            gameObject.SetActive(false);
         }
      }
           
      if(audio){
         // Volume follows the saved SFX setting each frame, using 0.5 when none is saved.
         audio.volume = PlayerPrefs.GetFloat("SFX", 0.5f);
      }
      if(!isVisible){
         isVisible = rend && rend.isVisible;
         if(isVisible){
            audioID = DXSoundManager.instance.PlaySound(elephanSound, true, DXSoundManager.AudioPriority.InteractiveObject);
            // Started by name so that OnDisable can stop it by the same name.
            StartCoroutine("ShakeRoutine");
         }
      }else{
         float dir;
         // Runs against the scale sign: a positive x scale gives dir -1, so it moves left.
         dir = transform.localScale.x > 0 ? -1 : 1;
         rigidbody2D.velocity = new Vector2(dir * speed, rigidbody2D.velocity.y);
         if(canInflictDamage){
            Collider2D p = Physics2D.OverlapCircle (transform.position, damageRadius, (int)Mask.Player);
            if(p){
               p.GetComponent<PlayerStatus>().RecieveDamage(this);
               canInflictDamage = false;
            }
         }
      }
   }
   public bool IsBlockable{
      get{
         return false;
      }
   }
   public int GetDamage(){
      return damage;
   }
   void OnDisable(){
      DXSoundManager.instance.StopAudio(audioID);
      audioID = -1;
      StopCoroutine("ShakeRoutine");
   }
}
