/*
 * Handles an enemy after death. On entry it disables navigation, swaps in transparent materials
 * when fading is on and records the kill. While Decay is set, each update fades those materials
 * over 60 counts of FixedCounter and then respawns or deactivates the enemy; otherwise it shows
 * the death effect. Exit restores the opaque materials.
 */
using UnityEngine;

public class EnemyStateDead : EnemyState {
    public EnemyStateDead(CEnemy enemy){
		
		// The renderer fields are only filled here, so they stay null for enemies without
		// FadeOnDecay.
		if (enemy.FadeOnDecay) {
		InitMaterials(enemy);
		}
		
	}
		
    public void Enter(CEnemy enemy){
		// the enemy is dead
        enemy.NavAgent.enabled = false;
		
		// switch to the transparent materials used for fading out
		if (enemy.FadeOnDecay && enemy.TransMat.Length > 0) {
			// TransMat[0] goes to the skinned mesh and TransMat[1] to the plain mesh renderer.
			// This matches the DiffuseMat order that ResetMaterials puts back.
			skinnedMeshRenderer.material = enemy.TransMat[0];
			if (enemy.TransMat.Length > 1 && meshRenderer != null) {
				meshRenderer.material = enemy.TransMat[1];
			}
		}
		
		// count kill for challenges
		GameStatistics.OnZombieCategoryDeath(enemy.categoryName(), enemy.damageTypes.pop());
    }

    public void Update(CEnemy enemy){

		if (enemy.Decay) {
            if(enemy.FadeOnDecay){
				float count = enemy.FixedCounter;
				// At FixedCounter 30 the alpha is Lerp(1, 0, 0.5) = 0.5. Mathf.Lerp clamps its
				// fraction, so past 60 the alpha stays at 0.
				float percentage = count/60f;
			   
				foreach(Material mat in enemy.TransMat){
					Color tmpColor = mat.color;
					tmpColor.a = Mathf.Lerp(1.0f, 0f, percentage);
					mat.color = tmpColor;
				}
			}
			if (enemy.FixedCounter > 60) {
				// After 60 counts the enemy restarts in place only when both it and the wave
				// manager allow respawn. Otherwise it is deactivated here and, when connected, on
				// the other peers too.
				if(enemy.Respawn && WaveManager.AllowRespawn){
					enemy.Restart();
				}
				else{
                    UnityHelper.SetActive(enemy.gameObject, false);
					if(ConnectionController.IsConnected){
						enemy.networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
					}
				}
			}
		} 
		else{
			DoDeathEffect(enemy);
		}
    }

    public void Exit(CEnemy enemy)
    {
		ResetMaterials(enemy);
    }
	
	// showing death effect and disabling the mesh of the enemy
	private void DoDeathEffect(CEnemy enemy){
		if (enemy.DieEffect == null) return;
		
        // An already active effect means it was triggered, so the RPC and placement happen once.
        // The enemy is hidden right after the effect is moved to it.
        if (!UnityHelper.IsActive(enemy.DieEffect))
        {
			if(ConnectionController.IsConnected){
				enemy.networkView.RPC("RPCDoDeathEffect", RPCMode.Others);
			}
			UnityHelper.SetActive(enemy.DieEffect, true);

			enemy.DieEffect.transform.position = enemy.transform.position;
            UnityHelper.SetActive(enemy.gameObject, false);
		}
	}

    //material setup
    private SkinnedMeshRenderer skinnedMeshRenderer;
	private MeshRenderer meshRenderer;
	
	private void InitMaterials(CEnemy enemy)
	{
		skinnedMeshRenderer = enemy.gameObject.
			GetComponentInChildren<SkinnedMeshRenderer> ();
		
        // Fading is switched off when there are no transparent materials, so Enter and Update skip
        // the fade.
        enemy.FadeOnDecay = enemy.TransMat.Length > 0;
		
		if (enemy.DiffuseMat.Length > 1) {
			meshRenderer = enemy.gameObject.GetComponentInChildren<
					MeshRenderer>();
		}
		if (skinnedMeshRenderer != null && enemy.DiffuseMat.Length > 0) {
			skinnedMeshRenderer.material.shader.maximumLOD =
				GraphicsQualityController.MaxLodQuality;
		}
		if (meshRenderer != null && enemy.DiffuseMat.Length > 1) {
			meshRenderer.material.shader.maximumLOD =
				GraphicsQualityController.MaxLodQuality;
		}
	}
	
	private void ResetMaterials(CEnemy enemy)
	{	
		// Update lowers the alpha of these materials in place, so it is set back to 1 before the
		// opaque materials return.
		for (int i=0;i<enemy.TransMat.Length;i++) {
			Color tmpColor = enemy.TransMat[i].color;
			tmpColor.a = 1.0f;
			enemy.TransMat[i].color = tmpColor;
		}
        if (skinnedMeshRenderer != null && enemy.DiffuseMat.Length > 0)
        {
			skinnedMeshRenderer.material = enemy.DiffuseMat[0];
			skinnedMeshRenderer.material.shader.maximumLOD =
				GraphicsQualityController.MaxLodQuality;
		}
		if (meshRenderer != null && enemy.DiffuseMat.Length > 1)
        {
			meshRenderer.material = enemy.DiffuseMat[1];
			meshRenderer.material.shader.maximumLOD =
				GraphicsQualityController.MaxLodQuality;
		}
	}
}
