/*
 * Each enemy collision takes one life, and a coroutine then ignores further enemy hits for
 * invincibleTime seconds. When life reaches zero, the GameOver scene is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerCollision : MonoBehaviour
{
    public int life = 3; // プレイヤーの初期体力
    public float invincibleTime = 3f; // 無敵時間
    private bool isInvincible = false; // 無敵状態かどうか

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy") && !isInvincible)
        {
            life--; // プレイヤーの体力を減らす

            // With the default 3 lives, the first two hits leave 2 and then 1, and each starts
            // invincibility. The third hit reaches 0 and ends the game.
            if (life > 0)
            {
                Debug.Log("あたった！！");
                StartCoroutine(InvincibilityCoroutine()); // 無敵時間を開始
            }
            else
            {
                Debug.Log("しんだ！");

                // ゲームオーバーシーンに遷移
                SceneManager.LoadScene("GameOver");

                // プレイヤーを削除
                Destroy(gameObject);
            }
        }
    }

    // 無敵時間のコルーチン
    private System.Collections.IEnumerator InvincibilityCoroutine()
    {
        isInvincible = true; // 無敵状態に
        yield return new WaitForSeconds(invincibleTime); // 指定時間待機
        isInvincible = false; // 無敵状態を解除
    }
}
