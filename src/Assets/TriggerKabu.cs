/*
 * When the player enters this trigger, it adds kabupower to the shared Kabu total and then removes
 * itself.
 */
using UnityEngine;

public class TriggerKabu : MonoBehaviour
{
    public int kabupower;//これで株の量を調整

    void OnTriggerEnter2D(Collider2D collision)
    {
  
        if (collision.CompareTag("Player"))
        {
            Kabu.GetKabu(kabupower);
           

            Destroy(this.gameObject);

        }

    }


}
