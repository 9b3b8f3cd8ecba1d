/*
 * Chains two tweens: Show plays FadeIn, and FadeIn's completion plays FadeOut. The handler is
 * attached only while the component is enabled.
 */
using UnityEngine;

public class MoneyspendLabel : MonoBehaviour
{

    public dfTweenFloat FadeIn;

    public dfTweenFloat FadeOut;

    void OnEnable()
    {
        FadeIn.TweenCompleted += OnTweenCompleted;
    }

    void OnTweenCompleted(dfTweenPlayableBase sender)
    {
        FadeOut.Play();
    }

    void OnDisable()
    {
        FadeIn.TweenCompleted -= OnTweenCompleted;
    }

    public void Show()    
    {
        FadeIn.Play();
    }



}
