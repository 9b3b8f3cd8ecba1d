/*
 * Stand-in for Cartoon FX's CFX_AutoDestructShuriken: once its object's particle system has stopped,
 * it deactivates the object (OnlyDeactivate) or destroys it.
 */
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	void LateUpdate ()
	{
		ParticleSystem ps = particleSystem;
		if (ps && ps.isPlaying) return;
		if (OnlyDeactivate) gameObject.SetActive (false);
		else Destroy (gameObject);
	}
}
