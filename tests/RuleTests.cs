/*
 * Tests the game's rules against a loaded scene: stat arithmetic and text, damage and death,
 * targeting, shop prices, weapon slots, the game-state stack, input binding, the PID controller,
 * physics engines, pads and pooling. The base Game class supplies Play, Find, Place, Hit, Player
 * and Host, which steps frames, clicks buttons and writes private fields. Most tests call Play
 * first, then step frames between assertions so per-frame logic runs; where several calls share
 * one frame, that shared frame is part of the rule being checked.
 */
using System.Collections.Generic;
using System.Linq;
using GameState;
using RENSARIO.Combat;
using RENSARIO.Input;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using GameConsole = RENSARIO.Console.Console;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : Game
{
    [Fact]
    public void StatsAddSubtractMultiplyAndDescribeThemselves()
    {
        // Add is the default type, so 2 plus a base of 5 gives 7.
        Assert.Equal(7, new Stat { value = 2 }.GetStat(5));
        Assert.Equal(3, new Stat { value = 2, type = Stat.Type.Subtract }.GetStat(5));
        Assert.Equal(10, new Stat { value = 2, type = Stat.Type.Multiply }.GetStat(5));
        // Multiply with a value of zero or below leaves the base of 5 unchanged instead of zeroing
        // or flipping it.
        Assert.Equal(5, new Stat { value = 0, type = Stat.Type.Multiply }.GetStat(5));
        Assert.Equal(5, new Stat { value = -2, type = Stat.Type.Multiply }.GetStat(5));

        // A default stat reports false and empty text, so it is left out of descriptions.
        Assert.False(new Stat().GetStatString("Armor", out var hidden));
        Assert.Equal("", hidden);
        Assert.True(new Stat { value = 2, type = Stat.Type.Subtract }.GetStatString("Armor", out var text));
        Assert.Equal("Armor: - 2", text);
        var card = ScriptableObject.CreateInstance<PlayerStats>();
        (card.Health.value, card.BulletAmount.value, card.Damage.value, card.Damage.type) = (20, 1, 3, Stat.Type.Multiply);
        // Only the set stats appear, each as name, sign and value on its own line, with Damage
        // listed before Bullet Amount.
        Assert.Equal("Health: + 20\nDamage: x 3\nBullet Amount: + 1\n", card.GetStats());

        // A weapon stat applies only when its weapon type equals the requested type; a mismatch
        // either way returns the base of 0.
        Assert.Equal(4, new WeaponStat { value = 4 }.GetStat(0, CarWeaponBase.WeaponType.Default));
        Assert.Equal(0, new WeaponStat { value = 4 }.GetStat(0, (CarWeaponBase.WeaponType)1));
        Assert.Equal(0, new WeaponStat { value = 4, weaponType = (CarWeaponBase.WeaponType)1 }.GetStat(0, CarWeaponBase.WeaponType.Default));
    }

    [Fact]
    public void HealthTakesOneArmoredHitAFrameFromOpponentsAndDiesAtZero()
    {
        Play();
        var ram = Find<CarEnemyRam>();
        var deaths = 0;
        ram.carHealth.OnDead.AddListener(() => deaths++);
        ram.carHealth.Armor = 5;
        // The digger's hit leaves health unchanged, and only one hit counts per frame, so the
        // player's hit in the same frame is the one that lands.
        Hit(ram.carHealth, 20, Find<CarEnemyDigger>());
        Hit(ram.carHealth, 20, Player);
        // Armor 5 turns each hit of 20 into 15.
        Assert.Equal(130, ram.carHealth.Health);

        Host.Step();
        // In a new frame only the first of two hits counts: 130 minus 15 is 115.
        Hit(ram.carHealth, 20, Player);
        Hit(ram.carHealth, 20, Player);
        Assert.Equal(115, ram.carHealth.Health);
        Host.Step();
        // 120 minus armor 5 is exactly 115, so health reaches 0 and OnDead fires.
        Hit(ram.carHealth, 120, Player);
        Assert.Equal((0f, 1), (ram.carHealth.Health, deaths));
        Host.Step();
        // Health keeps falling below zero (15 minus 5 gives -10) and OnDead fires a second time.
        Hit(ram.carHealth, 15, Player);
        Assert.Equal((-10f, 2), (ram.carHealth.Health, deaths));
    }

    [Fact]
    public void TargetFinderGivesTheNearestTargetStrictlyInRange()
    {
        Play();
        Place(Player, Vector3.zero);
        var ram = Find<CarEnemyRam>();
        var digger = Find<CarEnemyDigger>();
        Place(ram, new Vector3(0, 0, 10));
        Place(digger, new Vector3(0, 0, -20));
        // The ram is 10 away and the digger 20, so the nearer ram wins within range 100.
        Assert.Same(ram, TargetFinder.GetTarget(Player.transform, Team.Hostile, 100));
        // The range is strict: a target exactly 10 away is not found with range 10.
        Assert.Null(TargetFinder.GetTarget(Player.transform, Team.Hostile, 10));
        Assert.Null(TargetFinder.GetTarget(Player.transform, Team.Neutral, 100));

        Object.Destroy(ram.gameObject);
        // The destroyed ram is only gone after a frame step, after which the digger is the
        // nearest.
        Host.Step();
        Assert.Same(digger, TargetFinder.GetTarget(Player.transform, Team.Hostile, 100));
    }

    [Fact]
    public void ShopButtonsNeedMoreFundsThanThePriceOnEveryVisit()
    {
        Play();
        GameManager.Instance.funds = 30;
        GameConsole.Instance.ParseCommand("shop");
        Host.Step();
        var shop = Find<ShopManager>();
        // 30 funds cover one shuffle but not a second one.
        Assert.True(Host.Click(shop.shuffleButton));
        Assert.False(Host.Click(shop.shuffleButton));
        // One card is kept, so the price check below has a single known price.
        shop.cards = new List<BaseStats> { shop.cards[0] };
        Host.Click(Button("Close"));

        // Funds equal to the card's price still leave its buy button disabled, and reopening the
        // shop reevaluates the buttons.
        GameManager.Instance.funds = shop.cards[0].Price;
        GameConsole.Instance.ParseCommand("shop");
        Host.Step();
        Assert.True(shop.shuffleButton.interactable);
        Assert.All(Host.FindAll<Card>(), x => Assert.False(x.buyButton.interactable));
    }

    [Fact]
    public void WeaponsGoToThePlayerThenTrailersInOrderAndDropWhenAllAreFull()
    {
        Play();
        var controller = PlayerCarController.Instance;
        var weapon = controller.weaponPrefabs[0];
        // The player's own slot is already filled; each trailer adds an empty slot.
        Assert.False(controller.HasEmptySlot());
        controller.SpawnTrailer();
        controller.SpawnTrailer();
        Assert.True(controller.HasEmptySlot());

        // The player's slot is full, so the weapon goes to the first trailer and is parented under
        // its first slot.
        controller.AddWeapon(weapon);
        var cars = controller.GetAllCarcontrollers();
        Assert.Equal(new[] { 1, 1, 0 }, cars.Select(x => x.weaponController.weapons.Count));
        Assert.Same(cars[1].weaponController.slots[0], cars[1].weaponController.weapons[0].transform.parent);
        controller.AddWeapon(weapon);
        Assert.False(controller.HasEmptySlot());
        // With every slot full the weapon is dropped: counts stay one each and StatsManager holds
        // three weapons.
        controller.AddWeapon(weapon);
        Assert.Equal(new[] { 1, 1, 1 }, cars.Select(x => x.weaponController.weapons.Count));
        Assert.Equal(3, StatsManager.Instance.weapons.Count);
    }

    [Fact]
    public void GameStateStackEnablesTheTopAndRestoresTheOneBelow()
    {
        Play();
        var states = GameStateController.Instance;
        var (first, second) = (ScriptableObject.CreateInstance<GameStateScriptableObject>(), ScriptableObject.CreateInstance<GameStateScriptableObject>());
        // Only the second state changes the time scale, so its effect shows whenever it is on top.
        Host.Set(second, "timeScale", 0.5f);
        var (firstHeard, secondHeard) = (new List<bool>(), new List<bool>());
        first.gameStateToggle.AddListener(firstHeard.Add);
        second.gameStateToggle.AddListener(secondHeard.Add);

        states.AddGameState(first);
        states.AddGameState(second);
        Object.Instantiate(states);
        Assert.Equal(0.5f, Time.timeScale);
        // Removing a state that is not on top leaves the top state's 0.5 in force.
        states.RemoveGameState(first);
        Assert.Equal(0.5f, Time.timeScale);
        states.RemoveGameState(second);
        // An empty stack gives a time scale of 1.
        Assert.Equal(1, Time.timeScale);
        // First hears on when pushed, off when covered and off when removed; second hears on when
        // pushed, on again when first is removed, and off when removed.
        Assert.Equal(new[] { true, false, false }, firstHeard);
        Assert.Equal(new[] { true, true, false }, secondHeard);
    }

    /// <summary>
    /// Records each callback as text so phase, value and order can be compared.
    /// </summary>
    public class Pilot
    {
        public List<string> heard = new List<string>();

        public void Turn(InputAction.CallbackContext context) => heard.Add("turn " + context.phase + " " + context.ReadValue<Vector2>().x);

        public void Fire(InputAction.CallbackContext context) => heard.Add("fire " + context.started);
    }

    [Fact]
    public void InputActionAssignerBindsMethodsToActionsInOrderAndUnbinds()
    {
        var asset = ScriptableObject.CreateInstance<InputActionAsset>();
        var map = asset.AddActionMap("Pilot");
        var fire = map.AddAction("FireAction");
        var turn = map.AddAction("TurnAction");
        var assigner = new InputActionAssigner<Pilot>();
        Host.Set(assigner, "asset", asset);
        Host.Set(assigner, "selectedActionMap", "Pilot");
        // Pilot declares Turn before Fire, matching this list, while the map adds FireAction
        // first, so pairing follows the list.
        Host.Set(assigner, "bindedActions", new[] { "TurnAction", "FireAction" });
        var pilot = new Pilot();

        assigner.Enable(pilot);
        Host.Press(turn, new Vector2(0.5f, 0));
        Host.Release(turn);
        Host.Press(fire, default);
        // A press gives Started and Performed with the value, a release gives Canceled with 0, and
        // the button press reports started true then false.
        Assert.Equal(new[] { "turn Started 0.5", "turn Performed 0.5", "turn Canceled 0", "fire True", "fire False" }, pilot.heard);

        assigner.Disable();
        Assert.False(turn.enabled || fire.enabled);
        // Re-enabling the asset after Disable reaches no callbacks, so the heard count stays 5.
        asset.Enable();
        Host.Press(turn, new Vector2(1, 0));
        Assert.Equal(5, pilot.heard.Count);
    }

    [Fact]
    public void PidClampsAccumulatesAndGivesNothingForZeroTime()
    {
        // Output is capped at 2 although the error is 10; zero time gives 0.
        Assert.Equal(2, new PID(2, 1, 0, 0).calcPID(0, 10, 0.1f));
        Assert.Equal(0, new PID(10, 1, 0, 0).calcPID(0, 5, 0));
        var integral = new PID(100, 0, 1, 0);
        // Two steps of 0.5 accumulate 0.5 then 1, and ResetIntegrator starts again from 0.5.
        Assert.Equal(0.5f, integral.calcPID(0, 1, 0.5f));
        Assert.Equal(1f, integral.calcPID(0, 1, 0.5f));
        integral.ResetIntegrator();
        Assert.Equal(0.5f, integral.calcPID(0, 1, 0.5f));
    }

    [Fact]
    public void PhysicsEnginesPushAwayFromTheGroundAndAgainstOneVelocityAxis()
    {
        var ground = new GameObject("Ground");
        ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        ground.layer = 3;
        var pad = new GameObject("Pad").transform;
        pad.position = new Vector3(0, 1.5f, 0);
        // The step lets physics register the ground collider before raycasts.
        Host.Step();
        var height = new PIDPhysicsEngine(PIDPhysicsEngine.Type.Distance, PIDPhysicsEngine.Direction.Up, PIDPhysicsEngine.Space.World,
            new PID(100, 10, 0, 0), 2, 3, -1);
        Assert.True(new Vector3(0, 40, 0) == height.CalculateForce(pad, Vector3.zero));
        var blind = new PIDPhysicsEngine(PIDPhysicsEngine.Type.Distance, PIDPhysicsEngine.Direction.Up, PIDPhysicsEngine.Space.World,
            new PID(100, 10, 0, 0), 2, 3, ~(1 << 3));
        Assert.True(Vector3.zero == blind.CalculateForce(pad, Vector3.zero));

        // Turned 90 degrees, local right lies along world z, so only the z part of the velocity is
        // opposed.
        pad.rotation = Quaternion.Euler(0, 90, 0);
        var grip = new PIDPhysicsEngine(PIDPhysicsEngine.Type.Velocity, PIDPhysicsEngine.Direction.Right, PIDPhysicsEngine.Space.Local,
            new PID(100, 2, 0, 0), 1, 0, -1);
        Assert.True(new Vector3(0, 0, 6) == grip.CalculateForce(pad, new Vector3(3, 5, 7)));
    }

    [Fact]
    public void PadsBringACarPushedUpOrDownBackToTheirHeight()
    {
        Play();
        // Enemies are switched off so nothing but the pads acts on the player.
        foreach (var enemy in Host.FindAll<CarEnemy>().ToList())
        {
            enemy.gameObject.SetActive(false);
        }

        Player.carControl.ToggleBreaks(true);
        // The car is pushed up, then down, and must be back within 1.3 to 1.7 after 10 and 15
        // frames.
        foreach (var push in new[] { 1f, -1f })
        {
            Host.Run(20);
            Player.GetRigidbody().velocity = new Vector3(0, push, 0);
            Host.Run(10);
            Assert.InRange(Player.transform.position.y, 1.3f, 1.7f);
            Host.Run(5);
            Assert.InRange(Player.transform.position.y, 1.3f, 1.7f);
        }
    }

    [Fact]
    public void PoolReusesSpentObjectsWithTheSameId()
    {
        var pool = new GameObject("Pool").AddComponent<GameObjectPool>();
        var prefab = Host.Prefab("Shot").AddComponent<BaseProjectile>();
        // A different id keeps the pool from handing out the spent object for this prefab.
        var other = Host.Set(Host.Prefab("Shell").AddComponent<BaseProjectile>(), "id", 3);
        var first = pool.GetFromPool(prefab);
        Assert.True(first.IsAlive);
        pool.SetInPool(first);
        Assert.False(first.IsAlive);
        Assert.NotSame(first, pool.GetFromPool(other));
        // A spent object with the same id is reused and revived; while it is alive, a new one is
        // made.
        Assert.Same(first, pool.GetFromPool(prefab));
        Assert.True(first.IsAlive);
        Assert.NotSame(first, pool.GetFromPool(prefab));

        Host.Set(first, "triggerCollider", first.gameObject.AddComponent<BoxCollider>());
        var homingTarget = new GameObject("Target").transform;
        homingTarget.position = new Vector3(0, 0, -10);
        // After a homing shot behind the pool and a hit, 20 frames return it to the pool.
        first.Fire(pool.transform, homingTarget, 0, null, null);
        Host.Step();
        first.OnHit(null);
        Host.Run(20);
        Assert.Same(first, pool.GetFromPool(prefab));
        // The reused projectile flies toward the new point at positive z, not the old target at
        // -10.
        first.Fire(pool.transform, new Vector3(0, 0, 10), 0, null, null);
        Host.Run(1);
        Assert.True(first.transform.position.z > 0);
    }
}
