/*
 * Contract for anything that can take damage from a striking transform.
 */
using UnityEngine;

public interface IStatus
{
    void TakeDamage(int dmg, Transform striker);
}
