/*
 * Deals Damage on trigger contact: when a collider whose object has a HurtBox with a status
 * enters, this passes the damage and this transform, as striker, to that IStatus.
 */
using UnityEngine;

public class HitBox : MonoBehaviour {
    public int Damage = 1;

    void OnTriggerEnter2D(Collider2D col) {
        HurtBox box = col.gameObject.GetComponent<HurtBox>();
        if (box != null && box.Stat != null) {
            box.Stat.TakeDamage(this.Damage, transform);
        }
    }
}
