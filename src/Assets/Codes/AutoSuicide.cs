/*
 * On each OnSpawned call, waits deadTime seconds and then despawns this object through
 * EZ_PoolManager.
 */
using UnityEngine;
using System.Collections;

public class AutoSuicide : MonoBehaviour
{
	public float deadTime;

	void OnSpawned ()
	{
		StartCoroutine (AautoSuicide ());
	}

	IEnumerator AautoSuicide ()
	{
		yield return new WaitForSeconds (deadTime);
		EZ_Pooling.EZ_PoolManager.Despawn (this.transform);
	}


}
