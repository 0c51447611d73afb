/*
 * Moves the body sideways at a constant speed and reverses once it is moveDistance or more from
 * its spawn point, so it paces back and forth around that point.
 */
using UnityEngine;

public class EnemyPatrol : MonoBehaviour
{
    public float speed = 2f;         // 移動速度
    public float moveDistance = 3f;  // 移動する距離
    private int direction = 1;       // 移動方向 (1: 右, -1: 左)
    private Rigidbody2D rb;
    private Vector2 startPosition;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        if (rb == null)
        {
            Debug.LogError("Rigidbody2Dがアタッチされていません！");
            return;
        }

        // Recorded once, so the patrol range stays centred on the spawn point while the body
        // moves.
        startPosition = transform.position;
    }

    void FixedUpdate()
    {
        // 指定距離を超えたら反転
        if (Mathf.Abs(transform.position.x - startPosition.x) >= moveDistance)
        {
            direction *= -1;
        }

        // 移動処理（Y軸方向は変更しない）
        rb.velocity = new Vector2(direction * speed, rb.velocity.y);
    }
}
