/*
 * Moves one spawned target in a straight line toward the destination given by ShootingGameScript.
 * When its health runs out or it touches the player, it reports back to the game script: a fly
 * adds score when hit, and a bomb costs health.
 */
using UnityEngine;

public class ShootingTargetScript : MonoBehaviour
{
    ShootingGameScript gameScript;
    public ShootingTargetEnum targetEnum;
    public int score;
    public int health = 1;
    public float speed;
    Vector3 destination;
    private float currSpeed;

    public void Instantiate(ShootingGameScript script, Vector3 path, float speedMultiplier)
    {
        gameScript = script;
        destination = path;
        if(targetEnum == ShootingTargetEnum.Fly)
        {
            // Rotates the fly to face its destination. The angle is measured from up and is
            // negated when the fly sits left of its parent's origin.
            transform.Rotate(Vector3.forward, Vector3.Angle(Vector3.up, (destination - transform.position)) * (transform.localPosition.x < 0 ? -1 : 1));
        }
        currSpeed = speed * speedMultiplier;
    }

    public void OnTrigger()
    {
        health--;
        if(health <= 0)
        {
            switch(targetEnum)
            {
                case ShootingTargetEnum.Fly:
                    Singleton<AudioManager>.Instance.PlaySFX("flySquashed");
                    ScoreTarget();
                    Despawn();
                    break;
                case ShootingTargetEnum.Bomb:
                    gameScript.Damage();
                    Despawn();
                    break;
            }
        }
    }

    private void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, destination, currSpeed * Time.deltaTime);
        // A bomb vanishes within 5 units of its destination without doing damage.
        if(Vector3.Distance(transform.position, destination) <= 5 && targetEnum == ShootingTargetEnum.Bomb)
        {
            Despawn();
        }
    }

    public void ScoreTarget()
    {
        gameScript.ScoreTarget(this);
    }

    public void Despawn()
    {
        gameScript.Despawn(this);
        DestroyTarget();
    }

    public void DestroyTarget()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any target whose trigger meets a rigidbody tagged "Player" costs one health and
        // despawns.
        if(collision.attachedRigidbody.tag == "Player")
        {
            gameScript.Damage();
            Despawn();
        }
    }
}
