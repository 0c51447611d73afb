using UnityEngine;

public class Camera : MonoBehaviour
{
    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 playerPosition = player.transform.position;
        // Snaps to 8-unit bands: y=10 gives 12; the int cast puts y in (-8,8) into band 0, giving
        // 4.
        float newYPosition = Mathf.Floor((int)playerPosition.y / 8) * 8;
        transform.position = new Vector3(playerPosition.x, newYPosition + 4, transform.position.z);
    }
}
