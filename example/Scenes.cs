/*
 * Builds the two scenes in code. Register gives Host one builder per scene name. Each builder
 * creates objects with Make, Ui, Text and Button, then fills private serialized fields by name
 * through Host.Set. Objects from Host.Prefab act as templates handed to other components. Asset
 * records every input action it creates in Actions, which is how Program presses them. Car and Pad
 * assemble hover cars, Enemy adds hostile behaviour, and Card and State create the
 * ScriptableObjects the shop and game states use.
 */
using System.Collections.Generic;
using GameState;
using RENSARIO.Combat;
using RENSARIO.Console;
using RENSARIO.Input;
using RENSARIO.PhysicsTools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes and their prefabs, built as their scene and prefab files would hold them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The actions the host's devices move, by name.
    /// </summary>
    public static readonly Dictionary<string, InputAction> Actions = new Dictionary<string, InputAction>();

    /// <summary>
    /// Cars sit on their own layer, which the pads' height rays pass through.
    /// </summary>
    private const int CarLayer = 8;

    /// <summary>
    /// This must run before any LoadScene with these names; Program.Main calls it first.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("MainMenu", BuildMainMenu);
        Host.RegisterScene("OutdoorsScene", BuildOutdoors);
    }

    private static void BuildMainMenu()
    {
        // Play and Quit are persistent listeners on the menu's own actions, so the buttons do
        // exactly what those methods do.
        var menu = Ui("Menu", null).AddComponent<MainMenu>();
        Button("Play", menu.transform, menu.LoadSceneAction);
        Button("Quit", menu.transform, menu.QuitGameAction);

        var console = Make("Console", null).AddComponent<Console>();
        var canvas = Ui("ConsoleCanvas", console.transform);
        // The console canvas starts inactive, so its logs and command buttons are hidden at load.
        canvas.SetActive(false);
        // LogButton and CommandButton are prefab templates; the console receives them through its
        // prefab and commandButtonPrefab fields below.
        var logButton = Host.Prefab("LogButton", typeof(RectTransform)).AddComponent<LogButton>();
        logButton.button = logButton.gameObject.AddComponent<Button>();
        logButton.logName = Text("LogName", logButton.transform);
        logButton.amount = Text("Amount", logButton.transform);
        var commandButton = Host.Prefab("CommandButton", typeof(RectTransform)).AddComponent<CommandButton>();
        commandButton.button = commandButton.gameObject.AddComponent<Button>();
        commandButton.text = Text("Label", commandButton.transform);

        // The assigner is wired through parallel arrays. methodNames[0] OnOpenConsole pairs with
        // bindedActions[0] OpenConsole in the Console map. Asset also stores that action in
        // Actions, so "press OpenConsole" reaches it.
        var input = new InputActionAssigner<Console>();
        Host.Set(input, "asset", Asset("ConsoleInput", "Console", "OpenConsole"));
        Host.Set(input, "selectedActionMap", "Console");
        Host.Set(input, "methodNames", new[] { nameof(Console.OnOpenConsole) });
        Host.Set(input, "bindedActions", new[] { "OpenConsole" });
        Host.Set(console, "input", input);
        Host.Set(console, "prefab", logButton);
        Host.Set(console, "commandButtonPrefab", commandButton);
        Host.Set(console, "selectedLog", Text("SelectedLog", canvas.transform));
        Host.Set(console, "logColors", new[] { Color.white, Color.yellow, Color.red });
        Host.Set(console, "consoleCanvas", canvas);
        Host.Set(console, "buttonsContainer", Ui("Commands", canvas.transform).transform);
        Host.Set(console, "consoleContainer", Ui("Logs", canvas.transform).transform);
    }

    private static void BuildOutdoors()
    {
        // A 2000 by 1 by 2000 box centred at y -0.5 puts its top face at y 0, the surface the
        // pads' height rays hit.
        Make("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);

        var gameManager = Make("GameManager", null).AddComponent<GameManager>();
        gameManager.funds = 50;
        gameManager.levelTime = 180;

        // This one asset serves both the Playing state's input toggle and the player car's
        // assigner, so Steering belongs to both.
        var playerInput = Asset("PlayerInput", "Car", "Steering");
        var toggle = Host.Set(new GameStateInputToggle(), "inputActionAsset", playerInput);
        // Playing runs at time scale 1 with the cursor locked and hidden, and it enables the
        // player input. Shop and GameOver pass no toggles, so their input list is empty, and they
        // stop time with a free, visible cursor.
        var playing = State("Playing", 1, CursorLockMode.Locked, false, toggle);
        var shopState = State("Shop", 0, CursorLockMode.None, true);
        var gameOver = State("GameOver", 0, CursorLockMode.None, true);
        Host.Set(Make("GameStateController", null).AddComponent<GameStateController>(), "defaultState", playing);

        // The base card costs 0. Its values are the starting player stats, for example Range 25
        // and AttackSpeed 2.
        var baseStats = Card<PlayerStats>("BaseStats", "Base", 0);
        (baseStats.MoveSpeed.value, baseStats.SteeringSpeed.value, baseStats.Health.value) = (10, 30, 100);
        (baseStats.Damage.value, baseStats.AttackSpeed.value, baseStats.Range.value) = (10, 2, 25);
        (baseStats.Knockback.value, baseStats.BulletSpeed.value, baseStats.BulletAmount.value) = (1, 30, 1);
        var statsManager = Make("StatsManager", null).AddComponent<StatsManager>();
        statsManager.baseStats = baseStats;

        var explosion = Host.Prefab("Explosion");
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<AudioSource>().clip = Clip("Explosion", 2);
        // The projectile's box is a trigger and its body is kinematic without gravity, so it moves
        // only as its code places it and reports hits through the trigger.
        var projectile = Host.Prefab("Projectile").AddComponent<BaseProjectile>();
        var trigger = projectile.gameObject.AddComponent<BoxCollider>();
        (trigger.isTrigger, trigger.size) = (true, Vector3.one * 0.5f);
        var projectileBody = projectile.gameObject.AddComponent<Rigidbody>();
        (projectileBody.isKinematic, projectileBody.useGravity) = (true, false);
        Host.Set(projectile, "removeDelay", 1f);
        Host.Set(projectile, "triggerCollider", trigger);
        Host.Set(projectile, "meshRenderer", projectile.gameObject.AddComponent<MeshRenderer>());
        Host.Set(projectile, "trailRenderer", projectile.gameObject.AddComponent<TrailRenderer>());
        // The Cannon reads baseStats, and the PlayerCarController below holds it in weaponPrefabs.
        var weapon = Host.Prefab("Cannon").AddComponent<CarWeaponBase>();
        weapon.baseStats = baseStats;
        Host.Set(weapon, "projectilePrefab", projectile);

        var player = Car<CarPlayer>(Host.Prefab("PlayerCar"), Team.Player, 0);
        player.gameoverState = gameOver;
        // Player death goes through the persistent OnDead listener to OnDie, which has
        // gameoverState set just above.
        player.GetComponent<CarHealth>().OnDead.AddPersistentListener(player.OnDie);
        Host.Set(player.inputActions, "asset", playerInput);
        Host.Set(player.inputActions, "selectedActionMap", "Car");
        Host.Set(player.inputActions, "methodNames", new[] { nameof(CarPlayer.Steering) });
        Host.Set(player.inputActions, "bindedActions", new[] { "Steering" });
        // The trailer gets the same hover body as the player car, plus a ConfigurableJoint set
        // into its joint field.
        var trailer = Car<CarTrailer>(Host.Prefab("Trailer"), Team.Player, 0);
        Host.Set(trailer, "joint", trailer.gameObject.AddComponent<ConfigurableJoint>());

        var controller = Make("PlayerCarController", null).AddComponent<PlayerCarController>();
        controller.weaponPrefabs.Add(weapon);
        Host.Set(controller, "playerPrefab", player);
        Host.Set(controller, "trailerPrefab", trailer);
        // The controller spawns from the prefabs above at (0, 2, 0) and gets a carSize of 5.
        Host.Set(controller, "playerSpawnPoint", new Vector3(0, 2, 0));
        Host.Set(controller, "carSize", 5f);
        // The camera starts at the same (0, 20, -10) it keeps as locationOffset.
        Host.Set(Make("Camera", null, new Vector3(0, 20, -10)).AddComponent<CameraFollow>(), "locationOffset", new Vector3(0, 20, -10));
        // CarWeaponBase reaches the pool through GameObjectPool.Instance, which the pool sets in
        // Awake.
        Make("GameObjectPool", null).AddComponent<GameObjectPool>();

        // The enemies start 40 to 50 units from the centre. Arty and ram each get an Animator; the
        // digger gets none.
        var arty = Enemy<CarEnemyArty>(new Vector3(40, 2, 40), explosion, projectile);
        arty.animator = arty.gameObject.AddComponent<Animator>();
        Enemy<CarEnemyDigger>(new Vector3(-40, 2, 40), explosion, projectile);
        var ram = Enemy<CarEnemyRam>(new Vector3(0, 2, -50), explosion, projectile);
        ram.animator = ram.gameObject.AddComponent<Animator>();

        var prop = Host.Prefab("Crate").AddComponent<PropHit>();
        prop.gameObject.AddComponent<BoxCollider>();
        prop.gameObject.AddComponent<MeshRenderer>();
        (prop.value, prop.hpValue) = (5, 10);
        prop.hitSource = prop.gameObject.AddComponent<AudioSource>();
        prop.hitClip = new[] { Clip("Hit", 0.5f) };
        prop.hitParticle = prop.gameObject.AddComponent<ParticleSystem>();
        var props = Make("PropSpawner", null).AddComponent<PropSpawner>();
        (props.numberOfPropsToSpawn, props.arenaX, props.arenaZ, props.spawnHeight) = (20, 30, 30, 0.5f);
        props.props = new[] { prop.gameObject };

        var music = Make("Music", null).AddComponent<musicManagerScript>();
        (music.bpm, music.clipLength, music.nextEvent32Notes) = (140, 32, 32);
        (music.drumsSwitchFloat, music.bassSwitchFloat, music.guitarSwitchFloat) = (0.2f, 0.4f, 0.6f);
        // Each name is used twice: as a child object holding the AudioSource, and as the
        // musicManagerScript field that Host.Set fills with it.
        foreach (var field in new[] { "drumslo", "drumshi", "basslo", "basshi", "guitar1", "guitar2", "guitar3", "guitar4", "riser1", "riser2", "pauseMusic", "shopMusic" })
        {
            var source = Make(field, music.transform).AddComponent<AudioSource>();
            // 32 beats at 140 bpm: 32 * 60 / 140 is about 13.71 seconds, or 604800 samples through
            // Clip.
            source.clip = Clip(field, 32 * 60 / 140f);
            Host.Set(music, field, source);
        }

        var hud = Ui("HUD", null);
        var funds = Text("Funds", hud.transform);
        funds.gameObject.AddComponent<UpdateFunds>().textMesh = funds;
        var time = Text("Time", hud.transform);
        time.gameObject.AddComponent<UpdateTime>().textMesh = time;
        var slider = Ui("Health", hud.transform).AddComponent<Slider>();
        slider.gameObject.AddComponent<UpdateHealth>().slider = slider;

        // Turbo costs 20, Plating 30 and Overcharge 40.
        var cards = new List<BaseStats> { Card<PlayerStats>("Turbo", "Turbo", 20), Card<PlayerStats>("Plating", "Plating", 30), Card<PlayerStats>("Overcharge", "Overcharge", 40) };
        ((PlayerStats)cards[0]).MoveSpeed.value = 2;
        ((PlayerStats)cards[0]).SteeringSpeed.value = 5;
        ((PlayerStats)cards[1]).Armor.value = 2;
        ((PlayerStats)cards[1]).Health.value = 20;
        ((PlayerStats)cards[2]).Damage.value = 1.5f;
        ((PlayerStats)cards[2]).Damage.type = Stat.Type.Multiply;
        // The weapon card costs 45 and carries the same Cannon prefab the controller already
        // holds.
        var weaponCard = Card<WeaponStatCard>("Cannon", "Cannon", 45);
        weaponCard.WeaponPrefab = weapon;
        cards.Add(weaponCard);

        var shopPanel = Ui("Shop", hud.transform);
        // The shop starts hidden. The shop command and the Close button below show and hide it.
        shopPanel.SetActive(false);
        var shop = shopPanel.AddComponent<ShopManager>();
        shop.cards = cards;
        // Each card the shop shows is copied from the Card prefab built by CardPrefab.
        shop.carPrefab = CardPrefab();
        shop.shopPanel = (RectTransform)Ui("Offers", shopPanel.transform).transform;
        shop.cardsPanel = (RectTransform)Ui("Owned", shopPanel.transform).transform;
        shop.statsPanel = (RectTransform)Ui("StatsPanel", shopPanel.transform).transform;
        shop.statsText = Text("Stats", shop.statsPanel);
        shop.shuffleButton = Button("Shuffle", shopPanel.transform, shop.Shuffle);
        shop.shuffleCostText = Text("ShuffleCost", shopPanel.transform);
        // No click action is passed; the persistent listener calls shopPanel.SetActive(false)
        // instead.
        Button("Close", shopPanel.transform, null).onClick.AddPersistentListener(shopPanel.SetActive, false);
        Host.Set(shopPanel.AddComponent<GameStateCommand>(), "gameState", shopState);

        var gameOverPanel = Ui("GameOver", hud.transform);
        gameOverPanel.SetActive(false);
        Text("Message", gameOverPanel.transform).text = "Game Over";
        var reload = Button("Reload", gameOverPanel.transform, null);
        reload.onClick.AddPersistentListener(reload.gameObject.AddComponent<ReloadGame>().ReloadGameAction);
        // Listeners on the GameOver and Shop states drive the game-over panel's visibility and
        // music.ShopFunction.
        Listen(hud, gameOver).gameStateToggle.AddPersistentListener(gameOverPanel.SetActive);
        Listen(music.gameObject, shopState).gameStateToggle.AddPersistentListener(music.ShopFunction);

        // The console command shop gets its own button because CreateButton is true, and it runs
        // shopPanel.SetActive(true).
        var openShop = new UnityEvent();
        openShop.AddPersistentListener(shopPanel.SetActive, true);
        var commands = new List<Command> { new Command { Name = "shop", CreateButton = true, OnCommand = openShop } };
        Host.Set(Make("ShopCommand", null).AddComponent<ConsoleCommandListener>(), "commands", commands);
    }

    /// <summary>
    /// Builds a hover car on root. It sets layer 8, a kinematic body and a 2 by 1 by 4 box, and
    /// adds a controller with two axles. The pads sit at x ±1 and z ±1.5; both axles drive and only
    /// the front one steers. T is added last, after its sibling components exist.
    /// </summary>
    private static T Car<T>(GameObject root, Team team, float health) where T : CarBase
    {
        root.layer = CarLayer;
        root.AddComponent<Rigidbody>().isKinematic = true;
        root.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        var control = root.AddComponent<HoverCarController>();
        var front = new HoverAxleInfo { left = Pad(root, -1, 1.5f), right = Pad(root, 1, 1.5f), motor = true, steering = true };
        var rear = new HoverAxleInfo { left = Pad(root, -1, -1.5f), right = Pad(root, 1, -1.5f), motor = true };
        Host.Set(control, "axleInfos", new List<HoverAxleInfo> { front, rear });
        Host.Set(control, "motorTorque", 5f);
        (control.maxSpeed, control.steeringRange) = (8, 30);
        var carHealth = root.AddComponent<CarHealth>();
        // The chained assignment sets both MaxHealth and Health to the given value.
        carHealth.MaxHealth = carHealth.Health = health;
        // The weapon slot sits 0.8 above the car; Enemy later mounts its gun there as slots[0].
        root.AddComponent<CarWeaponController>().slots.Add(Make("Slot", root.transform, new Vector3(0, 0.8f, 0)).transform);
        var stabilizer = root.AddComponent<Stabilizer>();
        Host.Set(stabilizer, "speed", 5f);
        Host.Set(stabilizer, "stability", 0.3f);
        var car = root.AddComponent<T>();
        car.team = team;
        return car;
    }

    private static HoverPad Pad(GameObject car, float x, float z)
    {
        var pad = Make("Pad", car.transform, new Vector3(x, 0, z)).AddComponent<HoverPad>();
        // The mask ~(1 << 8) covers every layer except CarLayer, so a pad's height ray passes
        // through cars, its own included.
        var height = new PIDPhysicsEngine(PIDPhysicsEngine.Type.Distance, PIDPhysicsEngine.Direction.Up, PIDPhysicsEngine.Space.Local,
            new PID(30, 20, 0, 5), 1, 1.5f, ~(1 << CarLayer));
        // A mask of -1 has every bit set, which means every layer.
        var grip = new PIDPhysicsEngine(PIDPhysicsEngine.Type.Velocity, PIDPhysicsEngine.Direction.Right, PIDPhysicsEngine.Space.Local,
            new PID(10, 3, 0, 0), 1, 0, -1);
        Host.Set(pad, "engines", new[] { height, grip });
        return pad;
    }

    private static T Enemy<T>(Vector3 position, GameObject explosion, BaseProjectile projectile) where T : CarEnemy
    {
        // Enemies are Hostile with 130 health. They start at the given position, not from a
        // prefab.
        var enemy = Car<T>(Make(typeof(T).Name, null, position), Team.Hostile, 130);
        enemy.carControl = enemy.GetComponent<HoverCarController>();
        // This replaces the maxSpeed of 8 that Car set.
        enemy.carControl.maxSpeed = 14;
        enemy.explosionPrefab = explosion;
        enemy.source = enemy.gameObject.AddComponent<AudioSource>();
        enemy.clip = new[] { Clip("Engage", 1) };
        enemy.GetComponent<CarHealth>().OnDead.AddPersistentListener(enemy.OnDeath);
        enemy.gameObject.AddComponent<StuckCheck>().forceMult = 3;
        var weapon = Make("Gun", enemy.GetComponent<CarWeaponController>().slots[0]).AddComponent<CarWeaponBase>();
        (weapon.Damage, weapon.AttackSpeed, weapon.Range, weapon.BulletSpeed, weapon.BulletAmount) = (6, 1, 30, 25, 1);
        Host.Set(weapon, "projectilePrefab", projectile);
        enemy.GetComponent<CarWeaponController>().weapons.Add(weapon);
        return enemy;
    }

    private static Card CardPrefab()
    {
        var card = Host.Prefab("Card", typeof(RectTransform)).AddComponent<Card>();
        card.rectTransform = (RectTransform)card.transform;
        card.image = Ui("Image", card.transform).AddComponent<Image>();
        card.nameText = Text("Name", card.transform);
        card.priceText = Text("Price", card.transform);
        card.statsText = Text("Stats", card.transform);
        card.buyButton = Button("Buy", card.transform, null);
        return card;
    }

    private static T Card<T>(string name, string title, int price) where T : BaseStats
    {
        var card = ScriptableObject.CreateInstance<T>();
        (card.name, card.Title, card.Price, card.Sprite) = (name, title, price, new Sprite());
        return card;
    }

    private static GameStateScriptableObject State(string name, float timeScale, CursorLockMode lockMode, bool cursorVisible, params GameStateInputToggle[] inputs)
    {
        var state = ScriptableObject.CreateInstance<GameStateScriptableObject>();
        state.name = name;
        Host.Set(state, "timeScale", timeScale);
        Host.Set(state, "lockMode", lockMode);
        Host.Set(state, "cursorVisible", cursorVisible);
        return Host.Set(state, "inputActionAssets", inputs);
    }

    private static GameStateListner Listen(GameObject gameObject, GameStateScriptableObject state)
    {
        return Host.Set(gameObject.AddComponent<GameStateListner>(), "gameState", state);
    }

    /// <summary>
    /// Creates an asset with one map holding one action. Reusing an action name replaces the
    /// earlier entry in Actions.
    /// </summary>
    private static InputActionAsset Asset(string name, string map, string action)
    {
        var asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = name;
        Actions[action] = asset.AddActionMap(map).AddAction(action);
        return asset;
    }

    /// <summary>
    /// Creates a mono clip at 44100 Hz, with the sample count truncated; 0.5 seconds gives 22050
    /// samples.
    /// </summary>
    private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    private static GameObject Make(string name, Transform parent, Vector3 position = default)
    {
        var gameObject = new GameObject(name);
        // Passing false keeps the given position local to the parent; a null parent leaves the
        // object at the root.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    private static GameObject Ui(string name, Transform parent)
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    private static TextMeshProUGUI Text(string name, Transform parent) => Ui(name, parent).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// onClick may be null when the caller adds its own listener, as the Close and Reload buttons
    /// do.
    /// </summary>
    private static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddPersistentListener(onClick);
        }
        return button;
    }
}
