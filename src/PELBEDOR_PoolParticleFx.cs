/*
 * Returns a finished particle effect to its pool: once the system and its children stop being
 * alive, Update restores the start colour cached in Awake and frees the pool object.
 */
using UnityEngine;
using DALTETEC.Neverending;

[RequireComponent(typeof(PELBEDOR_PoolObject))]
[RequireComponent(typeof(ParticleSystem))]
public class PELBEDOR_PoolParticleFx : MonoBehaviour {

	protected PELBEDOR_PoolObject poolObject;
	protected ParticleSystem ps;
	protected Color startColor;


	void Awake(){
		poolObject = gameObject.GetComponent<PELBEDOR_PoolObject>();
		ps = gameObject.GetComponent<ParticleSystem>();
		startColor = ps.startColor;
	}

	void Update(){
		if(!ps.IsAlive(true)){
			ps.startColor = startColor;
			poolObject.PoolCollection.Free(poolObject);
		}
	}

}
