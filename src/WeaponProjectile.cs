/*
 * Pooled projectile that starts hidden, is launched by Fire with a physics force, and ends in one
 * of three ways set by type: direct damage on contact, an area explosion on contact, or an area
 * explosion when its lifetime runs out. Every way of ending goes through SetActive(false), which
 * plays the explosion sound and shows the detached explosion effect. When connected, only the
 * owning peer runs the timer, steering and collision logic and applies damage. It then tells the
 * other peers, through the two RPC methods, to deactivate or explode their copies.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class WeaponProjectile : MonoBehaviour {
	
	public LayerMask damageTargets;
	public int speed = 1000;
	
	/// <summary>
	/// Seconds after Fire during which collisions are ignored, measured as lifeTime -
	/// currentLifetime.
	/// </summary>
	public float armingTime = 0.1f;
	
	public float explosionRadius = 3f;
	
	public AudioClip collisionSound;
	public AudioClip explosionSound;
	
	public float lifeTime = 5f;
	public ProjectileType type = ProjectileType.CollisionExplosion;
	
	public GameObject explosionEffect;
	
	public float PushbackForce = 2f;

	public Vector3 modForce = Vector3.zero;
	public Vector3 effectOffset = Vector3.up;
	
	/// <summary>
	/// Counts down from lifeTime, which Fire sets, so lifeTime - currentLifetime is the time since
	/// launch.
	/// </summary>
	private float currentLifetime;
	
	private Vector3 direction;
	private float maxDamage;
	private bool armed = false;
	
	private Rigidbody myRigid;
	private Collider myCollider;
	
	private PlayerDamageInfo myDamage = new PlayerDamageInfo();
	
	public GameStatistics.With weaponType;
	
	protected AudioSource Sound;
	/// <summary>
	/// Static, so one counter is shared by all projectiles and moves through the sound arrays.
	/// </summary>
	protected static uint SndCount = 0;
	
	protected MonoBehaviour sender;  
	
	// Use this for initialization
	void Awake () {
		if (ConnectionController.IsConnected) {
			transform.parent = GameObject.Find ("ForMultiplayer").transform;
		}
		
		myRigid = rigidbody;
		myCollider = collider;

		// A timed projectile gets a solid collider so it bounces and receives OnCollisionEnter;
		// the other types use a trigger.
		if(type == ProjectileType.TimedExplosion){
			myCollider.isTrigger = false;
		}else{
			myCollider.isTrigger = true;
		}

		myDamage = new PlayerDamageInfo();
		
		// The pooled projectile stays hidden until Fire or Start activates it.
		UnityHelper.SetActive(gameObject, false);
		
		SetExplosionEffect(false);
		
		Sound = gameObject.GetComponent<AudioSource>();
		
		if(Sound==null)
			Sound = gameObject.AddComponent<AudioSource>();
	}
	
	void Start() {
		// A non-owner copy never gets past the ownership checks in Update or the collision
		// handlers, so it is only shown here and later hidden by the RPCs.
		if (ConnectionController.IsConnected && !networkView.isMine) {
			SetActive(true);
		}
	}
	
	void SetExplosionEffect(bool enable)
	{
		if(explosionEffect == null)
			return;
		
		// The effect is detached so that SetActiveRecursively on the projectile does not hide it
		// along with the projectile.
		if(explosionEffect.transform.parent != null)
			explosionEffect.transform.parent = null;
		
		UnityHelper.SetActive(explosionEffect, enable);
		
		explosionEffect.transform.position = transform.position + effectOffset;
	}
	
	public void Fire(MonoBehaviour sender, Vector3 pos, Vector3 dir, int damage){
		this.sender = sender;
		maxDamage = damage;
		transform.position = pos;
		transform.LookAt(pos + dir);
		direction = dir;
		currentLifetime = lifeTime;
		// Velocity is zeroed before the push so a reused projectile does not keep its old speed;
		// the force scales with both speed and the length of dir.
		SetActive(true);
		myRigid.velocity = Vector3.zero;
		myRigid.AddForce(direction*speed);
	}
	
	void Explode(){
		// Only the owner, or an unconnected game, deals damage; every peer still deactivates and
		// shows the effect.
		if (!ConnectionController.IsConnected || networkView.isMine) {
			Collider[] targets = GetTargets();
		
			foreach(Collider col in targets){
				DamageTarget(
					col.gameObject, 
					CalculateDamage(col.ClosestPointOnBounds(transform.position))
					);
			}
			
			if (targets.Length > 1) {
				GameStatistics.Session.Add(GameStatistics.Property.ExplosiveMultiHit, GameStatistics.Who.Zombie, weaponType, targets.Length);
			}
		}
		
		SetActive(false);
	}
	
	void DamageTarget(GameObject target, int amount){
		// CalculateDamage returns 0 at or beyond the edge of the radius, so such targets get no
		// message.
		if(amount == 0) return;
		
		// Player-tagged targets get a PlayerDamageInfo; other targets are damaged only when the
		// sender is a Dead.Player.
		if(target.tag == "Player")
		{
			myDamage.amount = amount;
			myDamage.direction = transform.forward;
			
			target.SendMessage("TakeDamage", myDamage,SendMessageOptions.DontRequireReceiver);
		}
		else if(sender is Dead.Player)
		{
			Vector3 hitPoint = target.transform.position + Vector3.up;
			// hitPoint is the target position plus Vector3.up, so the impact direction is always
			// straight up.
			Vector3 impact = hitPoint - target.transform.position;
			DamageInfo info = new DamageInfo();
			info.ImpactDirection = impact.normalized;
			info.HitPosition = hitPoint;
			info.Amount = amount;
			info.Name = "Body";
			info.Sender = sender;
			info.With = weaponType;
			if (ConnectionController.IsConnected)
				info.Sender = null;
			
			// Pushback scales with the share of full damage dealt: 50 of 100 damage with
			// PushbackForce 2 gives 1.
			info.PushbackForce = PushbackForce*((float)amount/(float)maxDamage);
			
			
			target.SendMessageUpwards("TakeDamage", info ,  SendMessageOptions.DontRequireReceiver);
			if(sender != null)
			{
				Dead.Player p = sender as Dead.Player;
				if(p != null)
					p.ProcessDamageInfo(info, false, false, 0, weaponType);
			}
		}
	}
	
	int CalculateDamage(Vector3 targetPos){
		// Distance is measured to the nearest point on the target's bounds, divided by the radius:
		// 1.5 units with a radius of 3 gives 0.5. The eased value is clamped to 0..1, so damage is
		// maxDamage times one minus that value.
		float rawDistPercent = (targetPos-transform.position).magnitude / explosionRadius;
		float distPercent = maxDamage*(1-Mathf.Clamp(Mathfx.easeInOutQuint(rawDistPercent),0.0f,1.0f));
		// Flooring rounds partial damage down, so 49.9 becomes 49.
		int damage = Mathf.FloorToInt(distPercent);
		
		return damage;
	}
	
	Collider[] GetTargets(){
		return Physics.OverlapSphere(transform.position, explosionRadius, damageTargets.value);	
	}
	
	public void SetActive(bool activate){
		
		UnityHelper.SetActiveRecursively(gameObject, activate);
		
		if(type == ProjectileType.TimedExplosion){
			// A timed projectile's collider stays off until its arming time has passed.
			myCollider.enabled = (activate && (lifeTime-currentLifetime > armingTime));
		}else{
			myCollider.enabled = activate;
		}
		
		if(activate)
		{
			myRigid.WakeUp();
			
			SetExplosionEffect(false);
		}
		else
		{
			
			// Any deactivation, including a plain timeout of a non-timed projectile, plays the
			// explosion sound and shows the effect.
			if(explosionSound != null)
			{
				PlaySound(explosionSound, false);
			}
			
			
			SetExplosionEffect(true);
		}
		
	}
	
	void Update() {
		if (ConnectionController.IsConnected && !networkView.isMine)
			return;
			
		currentLifetime -= Time.deltaTime;
		
		if(currentLifetime <= 0){
			if(type == ProjectileType.TimedExplosion){
				Explode();
				if (ConnectionController.IsConnected) {
					networkView.RPC("RPCExplode", RPCMode.Others);
				}
			}else{
				SetActive(false);
				if (ConnectionController.IsConnected) {
					networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
				}
			}
		}
		
		myRigid.AddForce(modForce);
		
		if(type == ProjectileType.TimedExplosion){
			myCollider.enabled = (lifeTime-currentLifetime > armingTime);
		}
	}
	
	void FixedUpdate() {
		if (ConnectionController.IsConnected && !networkView.isMine)
			return;
		
		// Keeps the projectile's forward axis along its velocity, which DamageTarget uses as the
		// damage direction.
		transform.LookAt(transform.position + rigidbody.velocity);
	}
	
	void OnCollisionEnter(Collision collision){
		
		if (ConnectionController.IsConnected && !networkView.isMine)
			return;
		
		if(collision.collider.isTrigger){
			return;
		}
		
		if((lifeTime-currentLifetime < armingTime)){
			return;
		}
		
		if(type == ProjectileType.CollisionDamage){
			DamageTarget(collision.gameObject, (int)maxDamage);
			
			SetActive(false);
			
			if (ConnectionController.IsConnected)
				networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
		}else if(type == ProjectileType.CollisionExplosion){
			
			Explode();
			if (ConnectionController.IsConnected) {
				networkView.RPC("RPCExplode", RPCMode.Others);
			}
		}else{
			if(collisionSound != null)
			{
				if(collision.relativeVelocity.magnitude > 0.3f)
					PlaySound(collisionSound, true);
			}
		}
	}
	
	void OnTriggerEnter(Collider other){
		if (ConnectionController.IsConnected && !networkView.isMine)
			return;
		
		if(other.isTrigger){
			return;
		}
		
		if((lifeTime-currentLifetime < armingTime)){
			return;
		}
		
		// A timed projectile only explodes when its lifetime runs out.
		if(type == ProjectileType.TimedExplosion){
			return;
		}
		
		if(type == ProjectileType.CollisionDamage){
			DamageTarget(other.gameObject, (int)maxDamage);
			
			SetActive(false);
			
			if (ConnectionController.IsConnected)
				networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
		}
		if(type == ProjectileType.CollisionExplosion){
			Explode();
			if (ConnectionController.IsConnected) {
				networkView.RPC("RPCExplode", RPCMode.Others);
			}
		}
	}
	
	public void PlayRandomSound(SoundEffect effect)
	{
	
		if(effect==null)
			return;
		
		
		if(effect.sounds != null && effect.sounds.Length>0)
		{
			// The counter is incremented before use, so with 3 clips and SndCount 0 the first pick
			// is index 1.
			PlaySound(effect.sounds[++SndCount%(uint)effect.sounds.Length], effect.preferLocal);
		}
		else if(CAudioManager.Instance != null)
		{
			if(effect.preferLocal) 
				CAudioManager.Instance.PlayPackage(effect.audioManagerName, Sound);
			else 
				CAudioManager.Instance.PlayPackage(effect.audioManagerName, transform.position);
		}
		
	}
	
	public void PlaySound(AudioClip clip, bool local)
	{

		// Non-local clips are played at the projectile's position; a local clip is dropped if the
		// AudioSource is already playing.
		if(!local)
		{
			if(Sound!=null)
				CAudioManager.PlayClip(clip, transform.position,Sound);
			else
				CAudioManager.PlayClip(clip, transform.position);
		}
		else if(Sound!=null && !Sound.isPlaying)
		{
			Sound.clip = clip;
			Sound.Play();
		}

	}
	
	/// <summary>
	/// Called on the other peers by the owner to mirror its deactivation.
	/// </summary>
	[RPC]
	void RPCDeactivateMyself() {
	    this.SetActive(false);
	}
	
	[RPC]
	void RPCExplode() {
	    this.Explode();
	}
}
