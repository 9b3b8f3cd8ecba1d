/*
 * Boss head damage source that can't be blocked. Its trigger hurts the player only while
 * canDamagePlayer is set, and one hit disarms it.
 */
using UnityEngine;

public class Boss4Damager : MonoBehaviour, IDamager
{
	public bool IsBlockable { get { return false; } }
	public bool canDamagePlayer;
	public int Damage = 20;

	#region IDamager members

	public int GetDamage()
	{ return Damage; }

	#endregion

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.layer == Layers.Player && canDamagePlayer)
		{
			PlayerStatus pStatus = col.gameObject.GetComponent<PlayerStatus>();
			pStatus.RecieveDamage(this);

			canDamagePlayer = false;
			// Ends the web's input lock now instead of at the scheduled time.
			pStatus.CancelInvoke("ResumeBack");
			pStatus.ResumeBack();

			// Disable all opened FXs as well
			GameObject[] temp = GameObject.FindGameObjectsWithTag("FXs");
			if (temp != null && temp.Length > 0)
				foreach (GameObject G in temp)
					G.DisableObject();
		}
	}
}
