// The host's part: loads the level, plays it a frame at a time from the keys read on standard input, prints each step.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Level.Load();
var player = GameObject.Find("Player");
var life = GameObject.Find("Life").GetComponent<Image>();
for (string line; (line = Console.ReadLine()) != null;)
{
    int frames = 1;
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A word is unknown unless it names a KeyCode or is * followed by a number, which TryParse
    // writes into frames; a later *N overrides an earlier one.
    var unknown = words.Where(w => !Enum.IsDefined(typeof(KeyCode), w) && !(w[0] == '*' && int.TryParse(w[1..], out frames))).ToList();
    // A select line that names an active object shows its gizmos without advancing time. One that
    // names no object falls through and is reported as unknown, since select is not a key.
    var selected = line.StartsWith("select ") ? GameObject.Find(line[7..]) : null;
    if (selected != null)
    {
        Engine.Send(selected, "OnDrawGizmosSelected");
    }
    else if (unknown.Count > 0)
    {
        Console.WriteLine("unknown: " + string.Join(" ", unknown));
        continue;
    }
    else
    {
        // The keys are held on every one of the frames.
        var keys = words.Where(w => w[0] != '*').Select(Enum.Parse<KeyCode>).ToArray();
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(keys);
        }
    }
    Console.WriteLine($"t={Time.time:F2} " + string.Join(" ", Engine.Active().Select(o => o.name + o.transform.position
        + (o.transform.rotation == Quaternion.identity ? "" : " right" + o.transform.right))) + $" | life={player.GetComponent<PlayerCollision>().life}"
        + $" cola={Level.Cola(player.GetComponent<PlayerMove>()):F1} animator={player.GetComponent<Animator>().speed} kabu={Kabu.kabusiki} sprite={life.sprite?.name} scene={SceneManager.GetActiveScene().name}");
}
