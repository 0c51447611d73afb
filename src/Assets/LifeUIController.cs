/*
 * Looks up the player's collision component once at start. Every frame after that, it swaps the
 * life icon between two sprites depending on whether the player's life is below the threshold.
 */
using UnityEngine;
using UnityEngine.UI; // Image 用

public class LifeUIController : MonoBehaviour
{
    private PlayerCollision playerCollision; // プレイヤー体力参照
    public Image lifeImage;                 // 表示用の Image
    public Sprite defaultSprite;             // 通常時の画像
    public Sprite warningSprite;             // 点滅する画像
    public int thresholdLife = 3;            // 点滅が始まる体力の閾値

    void Start()
    {
        // プレイヤー体力を取得
        playerCollision = FindObjectOfType<PlayerCollision>();

        if (playerCollision == null)
        {
            Debug.LogError("PlayerCollisionがアタッチされたオブジェクトが見つかりません！");
        }
    }

    void Update()
    {
        if (playerCollision != null)
        {
            // 体力が閾値を下回ったら警告用の画像に変更
            if (playerCollision.life < thresholdLife)
            {
                // The test is strictly below, so with life starting at 3 and the default threshold
                // of 3, this sprite appears after the first hit, at life 2.
                lifeImage.sprite = warningSprite;
            }
            else
            {
                lifeImage.sprite = defaultSprite; // 通常の画像
            }
        }
    }
}
