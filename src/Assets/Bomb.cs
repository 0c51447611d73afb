/*
 * When the object starts, a timer is set. When it fires, the bomb damages each enemy-tagged object
 * in the radius, pushes every rigidbody in range away from its centre, and then removes itself.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    // 爆発までの時間
    public float explosionDelay = 2f;
    // 爆発範囲（半径）
    public float explosionRadius = 3f;
    // 爆発の吹き飛ばし力
    public float explosionForce = 500f;
    // 爆発ダメージ
    public int damage = 50;

    void Start()
    {
        // 爆発までの待機
        Invoke("Explode", explosionDelay);
    }

    void Explode()
    {
        Debug.Log("爆弾が爆発！");

        // 周囲のオブジェクトを検出
        Collider2D[] objectsInRange = Physics2D.OverlapCircleAll(transform.position, explosionRadius);

        foreach (Collider2D obj in objectsInRange)
        {
            // 敵にダメージを与える
            if (obj.CompareTag("Enemy"))
            {
                Enemy enemy = obj.GetComponent<Enemy>();
                if (enemy != null)
                {
                    enemy.TakeDamage(damage);
                }
            }

            // プレイヤーや他のオブジェクトを吹き飛ばす
            Rigidbody2D rb = obj.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                // The push has the same size at every distance, and a body exactly at the bomb's
                // centre gets a zero direction and no push.
                Vector2 forceDirection = (rb.transform.position - transform.position).normalized;
                rb.AddForce(forceDirection * explosionForce);
            }
        }

        // 爆弾自身を削除
        Destroy(gameObject);
    }

    // デバッグ用に爆発範囲を表示
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }
}
