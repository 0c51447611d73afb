/*
 * Builds the level in code: Reset empties the engine, Make places tagged objects, Box gives them
 * colliders, and Prefab and Shot build inactive templates that are stored on the scripts' fields
 * for later cloning. Engine.Active skips inactive objects, so the templates take no part in Find,
 * messages or physics until they are cloned. Cola reads a private field by reflection so that the
 * host and the tests can print and check it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The level: the objects that its scene would hold, and the prefabs that the scripts instantiate.
public static class Level
{
    public static void Load()
    {
        Engine.Reset("Level");
        // Centred at y -0.5 with height 1, the ground's top is at y 0. It has no Rigidbody2D, so
        // it is a static wall that bodies are pushed out of.
        Box(Make("Ground", 0, -0.5f, "Ground"), 100, 1);

        // Placed at y 0.5, the 1 by 1 player rests exactly on the ground's top.
        var player = Make("Player", 0, 0.5f, "Player");
        Box(player, 1, 1);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        var move = player.AddComponent<PlayerMove>();
        move.projectilePrefab = Shot("Projectile");
        move.Alter = Shot("Alter");
        move.bombPrefab = Prefab("Bomb");
        Box(move.bombPrefab, 0.5f, 0.5f);
        move.bombPrefab.AddComponent<Rigidbody2D>().mass = 5;
        move.bombPrefab.AddComponent<Bomb>();
        move.particlePrefab = Prefab("JumpParticle");
        move.spawnPoint = player.transform;
        player.AddComponent<PlayerCollision>();

        var enemy = Make("Enemy", 5, 0.5f, "Enemy");
        Box(enemy, 1, 1);
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<Enemy>().deathEffectPrefab = Prefab("DeathEffect");
        enemy.AddComponent<EnemyPatrol>();

        var kabu = Make("Kabu", -4, 0.5f);
        Box(kabu, 1, 1).isTrigger = true;
        kabu.AddComponent<TriggerKabu>().kabupower = 10;

        var camera = Make("Main Camera", 0, 4);
        camera.AddComponent<Camera>();
        camera.AddComponent<UnityEngine.Camera>();

        var life = Make("Life", 0, 0).AddComponent<LifeUIController>();
        life.lifeImage = life.gameObject.AddComponent<Image>();
        life.defaultSprite = new Sprite { name = "default" };
        life.warningSprite = new Sprite { name = "warning" };
    }

    // PlayerMove's private charge, as the inspector's debug view shows it.
    public static double Cola(PlayerMove move) => (double)typeof(PlayerMove).GetField("Cola", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(move);

    static GameObject Make(string name, float x, float y, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    static GameObject Prefab(string name)
    {
        var o = Make(name, 0, 0);
        o.SetActive(false);
        return o;
    }

    static BoxCollider2D Box(GameObject o, float width, float height)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static GameObject Shot(string name)
    {
        var shot = Prefab(name);
        // A trigger is not pushed out of walls and gets OnTriggerEnter2D, and zero gravity keeps
        // it on a straight line.
        Box(shot, 0.5f, 0.5f).isTrigger = true;
        shot.AddComponent<Rigidbody2D>().gravityScale = 0;
        shot.AddComponent<Projectile>();
        return shot;
    }
}
