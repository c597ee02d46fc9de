/*
 * Tests the game's scripts by building players, guards, doors, stairs, levers, plates, the boss
 * and its attacks, menus and sound managers in code, then stepping frames with Engine.Step and
 * checking positions, sprite flips, animator state and parameters, health and collider flags. Each
 * object is made inactive by Make, given components whose named fields are set through Add's name
 * and value pairs, and only then activated. Static state such as Stairs.curStairs, Player.Instance
 * and SoundManager.Instance carries over between tests, which is why the constructor resets the
 * engine and test parallelization is turned off.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Inspector;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Objects are built as a scene file builds them: inactive, fields set, then activated; frames are stepped.
public class Jobs
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one and clears
    /// whatever the previous test left behind.
    /// </summary>
    public Jobs() => Engine.Reset();

    /// <summary>
    /// The caller must call SetActive(true) once every component is added, or none of them runs; y
    /// and layer default to 0.
    /// </summary>
    private static GameObject Make(float x, float y = 0, int layer = 0)
    {
        GameObject made = new GameObject { layer = layer };
        made.SetActive(false);
        made.transform.position = new Vector3(x, y);
        return made;
    }

    /// <summary>
    /// Layer 9 is the default because the player's attack mask selects layer 9, so guards and the
    /// boss built here can be hit.
    /// </summary>
    private static GameObject Body(float x, int layer = 9)
    {
        GameObject made = Make(x, 0, layer);
        Add<Animator>(made);
        Add<SpriteRenderer>(made);
        Add<BoxCollider2D>(made);
        return made;
    }

    private static Player MakePlayer(float x)
    {
        GameObject made = Body(x, 8);
        // gfx is the object's own SpriteRenderer, so flipX checks on player.gfx read the same
        // renderer that turning changes.
        Player player = Add<Player>(made, "gfx", made.GetComponent<SpriteRenderer>());
        Add<Rigidbody2D>(made);
        Add<Health>(made, "_startHealth", 10);
        // 1 << 9 is the mask for layer 9, the default layer of Body objects.
        Add<Fighting>(made, "_attackLayerMask", (LayerMask)(1 << 9));
        Add<InteractSystem>(made);
        made.SetActive(true);
        return player;
    }

    private static DoorScript Door(float x, bool stayOpened = false)
    {
        GameObject made = Make(x);
        Add<SpriteRenderer>(made);
        Add<BoxCollider2D>(made, "size", new Vector2(0.5f, 2));
        DoorScript door = Add<DoorScript>(made, "openedSprite", new Sprite { name = "opened" }, "stayOpened", stayOpened);
        made.SetActive(true);
        // One frame runs so the door has finished starting up before the caller moves or checks
        // anything.
        Engine.Step();
        return door;
    }

    private static void MakeSoundManager()
    {
        GameObject made = Make(0);
        SoundsList list = ScriptableObject.CreateInstance<SoundsList>();
        // 4410 samples at 44100 Hz make a clip 0.1 seconds long, short enough to end within a few
        // frames; both sounds share it.
        AudioClip clip = AudioClip.Create("ButtonClick", 4410, 1, 44100, false);
        list.sounds.Add(new Sound { name = "ButtonClick", clip = clip });
        list.sounds.Add(new Sound { name = "Music", clip = clip, defaultLoop = true });
        Add<SoundManager>(made, "_soundList", list);
        made.SetActive(true);
    }

    /// <summary>
    /// Movement, fighting and interaction handlers all take a Started context, so every test drives
    /// input through this.
    /// </summary>
    private static InputAction.CallbackContext Input(object value) => new InputAction.CallbackContext(InputActionPhase.Started, value);
    /// <summary>
    /// A door counts as closed while its collider is enabled, because that collider is what blocks
    /// walking.
    /// </summary>
    private static bool Closed(DoorScript door) => door.GetComponent<Collider2D>().enabled;

    [Fact]
    public void WalkTurnsAndIsStoppedByAClosedDoorOnly()
    {
        DoorScript door = Door(3);
        Player player = MakePlayer(0);
        player.movementScript.OnMove(Input(new Vector2(1, 0)));
        Engine.Step(30);
        // The door at x 3 with width 0.5 has its left edge at 2.75, so a player with Unity's
        // default unit-wide box stops when its centre reaches 2.25.
        Assert.Equal((2.25f, false, 1f), (player.transform.position.x, player.gfx.flipX, player.animator.parameters["x"]));
        door.OpenDoor();
        Engine.Step(10);
        Assert.True(player.transform.position.x > 3);
        player.movementScript.OnMove(Input(new Vector2(-1, 0)));
        Engine.Step(2);
        Assert.True(player.gfx.flipX);
    }

    [Fact]
    public void ClimbGoesToTheNearestExitThatWayOfTheStairsThePlayerIsIn()
    {
        Player player = MakePlayer(0);
        GameObject made = Make(5, 2.5f);
        // The 2 by 6 trigger centred at (5, 2.5) covers y from -0.5 to 5.5, with exits at y 0, 5
        // and 10.
        Add<BoxCollider2D>(made, "size", new Vector2(2, 6), "isTrigger", true);
        Stairs stairs = Add<Stairs>(made, "_exitPositions", new[] { 0, 5, 10 }.Select(y => Make(5, y).transform).ToList());
        made.SetActive(true);
        float Climb(float way)
        {
            player.movementScript.OnClimb(Input(way));
            return player.transform.position.y;
        }
        Engine.Step();
        // At x 0 the player is outside the stairs, so climbing leaves y at 0.
        Assert.Equal(0, Climb(1));
        player.transform.position = new Vector3(5, 0);
        Engine.Step();
        // The tuple is evaluated left to right with no frame between climbs: up from 0 reaches 5,
        // down from 5 reaches 0, and down again stays at 0 because no exit lies below.
        Assert.Equal((stairs, 5f, 0f, 0f), (Stairs.curStairs.Single(), Climb(1), Climb(-1), Climb(-1)));
        player.transform.position = new Vector3(0, 0);
        Engine.Step();
        Assert.Empty(Stairs.curStairs);
    }

    [Fact]
    public void AttackDamagesAGuardAheadOnlyFromBehindAndNotWhileLocked()
    {
        Player player = MakePlayer(0);
        GameObject guard = Body(1.5f);
        Health health = Add<EnemyHealth>(guard, "_startHealth", 2);
        guard.SetActive(true);
        // Each round sets which way the guard faces, sends one animation event, steps two frames
        // and attacks. The first round, with the guard facing the player, and the third, after
        // CantAttack, are the cases that must not hurt it, and the guard starts at 2 health and
        // must end at 0 in Death.
        foreach (var (animationEvent, facingPlayer) in new[] { ("CanAttack", true), ("CanAttack", false), ("CantAttack", false), ("EndAttack", false) })
        {
            guard.GetComponent<SpriteRenderer>().flipX = facingPlayer;
            player.gameObject.SendMessage(animationEvent);
            Engine.Step(2);
            player.GetComponent<Fighting>().OnAttack(Input(1f));
        }
        Assert.Equal(("Attack", "Death", 0f), (player.animator.state, guard.GetComponent<Animator>().state, health._health));
    }

    [Fact]
    public void GuardPatrolsRestsTurnsAndStrikesThePlayerItSees()
    {
        Player player = MakePlayer(-20);
        GameObject guard = Body(0);
        // The see mask 1 << 8 matches the player's layer; the player starts at x -20, far from the
        // waypoints at 1 and -1.
        Add<EnemyScript>(guard, "wayPoints", new List<Transform> { Make(1).transform, Make(-1).transform }, "speed", 1, "_chillTime", 1, "_seeLayerMask", (LayerMask)(1 << 8));
        guard.SetActive(true);
        Engine.Step(60);
        Assert.Equal(1, guard.transform.position.x, 0.01f);
        Engine.Step(50);
        // After resting at the first waypoint the guard turns back toward -1, so it faces left and
        // has moved below 1.
        Assert.True(guard.GetComponent<SpriteRenderer>().flipX && guard.transform.position.x < 1);
        player.transform.position = new Vector3(-3, 0);
        Engine.Step(5);
        Assert.Equal(("Spoted", 0f), (guard.GetComponent<Animator>().state, player.healthScript._health));
        guard.SendMessage("Disable");
        Engine.Step();
        // A destroyed component converts to false, so this checks both that the collider is off
        // and that EnemyScript is gone.
        Assert.False(guard.GetComponent<Collider2D>().enabled || guard.GetComponent<EnemyScript>());
    }

    [Fact]
    public void OnlyTheNearestObjectInReachShowsItsPromptAndInteractRunsIt()
    {
        DoorScript door = Door(10);
        foreach (var (x, name) in new[] { (1f, "Near key"), (2f, "Far key") })
        {
            GameObject key = Make(x);
            Add<KeyScript>(key, "_interactObjectName", name, "doors", door);
            key.SetActive(true);
        }
        Player player = MakePlayer(0);
        Engine.Step();
        // Both keys are in reach, but only the one at x 1 shows its prompt text.
        Assert.Equal(new[] { "Near key" }, Object.FindObjectsOfType<TMP_Text>().Select(t => t.text));
        player.GetComponent<InteractSystem>().OnInteract(Input(1f));
        Assert.Equal(("Interact", false), (player.animator.state, Closed(door)));
    }

    [Fact]
    public void LeverShowsItsSpriteAndOpensItsDoorAndItsListWhileAStayOpenedDoorSkipsClosing()
    {
        // The third door stays open, so closing it must leave its collider disabled.
        DoorScript[] doors = { Door(5), Door(6), Door(7, true) };
        GameObject made = Make(1);
        Sprite activated = new Sprite();
        Add<SpriteRenderer>(made);
        // The first door is given through the single doors field and the other two through
        // doorsList, so both paths are covered.
        Add<LeverScript>(made, "doors", doors[0], "activatedSprite", activated, "doorsList", doors.Skip(1).ToList());
        made.SetActive(true);
        made.GetComponent<LeverScript>().Interact();
        Assert.Same(activated, made.GetComponent<SpriteRenderer>().sprite);
        Assert.All(doors, d => Assert.Equal((false, "opened"), (Closed(d), d.GetComponent<SpriteRenderer>().sprite.name)));
        doors.ToList().ForEach(d => d.CloseDoor());
        Assert.Equal(new[] { true, true, false }, doors.Select(Closed));
    }

    [Fact]
    public void PlateIsPressedOnceByContactsAndReleasedWhenLeft()
    {
        DoorScript door = Door(5);
        // The plate's top edge is at -0.6 + 0.1 = -0.5, where a unit-high player box at y 0 has
        // its bottom, so both players stand on it.
        GameObject plate = Make(2, -0.6f);
        Add<SpriteRenderer>(plate);
        Add<BoxCollider2D>(plate, "size", new Vector2(1, 0.2f));
        int presses = 0;
        UnityEvent press = new UnityEvent(), release = new UnityEvent();
        press.AddListener(() => presses++);
        press.AddListener(door.OpenDoor);
        release.AddListener(door.CloseDoor);
        Add<PressureButton>(plate, "onPressEvent", press, "onDepressEvent", release, "activeSprite", new Sprite());
        plate.SetActive(true);
        Player player = MakePlayer(1.5f);
        Player second = MakePlayer(2.5f);
        Engine.Step();
        // Casting a Sprite to bool is Unity's null check, so true means activeSprite is shown.
        Assert.Equal((1, false, true), (presses, Closed(door), (bool)plate.GetComponent<SpriteRenderer>().sprite));
        player.transform.position = new Vector3(-5, 0);
        Engine.Step();
        // The second player is still on the plate, so leaving with the first must not release it.
        Assert.False(Closed(door));
        second.transform.position = player.transform.position;
        Engine.Step();
        // Presses stays at 1: two players on the plate at once count as one press, and the plate
        // releases only when the last one leaves.
        Assert.Equal((1, true, false), (presses, Closed(door), (bool)plate.GetComponent<SpriteRenderer>().sprite));
    }

    [Fact]
    public void BossWalksToThePlayerPlaysItsAttacksInTurnRestsAndFreezesWhenStunned()
    {
        MakePlayer(0);
        GameObject boss = Body(10);
        Animator animator = boss.GetComponent<Animator>();
        // With the player at 0 and a minimum attack distance of 3, the boss walks from x 10 before
        // it attacks.
        Add<Palo>(boss, "_attacksAnimations", new List<string> { "Scream", "Stomp" }, "_moveSpeed", 5, "_chillingTime", 1, "_attackCooldown", 1, "_minAttackDistance", 3);
        boss.SetActive(true);
        Engine.Step(75);
        // While attacking, the boss has its collider turned off.
        Assert.Equal(("Scream", true, false), (animator.state, animator.parameters["attacking"], boss.GetComponent<Collider2D>().enabled));
        boss.SendMessage("EndAttack");
        Engine.Step(49);
        Assert.True(animator.state == "Scream" && boss.GetComponent<Collider2D>().enabled);
        Engine.Step(3);
        // Attacks are played in list order, so Stomp follows Scream once the cooldown has passed.
        Assert.Equal("Stomp", animator.state);
        boss.SendMessage("EndAttack");
        boss.SendMessage("OnStun");
        Engine.Step(100);
        boss.SendMessage("OnUnstun");
        Engine.Step(45);
        // 100 frames of stun and 45 more after OnUnstun leave the boss still in Stomp with no
        // movement; only after 10 more frames does the list come back to Scream.
        Assert.Equal(("Stomp", 0f), (animator.state, animator.parameters["x"]));
        Engine.Step(10);
        Assert.Equal("Scream", animator.state);
    }

    [Fact]
    public void HitboxDamagesThePlayerItTouches()
    {
        Player player = MakePlayer(0);
        GameObject hitbox = Make(0.8f);
        Add<BoxCollider2D>(hitbox, "isTrigger", true);
        Add<PaloHitbox>(hitbox, "_damage", 3);
        hitbox.SetActive(true);
        Engine.Step();
        // 3 damage from the hitbox at x 0.8 leaves 7 of the player's 10 health.
        Assert.Equal(7, player.healthScript._health);
    }

    [Fact]
    public void ScreamPutsItsEffectBesideTheBossMirroredWhenFacingLeftUntilStopped()
    {
        GameObject boss = Make(10, 5);
        Add<SpriteRenderer>(boss).flipX = true;
        Add<Scream>(boss, "_screamEffectPosMultipplier", new Vector2(2, 1));
        boss.SetActive(true);
        boss.SendMessage("StartScream");
        Transform effect = GameObject.Find("PaloScream(Clone)").transform;
        // Facing left mirrors the x offset: 10 - 2 = 8 and 5 + 1 = 6, and the effect's x scale is
        // flipped to -1.
        Assert.Equal((8f, 6f, -1f), (effect.position.x, effect.position.y, effect.localScale.x));
        boss.SendMessage("StopScreaming");
        // The effect is gone only after a frame, so the step is needed before the Find.
        Engine.Step();
        Assert.Null(GameObject.Find("PaloScream(Clone)"));
    }

    [Fact]
    public void StompRaisesColumnsAheadAtItsIntervalEachForItsLifeTime()
    {
        GameObject boss = Make(0, 5);
        Add<SpriteRenderer>(boss);
        Add<Stomp>(boss, "_spawnColumnTimeDifference", 0.5f, "_columnLifeTime", 2, "_maxColumnCount", 3, "_distanceBetweenColumns", 1.5f);
        boss.SetActive(true);
        boss.SendMessage("StartStomp");
        // Columns are found by their clone name so that only spawned columns are counted.
        float[] Columns() => Object.FindObjectsOfType<Transform>().Where(t => t.name == "StompColumn(Clone)").Select(t => t.position.x).ToArray();
        Engine.Step(25);
        // The boss faces right, so column n appears at n times 1.5 ahead of x 0: first 1.5, then
        // 3.
        Assert.Equal(new[] { 1.5f }, Columns());
        Engine.Step();
        Assert.Equal(new[] { 1.5f, 3f }, Columns());
        Engine.Step(200);
        // 200 frames is far past the two-second lifetime, so every column has been removed.
        Assert.Empty(Columns());
    }

    [Fact]
    public void FinalDoorDealsThePlayerTenDamageOnContact()
    {
        Player player = MakePlayer(0);
        GameObject door = Make(1);
        Add<BoxCollider2D>(door);
        Add<FinalDoorScript>(door);
        door.SetActive(true);
        Engine.Step();
        // 10 damage leaves none of the player's 10 health.
        Assert.Equal(0, player.healthScript._health);
    }

    [Fact]
    public void DeathMenuShowsAtZeroHealthAndReplayBuildsTheLevelAnew()
    {
        GameObject menu = null;
        // The builder runs again on each load of "Level", reassigning menu, so the final check
        // reads the new scene's menu.
        SceneManager.Register("Level", () =>
        {
            GameObject watcher = Make(0);
            menu = Make(0);
            Add<ShowDeathScript>(watcher, "menu", menu, "health", MakePlayer(0).healthScript);
            watcher.SetActive(true);
        });
        SceneManager.LoadScene("Level");
        Engine.Step();
        Assert.False(menu.activeSelf);
        Player.Instance.healthScript.Damage(10);
        Engine.Step();
        Assert.True(menu.activeSelf);
        Player.Instance.ReplayMenu();
        Engine.Step();
        // After replaying, the menu is hidden again, the player is back at 10 health, and exactly
        // one Player exists, so the old one did not survive.
        Assert.Equal((false, 10f, 1), (menu.activeSelf, Player.Instance.healthScript._health, Object.FindObjectsOfType<Player>().Length));
    }

    [Fact]
    public void SoundPlaysUntilItsClipEndsAndANewManagerReplacesTheOld()
    {
        MakeSoundManager();
        SoundManager first = SoundManager.Instance;
        SoundScript click = first.StartSound(null, "ButtonClick");
        SoundScript music = first.StartSound(null, "Music");
        // StartSound names the returned object after the sound and returns null for a name that is
        // not in the list.
        Assert.Equal(("ButtonClick", true, null), (click.name, click.GetComponent<AudioSource>().isPlaying, first.StartSound(null, "Unknown")));
        Engine.Step(6);
        // Six frames outlast the 0.1-second click, so its object is destroyed, while the looping
        // music keeps playing.
        Assert.Equal((false, true), ((bool)click, (bool)music));
        MakeSoundManager();
        SceneManager.Register("Empty", () => { });
        SceneManager.LoadScene("Empty");
        // After a second manager is made and a scene is loaded, the first manager is destroyed and
        // an instance is still set.
        Assert.Equal((false, true), ((bool)first, (bool)SoundManager.Instance));
    }

    [Fact]
    public void EveryButtonClicksOnceAfterEachSceneChange()
    {
        Button button = null;
        SceneManager.Register("Other", () => button = Add<Button>(Make(0)));
        SceneManager.Register("Menu", () =>
        {
            button = Add<Button>(Make(0));
            GameObject managers = Make(0);
            Add<ButtonsSoundManager>(managers);
            managers.SetActive(true);
            MakeSoundManager();
        });
        // Returning to Menu after Other checks that clicks stay hooked up once per scene change
        // and are not added twice.
        foreach (string scene in new[] { "Menu", "Other", "Menu" })
        {
            SceneManager.LoadScene(scene);
            Engine.Step(10);
            button.onClick.Invoke();
            // Exactly one SoundScript must exist after each click, including in Other, whose
            // builder makes no sound manager of its own.
            Assert.Single(Object.FindObjectsOfType<SoundScript>());
        }
    }
}
