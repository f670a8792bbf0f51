/*
 * When an object named Ball hits this wall, passes the wall's BounceDirection to the ball's
 * BallStatus.
 */
using UnityEngine;

public class WallCollider : MonoBehaviour
{
    public Vector2 BounceDirection;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name == "Ball")
        {
            BallStatus b = col.gameObject.GetComponent<BallStatus>();
            b.HandleBounce(BounceDirection);
        }
    }
}
