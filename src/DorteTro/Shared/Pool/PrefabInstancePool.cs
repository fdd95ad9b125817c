using System.Collections.Generic;
using UnityEngine;

namespace DorteTro.Shared.Pool
{

    /// <summary>
    /// Reuses instances of one prefab. Get hands out an inactive instance, a returned one or else a
    /// new one; the caller places and activates it. Return deactivates an instance and keeps it
    /// under the pool until the next Get.
    /// </summary>
    public class PrefabInstancePool : MonoBehaviour
    {
        public GameObject prefab;

        private readonly Stack<GameObject> _instances = new Stack<GameObject>();

        public GameObject Get()
        {
            while (_instances.Count > 0)
            {
                GameObject instance = _instances.Pop();
                // An instance destroyed with a former parent is skipped.
                if (instance != null)
                {
                    return instance;
                }
            }

            GameObject created = Instantiate(prefab, transform);
            created.SetActive(false);
            return created;
        }

        public void Return(GameObject instance)
        {
            instance.SetActive(false);
            instance.transform.SetParent(transform, false);
            _instances.Push(instance);
        }
    }

}
