// The host's part (what Unity and the scene file do), on the engine stand-in in stubs/: it builds the level in
// code and turns typed commands into input and animation events, then prints what changed.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityEngine.Inspector;

Dictionary<Transform, string> shown = new Dictionary<Transform, string>();
SceneManager.Register("Level", BuildLevel);
SceneManager.LoadScene("Level");
Engine.Step();
Report();

for (string line; (line = Console.ReadLine()) != null; Report())
{
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
    Player player = Player.Instance;
    InputAction.CallbackContext Press(object value) => new InputAction.CallbackContext(InputActionPhase.Started, value);
    bool hasNumber = float.TryParse(word.ElementAtOrDefault(1), out float number);
    GameObject named = GameObject.Find(word.ElementAtOrDefault(1) ?? "");
    switch (word[0])
    {
        case "move" when hasNumber:
            player.movementScript.OnMove(new InputAction.CallbackContext(number == 0 ? InputActionPhase.Canceled : InputActionPhase.Performed, new Vector2(number, 0)));
            break;
        case "climb" when hasNumber:
            player.movementScript.OnClimb(Press(number));
            break;
        case "attack":
            player.GetComponent<Fighting>().OnAttack(Press(1f));
            break;
        case "interact":
            player.GetComponent<InteractSystem>().OnInteract(Press(1f));
            break;
        case "wait" when hasNumber:
            Engine.Step((int)number);
            break;
        case "event" or "click" when !named:
            Console.WriteLine($"no active object named {word[1]}");
            break;
        case "event" when word.Length == 4:
            named.SendMessage(word[2]);
            break;
        case "click" when named.GetComponent<Button>():
            named.GetComponent<Button>().onClick.Invoke();
            break;
        case not "":
            Console.WriteLine($"unknown command: {line}");
            break;
    }
}

void Report()
{
    Transform[] now = UnityEngine.Object.FindObjectsOfType<Transform>(true);
    foreach (Transform gone in shown.Keys.Except(now).ToList())
    {
        Console.WriteLine($"{gone.name} removed");
        shown.Remove(gone);
    }
    foreach (Transform transform in now.Where(t => shown.GetValueOrDefault(t) != Describe(t.gameObject)))
    {
        Console.WriteLine(shown[transform] = Describe(transform.gameObject));
    }
}

string Describe(GameObject gameObject)
{
    string Show<T>(Func<T, string> text) where T : Component => gameObject.GetComponent<T>() is T part && part ? " " + text(part) : "";
    return gameObject.name + " " + gameObject.transform.position + (gameObject.activeInHierarchy ? "" : " inactive")
        + Show<SpriteRenderer>(s => $"sprite {s.sprite?.name}" + (s.flipX ? " flipX" : ""))
        + Show<Animator>(a => $"animator {a.state} " + string.Join(" ", a.parameters.Select(p => $"{p.Key}={p.Value}")))
        + Show<Health>(h => $"health {h._health}")
        + Show<Collider2D>(c => "collider " + (c.enabled ? "on" : "off"))
        + Show<TMP_Text>(t => $"text \"{t.text}\"")
        + Show<AudioSource>(a => $"sound {a.clip.name} " + (a.isPlaying ? "playing" : "stopped"));
}

// The level on a line: y 0 is the ground floor, y 5 the upper one.
void BuildLevel()
{
    List<GameObject> roots = new List<GameObject>();
    GameObject Make(string name, float x, float y, int layer = 0, Transform parent = null)
    {
        GameObject made = new GameObject(name) { layer = layer };
        made.transform.SetParent(parent);
        made.SetActive(parent);
        made.transform.position = new Vector3(x, y);
        roots.Add(made);
        return made;
    }
    GameObject Drawn(string name, float x, float y, string sprite, float width, float height, bool trigger = false, int layer = 0)
    {
        GameObject made = Make(name, x, y, layer);
        Add<SpriteRenderer>(made, "sprite", new Sprite { name = sprite });
        if (width > 0)
        {
            Add<BoxCollider2D>(made, "size", new Vector2(width, height), "isTrigger", trigger);
        }
        return made;
    }
    UnityEvent Calls(UnityAction call)
    {
        UnityEvent calls = new UnityEvent();
        calls.AddListener(call);
        return calls;
    }
    DoorScript Door(string name, float x) => Add<DoorScript>(Drawn(name, x, 0, "door closed", 0.5f, 2), "closedSprite", new Sprite { name = "door closed" }, "openedSprite", new Sprite { name = "door opened" });

    GameObject playerObject = Drawn("Player", 0, 0, "player", 1, 1, false, 8);
    Player player = Add<Player>(playerObject, "gfx", playerObject.GetComponent<SpriteRenderer>());
    Add<Rigidbody2D>(playerObject);
    Add<Animator>(playerObject);
    Health playerHealth = Add<Health>(playerObject, "_startHealth", 10);
    Add<Fighting>(playerObject, "_attackLayerMask", (LayerMask)(1 << 9 | 1 << 10));
    Add<InteractSystem>(playerObject);

    Add<KeyScript>(Drawn("Key", 2, 0, "key", 0, 0), "_interactObjectName", "Key", "doors", Door("KeyDoor", 4));
    Add<LeverScript>(Drawn("Lever", 6, 0, "lever off", 0, 0), "_interactObjectName", "Lever", "doors", Door("LeverDoor", 8), "activatedSprite", new Sprite { name = "lever on" }, "doorsList", new List<DoorScript> { Door("LeverListDoor", 9) });
    DoorScript plateDoor = Door("PlateDoor", 12.25f);
    Add<PressureButton>(Drawn("Plate", 11, -0.6f, "plate up", 1, 0.2f), "onPressEvent", Calls(plateDoor.OpenDoor), "onDepressEvent", Calls(plateDoor.CloseDoor), "activeSprite", new Sprite { name = "plate down" }, "unactiveSprite", new Sprite { name = "plate up" });

    GameObject guard = Drawn("Guard", 18.5f, 0, "guard", 1, 1, false, 9);
    Add<Animator>(guard);
    Add<EnemyHealth>(guard, "_startHealth", 1);
    Add<EnemyScript>(guard, "wayPoints", new List<Transform> { Make("GuardPoint1", 16, 0).transform, Make("GuardPoint2", 21, 0).transform }, "speed", 1, "_seeLayerMask", (LayerMask)(1 << 8));

    GameObject stairs = Drawn("Stairs", 26, 2.5f, "stairs", 2, 6, true);
    Add<Stairs>(stairs, "_exitPositions", new List<Transform> { Make("StairsBottom", 26, 0, 0, stairs.transform).transform, Make("StairsTop", 26, 5, 0, stairs.transform).transform });

    GameObject boss = Drawn("Palo", 40, 5, "palo", 1, 1, false, 10);
    Add<Animator>(boss);
    Add<Health>(boss, "_startHealth", 5);
    Add<Palo>(boss, "_attacksAnimations", new List<string> { "Scream", "Stomp" }, "_moveSpeed", 1, "_attackCooldown", 1);
    Add<Scream>(boss, "_screamEffectPosMultipplier", new Vector2(1.5f, 0));
    Add<Stomp>(boss, "_maxColumnCount", 3, "_columnLifeTime", 1, "_distanceBetweenColumns", 1.5f, "_columnSpeed", 2);
    GameObject hitbox = Make("Hitbox", 40, 5, 0, boss.transform);
    Add<BoxCollider2D>(hitbox, "size", new Vector2(1.6f, 1), "isTrigger", true);
    Add<PaloHitbox>(hitbox);
    Add<FinalDoorScript>(Drawn("FinalDoor", 48, 5, "final door", 0.5f, 2));

    GameObject menu = Make("DeathMenu", 0, 0);
    Add<Button>(Make("Replay", 0, 0, 0, menu.transform)).onClick.AddListener(player.ReplayMenu);
    Add<ShowDeathScript>(Make("DeathWatcher", 0, 0), "menu", menu, "health", playerHealth);
    SoundsList sounds = ScriptableObject.CreateInstance<SoundsList>();
    sounds.sounds.Add(new Sound { name = "ButtonClick", clip = AudioClip.Create("ButtonClick", 4410, 1, 44100, false) });
    Add<SoundManager>(Make("SoundManager", 0, 0), "_soundList", sounds);
    Add<ButtonsSoundManager>(Make("ButtonsSoundManager", 0, 0));

    roots.Where(root => root != menu && !root.transform.parent).ToList().ForEach(root => root.SetActive(true));
}
