using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BlockSpawn : ItemSpawn
{
    public NavMeshAgent navAgent;
	public float Power = 20f;
	public float LifeTime = 10f;
    public AudioClip TakeDamageSound;
    public AudioClip DestroySound;
    public float currentHealth;
    public string OnCollisionEvent = "PathBlocker";
    private float currentLifetime;
    private static bool EnforceRecalc = false;
	
	private void Awake()
	{
        if (ConnectionController.IsConnected) this.transform.parent = GameObject.Find("ForMultiplayer").transform;
        SetActive(false);
	}

    private void Start()
    {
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
	
	/// <summary>
	/// Health falls by destructivePower, not by the damage amount; with Power 20, two hits of 10
	/// destroy it.
	/// </summary>
	private void TakeDamage(PlayerDamageInfo damage) {
        // can only happen in multiplayer
        if (ConnectionController.IsConnected && !Network.isServer)
        {
            return;
        }

        // Make sure we're not already destroyed
        if (currentHealth <= 0.0f)
            return;

        // Subtract destructive power from our block
        currentHealth -= damage.destructivePower;

        // Are we blocks that just died?
        if (currentHealth <= 0.0f)
        {
            currentHealth = 0;
            // We are blocks that died!
            // We are in multiplayer, and the client owns us...
            // The CLIENT will destroy us!!!
            if (Network.isServer && !this.networkView.isMine)
            {
                this.networkView.RPC("RPCDoDestroy", networkView.owner);
            }
            else
            {
                // Server determines this, or we're in single player
                // We destroy the block on the same machine
                DestroyItem();
            }
        }
        // We are block that hurt but not die (yet)
        else if (TakeDamageSound != null)
        {
            CAudioManager.PlayClip(TakeDamageSound, transform.position);
        }
    }
	
    public override void Use(MonoBehaviour sender, Vector3 pos, Vector3 dirr)
    {
		base.Use(sender, pos, dirr);
        pos.y = 0.0f;
        dirr.y = 0.0f;
        transform.position = pos + (dirr.normalized * 0.5f);
        transform.LookAt(pos + dirr.normalized);
		this.SetActive(true);
    }
	
	public override void SetActive(bool activate)
	{
		UnityHelper.SetActiveRecursively(gameObject, activate);
		if( activate ) {
			// network sync is not necessary
			currentHealth = Power;
			collider.enabled = true;
    	// A new block bumps this counter, which CEnemy reads.
    	CEnemy.RecalcPathNr++;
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
			other.gameObject.SendMessage(OnCollisionEvent, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

    [RPC]
    private void RPCDoDestroy()
    {
        // Only the owner acts, so a stray RPC does not make another copy send deactivate RPCs.
        if (this.networkView.isMine)
            DestroyItem();
    }

    public virtual void DestroyItem() {
        if (DestroySound != null) CAudioManager.PlayClip(DestroySound, transform.position);
        if (ConnectionController.IsConnected)
        {
            networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
        }
		SetActive(false);
	}

    [RPC]
    private void RPCDeactivateMyself()
    {
        // Remote copies play the destroy sound themselves, since the owner's sound is local.
        if (DestroySound != null) CAudioManager.PlayClip(DestroySound, transform.position);
        SetActive(false);
    }
}
