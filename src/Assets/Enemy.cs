/*
 * Tracks an enemy's hit points, subtracts incoming damage, and removes the enemy, spawning the
 * optional effect, once the points reach zero or below.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public int hp = 100;  // 敵のHP
    public GameObject deathEffectPrefab; // 死亡時に出すエフェクト（任意）

    public void TakeDamage(int damage)
    {
        hp -= damage;
        Debug.Log("敵に" + damage + "ダメージ！残りHP：" + hp);

        // For example, 100 HP takes two default 50-point bomb blasts to reach zero.
        if (hp <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        Debug.Log("敵が倒れた！");

        // 死亡エフェクトを出す（任意）
        if (deathEffectPrefab != null)
        {
            Instantiate(deathEffectPrefab, transform.position, Quaternion.identity);
        }

        // 敵オブジェクトを削除
        Destroy(gameObject);
    }
}
