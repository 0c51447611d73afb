/*
 * Flies straight along its own right vector at the speed set before its first frame and spins once
 * slow. It is removed when off-screen, and on touching an enemy it deals ten times its speed field
 * as damage.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float speed = 10f;  // 弾のスピード
    public float rotationSpeed = 360f; // 弾の回転スピード
    public float minSpeedForRotation = 3f; // 指定速度以下で回転を開始
    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        // 弾を直線に飛ばす
        Vector2 direction = transform.right;
        rb.velocity = direction * speed;
    }

    void Update()
    {
        // 弾が指定速度より遅くなったら回転開始
        if (rb.velocity.magnitude <= minSpeedForRotation)
        {
            // The test is less than or equal, so with the default threshold of 3, a projectile
            // launched at speed 3 spins from the start.
            transform.Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
        }
    }

    void OnBecameInvisible()
    {
        // 弾が画面外に出たら削除
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // 敵に当たったらダメージを与えて弾を削除
        if (collision.CompareTag("Enemy"))
        {
            Enemy enemy = collision.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.TakeDamage((int)(speed * 10)); // 敵にダメージを与える
            }
            Destroy(gameObject);
        }
        
    }
}
