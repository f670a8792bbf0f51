/*
 * Simple damageable object: taking damage knocks its Rigidbody2D, if present, away from the
 * striker and upward, then subtracts the damage from Health.
 */
using UnityEngine;

public class StatusBasic : MonoBehaviour, IStatus
{
    public int Health = 1;

    private GameController gc;
    private Rigidbody2D r2;

    void Start()
    {
        GameObject gameControllerObject = GameObject.Find("GameController");
        gc = gameControllerObject.GetComponent<GameController>();
        r2 = transform.GetComponent<Rigidbody2D>();

    }

    public void TakeDamage(int dmg, Transform striker)
    {
        Debug.Log(name + " taking damage: " + dmg);
        if (r2 != null)
        {
            // A striker level with it in x pushes toward -x; the force adds (±4, 4) to velocity in
            // one physics step.
            int xDir = (striker.position.x < transform.position.x ? 1 : -1);
            Vector2 clampVel = new Vector2(4.0f * xDir, 4.0f);
            Vector2 force = r2.mass * clampVel / Time.fixedDeltaTime;
            r2.AddForce(force);
        }
        Health = Health - dmg;
    }
}
