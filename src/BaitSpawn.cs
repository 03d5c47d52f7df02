/*
 * Places a timed bait on the ground in front of its user and, while it is active, sends the
 * OnCollisionEvent message to overlapping non-trigger colliders tagged Enemy. Only the owning
 * instance counts down the lifetime. When it runs out, DestroyItem deactivates the bait here and,
 * in multiplayer, on the other machines through RPCDeactivateMyself.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class BaitSpawn : ItemSpawn
{
	public float LifeTime = 10f;
    public string OnCollisionEvent = "Bait";
    private float currentLifetime;
	
	private void Awake()
	{
        // Requires a scene object named ForMultiplayer when connected.
        if (ConnectionController.IsConnected) this.transform.parent = GameObject.Find("ForMultiplayer").transform;
		SetActive(false);
	}

    private void Start()
    {
        // Copies owned by another machine activate as soon as they start.
        if (ConnectionController.IsConnected && !this.networkView.isMine)
            SetActive(true);
    }
	
	private void FixedUpdate()
	{
        // SERVER ONLY
        if (ConnectionController.IsConnected && !Network.isServer)
            return;
		
		if(Dead.Player.SharedInfo_RequireRestart){
			SetActive(false);
			return;
		}
	}
	
    public override void Use(MonoBehaviour sender, Vector3 pos, Vector3 dirr)
    {
		base.Use(sender, pos, dirr);
        // Flattening keeps the bait on y = 0; pos (2,1,0) with dirr (0,0,4) gives position
        // (2,0,0.5), facing toward (2,0,1).
        pos.y = 0.0f;
        dirr.y = 0.0f;
        transform.position = pos + (dirr.normalized * 0.5f);
        transform.LookAt(pos + dirr.normalized);
		this.SetActive(true);
    }
	
	private void Update()
	{
        // My game object is not the server object
        if (ConnectionController.IsConnected && !this.networkView.isMine)
            return;

        // game object is ticking on server and current host machine
        
		// Decrement currentLifetime
		this.currentLifetime -= Time.deltaTime;
        
        if (this.currentLifetime <= 0.0f)
        {
            this.DestroyItem();
            return;
        }
	}
	
	public override void SetActive(bool activate)
	{
		UnityHelper.SetActiveRecursively(gameObject, activate);
		if( activate ) {
			// Each activation restarts the full LifeTime countdown.
			currentLifetime = LifeTime;
			collider.enabled = true;
		} else {
			collider.enabled = false;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
        if (ConnectionController.IsConnected && !Network.isServer)
            return;
		OnTriggerStay(other);
	}

	private void OnTriggerStay(Collider other)
	{
        if (ConnectionController.IsConnected && !Network.isServer)
            return;
		
		if( other.isTrigger ) {
			return;
		}
		
		if( other.tag == "Enemy" ) {
			// Sent on each physics step while the enemy overlaps, with the bait object as the
			// argument.
			other.gameObject.SendMessage(OnCollisionEvent, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

    public virtual void DestroyItem()
    {
        if (ConnectionController.IsConnected)
        {
            networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
        }
        SetActive(false);
    }

    [RPC]
    private void RPCDeactivateMyself()
    {
        // REMEMBER: We are a version which is on ALL NON-SERVERS
        SetActive(false);
    }
}
