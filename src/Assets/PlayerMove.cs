/*
 * Drives the player from the keyboard each frame: arrow-key walking and facing, a jump allowed
 * after touching Ground, and a cola charge. The charge rises by one per Down press up to ColaMax
 * and slowly decays while Down is not held. Firing a strong shot, throwing a bomb or jumping
 * spends it, and each of those derives its strength from it.
 */
using System;
using UnityEngine;
public class PlayerMove : MonoBehaviour
{
    public float speed = 3f;
    public float jumpForce = 10f;
    public float fallMultiplier = 2.5f;
    public float lowJumpMultiplier = 2f;
    private float playerSpeed;
    public GameObject bombPrefab; // 爆弾のプレハブ
    public Transform spawnPoint; // 爆弾の生成位置
    public double ColaMax = 15;//コーラの最大値
    public float baseThrowStrength = 10f; // 通常状態での投げる強さ
    public float maxThrowStrength = 30f;  // 投げる強さの最大値
    private float currentThrowStrength; // 現在の投げる強さ
    private double Cola;//コーラの初期値
    private Rigidbody2D rigidbody2D;
    private bool ground;
    private bool isGrounded;
    public GameObject projectilePrefab; // 弾のプレハブ
    public GameObject Alter;//代わりの弾
    private Animator animator;//動きの管理
    public GameObject particlePrefab;//パーティクル
    private GameObject activeParticle;//パーティクルの座標
    private bool canReduce = true;

    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // This uses the charge from the start of the frame, before anything below spends it. For
        // example, Cola 8 gives 10 + 16 = 26, and Cola 15 gives 40, which is clamped to 30.
        currentThrowStrength = baseThrowStrength + (float)Cola * 2; // コーラチャージが増えるほど強くなる
        currentThrowStrength = Mathf.Clamp(currentThrowStrength, baseThrowStrength, maxThrowStrength); // 上限設定

        //左右移動
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            playerSpeed = -speed;
            // The 180-degree turn about Y makes transform.right point left, and the shot and bomb
            // directions below rely on that.
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            playerSpeed = speed;
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            playerSpeed = 0;
        }

        // Walking at speed 3 plays the animation at 1.5x, while standing still sets it to 0 and
        // freezes it.
        animator.speed = Mathf.Abs(playerSpeed) / 2;


        // コーラチャージ増加
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Cola += 1;
            Cola = Mathf.Min((float)Cola, (float)ColaMax); // ColaMax で上限を制限
        }

        //コーラチャージ減少
        if (Cola > 0 && canReduce && !Input.GetKey(KeyCode.DownArrow))
        {
            // DelayReduction then blocks further decay for one second, so the charge drains at 0.1
            // per second.
            Cola = Math.Max(Cola - 0.1, 0);
            StartCoroutine(DelayReduction(1)); // 1秒の間隔
        }

        rigidbody2D.velocity = new Vector2(playerSpeed, rigidbody2D.velocity.y); // 水平方向: 左右移動

        isGrounded = Physics2D.Raycast(transform.position, Vector2.down, 0.1f);

        // 地面にいてジャンプボタンが押されたら
        if (ground && Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
            ground = false;
            // The charge is reset after Jump, so the jump impulse and particle still use the
            // charge built up before the press.
            Cola = 0;//ジャンプしたらコーラチャージを0に
        }

        if (activeParticle != null)
        {
            if (rigidbody2D.velocity.y > 0)
            {
                activeParticle.transform.position = transform.position;
            }
            else
            {
                // The particle follows the player only while rising and is removed once vertical
                // velocity is no longer positive.
                Destroy(activeParticle);
            }
        }


        //コーラ魔法弾発射動作
        if (Input.GetKeyDown(KeyCode.Z))
        {
            float rotationAngle = 0;

            if (Input.GetKey(KeyCode.RightArrow) && Input.GetKey(KeyCode.UpArrow))
            {
                rotationAngle = 45;
            }
            else if (Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.UpArrow))
            {
                rotationAngle = 135;
            }
            else if (Input.GetKey(KeyCode.UpArrow))
            {
                rotationAngle = 90;
            }
            else if (transform.rotation.y == 0)
            {
                // rotation.y is the quaternion's y component, which is 0 when facing right and
                // nonzero after the 180-degree turn.
                rotationAngle = 0;
            }
            else
            {
                rotationAngle = 180;
            }

            // Z軸方向にrotationAngleの回転
            Quaternion rotation = Quaternion.Euler(0, 0, rotationAngle);

            // コーラチャージの量に応じて球の速度を変更

            if (Cola >= 5)
            {
                GameObject bullet = Instantiate(projectilePrefab, spawnPoint.position, rotation);
                Projectile projectileScript = bullet.GetComponent<Projectile>();

                // This is set right after Instantiate, before the projectile's Start reads it. For
                // example, Cola 7 gives speed 14, which Projectile turns into 140 damage.
                projectileScript.speed = (float)(Cola * 2);

                Cola = 0;
            }

            else//コーラチャージ少ない時は代わりの弾
            {
                GameObject bullet = Instantiate(Alter, spawnPoint.position, rotation);
                // The fallback shot moves at speed 3, so it deals 30 damage on an enemy hit.
                bullet.GetComponent<Projectile>().speed = 3;
            }
        }

        // コーラチャージ投げ
        if (Input.GetKeyDown(KeyCode.X) && Cola >= 8)
        {
            ThrowBomb();
            Cola = 0;
        }
    }

    void Jump()
    {
        if (Cola > 0)
        {
            if (activeParticle != null)
            {
                Destroy(activeParticle);
            }

            activeParticle = Instantiate(particlePrefab, transform.position, Quaternion.Euler(-90f, 0f, 0f));
        }
        // For example, jumpForce 10 plus Cola 4 gives an impulse of 14.
        rigidbody2D.AddForce(new Vector2(0, jumpForce + (float)Cola), ForceMode2D.Impulse); // 垂直方向へ力を加える
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Ground"))
        {
            ground = true; // 地面に着地
        }
    }

   

    System.Collections.IEnumerator DelayReduction(float delayTime)
    {
        canReduce = false;
        yield return new WaitForSeconds(delayTime);
        canReduce = true;
    }

    void ThrowBomb()
    {
        GameObject bomb = Instantiate(bombPrefab, spawnPoint.position, Quaternion.identity);
        Rigidbody2D bombRb = bomb.GetComponent<Rigidbody2D>();
        // Facing right gives (1, 1) normalized, a 45-degree arc up and right, and facing left
        // flips the horizontal part.
        Vector2 throwDirection = (Vector2.up + Vector2.right * transform.right.x).normalized;
        bombRb.AddForce(throwDirection * currentThrowStrength, ForceMode2D.Impulse);
    }
}
