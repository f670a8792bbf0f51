/*
 * Marks a collider as damageable and, at Start, finds the IStatus that takes its hits, first on
 * this object and otherwise in a parent.
 */
using UnityEngine;

public class HurtBox : MonoBehaviour {
    public IStatus Stat;

    void Start() {
        Stat = transform.GetComponent<IStatus>();
        if (Stat == null) {  
            Stat = transform.GetComponentInParent<IStatus>();
        }
    }

    void Update() {
        
    }
}
