using UnityEngine;

public class Rhino : BackgroundEnemies, IDamager {

	public int damage = 20;

	private Vector2 rayDir;

	protected override void Start( ){
		base.Start();
		rayDir = new Vector2(transform.localScale.x > 0 ? 1 : -1, 0);
	}

	void OnCollisionEnter2D(Collision2D col) {
		// A running rhino that hits a solid object plays Hurt, freezes and stops updating;
		// touching the player moves it to the Vehicle layer.
		if(col.gameObject && col.gameObject.tag == "SolidObjects" && run) {
			GetComponent<Animator>().Play( "Hurt" );
			rigidbody2D.isKinematic = true;
			gameObject.layer = Layers.Vehicle;
			enabled = false;
		}
		else if(col.gameObject.layer == Layers.Player) {
			gameObject.layer = Layers.Vehicle;
		}
	}

	public override void OnBulletHit() {
		base.OnBulletHit();
		// Shooting it costs 500 coins from each total, clamped at 0.
		int coin = DXGameManager.instance.AllCoins;
		coin -= 500;
		DXGameManager.instance.AllCoins = coin <= 0? 0 : coin;
		coin = DXGameManager.instance.CollectedCoins;
		coin -= 500;
		DXGameManager.instance.CollectedCoins = coin <= 0? 0 : coin;
	}

	protected override void Update( ){
		base.Update();
		// CollideGroundOnly marks it as having hit, so the player takes damage only once.
		if(run && gameObject.layer != Layers.CollideGroundOnly){
			RaycastHit2D hit = Physics2D.Raycast(transform.position, rayDir, 5, Mask.Player);
			if(hit){
				gameObject.layer = Layers.CollideGroundOnly;
				PlayerStatus p = hit.collider.GetComponent<PlayerStatus>();
				if(p) {
					p.RecieveDamage(this);
					// If ground is within 2 units to the right of a point 2 units above the
					// player, the player is lifted 2.5 units.
					if(Physics2D.Raycast(p.transform.position + Vector3.up * 2, Vector2.right, 2, Mask.Ground)) {
						p.transform.position += Vector3.up * 2.5f;
					}
				}
			}
		}
	}

	public bool IsBlockable {
		get{ return false; }
	}
	
	public int GetDamage(){
		return damage;
	}
	
}
