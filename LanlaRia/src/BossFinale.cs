/*
 * Final boss target with its own HP. On start it shows the bar, zooms the camera and shifts its
 * offset after half a second. Each hit blinks the sprites and lowers HP and the bar. At zero the
 * death effect and a fade replace the blink in TransitionQue, and once the fade ends the camera is
 * restored and the listed objects appear.
 */
using UnityEngine;
using System.Collections;

public class BossFinale : BWeakSpot {

    private int _hp;
    /// <summary>
    /// Starting HP copied into _hp at Start; later damage changes only _hp.
    /// </summary>
    public int HP;
    public dfProgressBar HPBar;
    public GameObject[] ObjectsToEnable;
    public GameObject dieFX;
    public GameObject banner;
    public SmoothFollow sm;
    public Vector3 additionOffset;
    public float fadeDuration = 1f;

    public override void RecieveDamage(IDamager damager)
    {
        // Hits after HP reaches zero are ignored, so the fade starts only once.
        if (!IsDamagable || _hp <= 0) return;
        int dmg = damager.GetDamage() - damager.GetDamage() * this.damageReduceRate / 100;
        if (TransitionQue == null)
        {
            TransitionQue = BlinkTrans(2);
        }
        _hp -= dmg;
        if (HPBar)
        {
            HPBar.Value = _hp;
        }
        if (_hp <= 0)
        {
            if (dieFX)
            {
                dieFX.SetActive(true);
            }
            if (HPBar)
                HPBar.SetControlActive(false);
            // Overwrites any running blink so the fade takes over the sprite alpha.
            TransitionQue = FadeOut();
        }
    }
    protected override void Start ()
    {
        base.Start();
        _hp = HP;

        if (HPBar)
        {
            HPBar.SetControlActive(true);
            HPBar.MinValue = 0;
            HPBar.MaxValue = _hp;
            HPBar.Value = _hp;
        }
        // Every child sprite is collected so FadeOut dims the whole body.
        spr = GetComponentsInChildren<SpriteRenderer>();
        sm.Zoom(70f);
        StartCoroutine("D");
    }
    IEnumerator D()
    {
        yield return new WaitForSeconds(0.5f);
        sm.SetOffsetLocked(false);
        sm.offset = sm.OriginalOffset + additionOffset;
    }
    /// <summary>
    /// Alpha follows a curve from 1 at time zero to 0 at fadeDuration. Each frame advances t and
    /// applies the curve to every sprite, and when t reaches fadeDuration the death wrap-up runs.
    /// </summary>
    IEnumerator FadeOut()
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0f, 1f);
        curve.AddKey(fadeDuration, 0f);
        float t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            foreach (SpriteRenderer s in spr)
            {
                Color c = s.color;
                c.a = curve.Evaluate(t);
                s.color = c;
            }
            yield return null;
        }
        OnDieAnimationEnded();
    }
    void OnDieAnimationEnded ()
    {
        if (ObjectsToEnable != null && ObjectsToEnable.Length > 0)
        {
            foreach (GameObject obj in ObjectsToEnable)
            {
                obj.SetActive(true);
            }
        }
        banner.SetActive(false);
        sm.SetOffsetLocked(true);
        sm.Freeze = false;
        sm.offset = sm.OriginalOffset;
        sm.Zoom(45f);
    }
}
