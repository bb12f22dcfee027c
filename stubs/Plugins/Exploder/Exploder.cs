// Stand-in for Exploder (Pavel Dorcak's mesh exploder): the shared ExploderObject reached through
// Exploder.Utils.ExploderSingleton.ExploderInstance. Crack takes the active objects tagged "Exploder" within Radius of
// the exploder's position as its cracked set (false when there are none) and calls back at once, as no meshes are
// cut here; ExplodeCracked blows that set apart, i.e. deactivates those objects (the game turns them on again when it
// reuses the obstacle). ForceVector is the direction the fragments would fly in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Exploder
{
    public class ExploderObject : MonoBehaviour
    {
        public delegate void OnCracked();

        public Vector3 ForceVector;

        [SerializeField] private float Radius = 10f;
        [NonSerialized] private readonly List<GameObject> cracked = new List<GameObject>();

        public bool Crack(OnCracked callback)
        {
            cracked.Clear();
            Vector3 centre = transform.position;
            foreach (UnityEngine.Object o in FindObjectsOfType(typeof(Transform)))
            {
                Transform t = (Transform)o;
                if (t.CompareTag("Exploder") && Vector3.Distance(t.position, centre) <= Radius) cracked.Add(t.gameObject);
            }
            if (cracked.Count == 0) return false;
            if (callback != null) callback();
            return true;
        }

        public void ExplodeCracked()
        {
            foreach (GameObject go in cracked)
                if (go != null) go.SetActive(false);
            cracked.Clear();
        }
    }
}

namespace Exploder.Utils
{
    public class ExploderSingleton : MonoBehaviour
    {
        public static ExploderObject ExploderInstance;

        private void Awake() { ExploderInstance = GetComponent<ExploderObject>(); }
    }
}
