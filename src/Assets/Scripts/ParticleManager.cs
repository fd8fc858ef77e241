/*
 * Spawns pooled particle effects: Awake publishes the component as the static Instance, and each
 * method takes one prefab instance from EZ_PoolManager at a position with no rotation.
 */
using UnityEngine;
using EZ_Pooling;

public class ParticleManager : MonoBehaviour
{
    public Transform jellyparticleObj;
    public Transform itemSpawnObj;
    public Transform ParticleSame;
    public Transform ParticleVertical;
    public Transform ParticleHorizontal;
    public Transform EmblemParticle;

    public static ParticleManager Instance = null;

    void Awake()
    {
        Instance = GetComponent<ParticleManager>();
    }

    public void JellyPopParticle(Vector2 spawnPos)
    {
        EZ_PoolManager.Spawn(jellyparticleObj, spawnPos, Quaternion.identity);
    }

    public void ItemJellySpawnParticle(Vector2 spawnPos, GameObject obj)
    {
        // The effect is parented to obj, so it moves with that object after spawning.
        Transform particleObj = EZ_PoolManager.Spawn(itemSpawnObj, spawnPos, Quaternion.identity);
        particleObj.transform.SetParent(obj.transform);


    }

    public void ItemVerticalParticle(int xOffset)
    {
        // Column effect at x = xOffset and fixed height 7; xOffset 3 gives (3, 7).
        Vector2 spawnpos = new Vector2(xOffset, 7f);
        EZ_PoolManager.Spawn(ParticleVertical, spawnpos, Quaternion.identity);
    }

    public void ItemHorizontalParticle (int yOffset)
    {
        // Row effect at x 0 and y = yOffset; yOffset 4 gives (0, 4).
        Vector2 spawnpos = new Vector2(0f, yOffset);
        EZ_PoolManager.Spawn(ParticleHorizontal, spawnpos, Quaternion.identity);
    }
    
    public void ItemSameParticle (Vector2 Pos)
    {
        EZ_PoolManager.Spawn(ParticleSame, Pos, Quaternion.identity);
    }

    public void GotNewEmblems (Vector2 pos)
    {
        EZ_PoolManager.Spawn(EmblemParticle, pos, Quaternion.identity);
    }
}
