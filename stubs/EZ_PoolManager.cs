// Stand-in for EZ_Pooling.EZ_PoolManager (the EZ Pooling asset): Spawn reuses a despawned copy of the
// prefab that still exists, or instantiates one; Despawn deactivates a copy and keeps it for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            Transform copy = null;
            List<Transform> free;
            if (despawned.TryGetValue(prefab, out free))
            {
                while (free.Count > 0 && copy == null)
                {
                    copy = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (copy == null)
            {
                copy = Object.Instantiate(prefab, position, rotation);
                prefabOf[copy] = prefab;
            }
            copy.position = position;
            copy.gameObject.SetActive(true);
            copy.gameObject.SendMessage("OnSpawned");
            return copy;
        }

        public static void Despawn(Transform t)
        {
            t.gameObject.SetActive(false);
            t.SetParent(null);
            Transform prefab;
            if (prefabOf.TryGetValue(t, out prefab))
            {
                List<Transform> free;
                if (!despawned.TryGetValue(prefab, out free))
                {
                    free = new List<Transform>();
                    despawned[prefab] = free;
                }
                free.Add(t);
            }
        }
    }
}
