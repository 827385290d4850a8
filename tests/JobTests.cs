using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GameState;
using RENSARIO.Combat;
using RENSARIO.Console;
using RENSARIO.Helpers;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using Xunit;
using GameConsole = RENSARIO.Console.Console;

/// <summary>
/// One test a job, through the example's scenes or, for library pieces, the piece itself.
/// </summary>
public class JobTests : Game
{
    [Fact]
    public void MainMenuPlaysAndQuits()
    {
        Load("MainMenu");
        Assert.True(Host.Click(Button("Play")));
        Host.Step();
        Assert.Equal("OutdoorsScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(Player);

        Restart();
        Load("MainMenu");
        Host.Click(Button("Quit"));
        Assert.True(Host.quit);
    }

    [Fact]
    public void ReloadAfterGameOverBuildsTheSceneAfresh()
    {
        Play();
        Host.Run(2);
        var oldCar = Player;
        GameManager.Instance.AddFunds(100);
        Hit(oldCar.carHealth, 500, Find<CarEnemyRam>());
        Host.Step();
        Assert.Equal(0, Time.timeScale);

        Assert.True(Host.Click(Button("Reload")));
        Host.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.False(oldCar);
        Assert.Equal(50, GameManager.Instance.funds);
        Assert.True(GameManager.Instance.currentLevelTime < 0.1f);
        Assert.Equal(100, Player.carHealth.Health);
        Assert.True(Vector3.Distance(Player.transform.position, new Vector3(0, 2, 0)) < 0.1f);
        Assert.Single(Host.FindAll<GameConsole>());
    }

    [Fact]
    public void PlayerCarSpawnsHoversDrivesAndSteers()
    {
        Play();
        var car = Player;
        Assert.Single(car.weaponController.weapons);
        car.carControl.ToggleBreaks(true);
        Host.Run(2);
        Assert.True(car.transform.position.z < 1.5f);
        Assert.InRange(car.transform.position.y, 1.3f, 1.7f);

        car.carControl.ToggleBreaks(false);
        Host.Run(2);
        Assert.True(car.transform.position.z > 8);
        Assert.InRange(car.transform.position.x, -0.1f, 0.1f);
        Host.Press(Scenes.Actions["Steering"], new Vector2(1, 0));
        Host.Run(2);
        Assert.True(car.transform.position.x > 2);
        Assert.True(car.transform.forward.x > 0.3f);
    }

    [Fact]
    public void StabilizerRightsABodyAndStuckCheckPushesItToTheCentre()
    {
        var body = new GameObject("Body");
        body.transform.position = new Vector3(10, 0, 0);
        body.transform.rotation = Quaternion.Euler(0, 0, 40);
        var rigid = body.AddComponent<Rigidbody>();
        rigid.useGravity = false;
        Host.Set(body.AddComponent<RENSARIO.PhysicsTools.Stabilizer>(), "speed", 5f);
        Host.Set(body.GetComponent<RENSARIO.PhysicsTools.Stabilizer>(), "stability", 1f);
        body.AddComponent<StuckCheck>();

        Host.Run(1.9f);
        Assert.True(Vector3.Angle(body.transform.up, Vector3.up) < 5);
        Assert.Equal(Vector3.zero, rigid.velocity);
        Host.Run(0.2f);
        Assert.True(rigid.velocity.x < -9);
    }

    [Fact]
    public void EnemiesSteerByTheirRulesAndEngage()
    {
        Play();
        Host.Run(0.5f);
        var at = Player.transform.position;
        var ram = Find<CarEnemyRam>();
        var digger = Find<CarEnemyDigger>();
        var arty = Find<CarEnemyArty>();
        Place(ram, at + new Vector3(6, 0, 0));
        Place(digger, at + new Vector3(6, 0, 3));
        Place(arty, at + new Vector3(6, 0, -3));
        Host.Run(1);

        Assert.True(ram.transform.forward.x < -0.1f);
        Assert.True(digger.transform.forward.x < -0.1f);
        Assert.True(arty.transform.forward.x > 0.1f);
        Assert.Equal(new[] { "ramwagon" }, ram.animator.played);
        Assert.Equal(new[] { "arty" }, arty.animator.played);
        foreach (var enemy in new CarEnemy[] { ram, digger, arty })
        {
            Assert.Single(enemy.source.told, x => x.call == "PlayOneShot Engage");
        }
    }

    [Fact]
    public void WeaponsFirePooledProjectilesThatDamageSplashAndKnockBack()
    {
        Play();
        var weapon = Player.weaponController.weapons[0];
        (weapon.AreaOfEffectRange, weapon.Knockback) = (4, 100);
        var digger = Find<CarEnemyDigger>();
        var ram = Find<CarEnemyRam>();
        Place(digger, new Vector3(0, 1.5f, 15));
        Place(ram, new Vector3(3, 1.5f, 15));
        digger.carHealth.Armor = 4;
        for (var i = 0; i < 100 && digger.carHealth.Health == 130; i++)
        {
            Host.Step();
        }

        Assert.Equal(124, digger.carHealth.Health);
        Assert.Equal(120, ram.carHealth.Health);
        Assert.True(digger.GetRigidbody().velocity.z > 50);
        Host.Run(10);
        Assert.InRange(Host.FindAll<BaseProjectile>().Count(), 1, 8);
    }

    [Fact]
    public void DeadEnemiesPayAndExplodeOnTheBeatAndTheDeadPlayerEndsTheGame()
    {
        Play();
        Host.Run(0.5f);
        var digger = Find<CarEnemyDigger>();
        Hit(digger.carHealth, 1000, Player);
        Assert.Equal(150, GameManager.Instance.funds);
        Assert.True(digger);
        Host.Run(2);
        Assert.False(digger);
        Assert.Contains(Host.FindAll<ParticleSystem>(), x => x.name == "Explosion(Clone)");

        Hit(Player.carHealth, 1000, Find<CarEnemyRam>());
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Game Over", Text("Message").text);
    }

    [Fact]
    public void HudShowsFundsTimeAndHealth()
    {
        Play();
        GameManager.Instance.currentLevelTime = 65;
        Hit(Player.carHealth, 25, Find<CarEnemyRam>());
        Host.Step();
        Assert.Equal("$50", Text("Funds").text);
        Assert.Equal("1:54", Text("Time").text);
        Assert.Equal(0.75f, Find<UnityEngine.UI.Slider>().value);
        GameManager.Instance.currentLevelTime = 200;
        Host.Step();
        Assert.Equal("0:00", Text("Time").text);
    }

    [Fact]
    public void PropsPayHealAndGoOnceOnAHardHit()
    {
        Play();
        var props = Host.FindAll<PropHit>().ToList();
        Assert.Equal(20, props.Count);
        Assert.All(props, x => Assert.True(Math.Abs(x.transform.position.x) <= 30 && x.transform.position.y == 0.5f));
        props.Skip(1).ToList().ForEach(x => x.transform.position = Vector3.one * 500);
        Host.Run(1);
        Player.carHealth.Health = 95;
        props[0].transform.position = Player.transform.position + Player.transform.forward * 4;
        Host.Run(0.5f);

        Assert.Equal(55, GameManager.Instance.funds);
        Assert.Equal(100, Player.carHealth.Health);
        Assert.True(props[0]);
        Host.Run(1);
        Assert.False(props[0]);
        Assert.Equal(55, GameManager.Instance.funds);
    }

    [Fact]
    public void ShopDealsSellsAndShuffles()
    {
        Play();
        GameManager.Instance.funds = 100;
        GameConsole.Instance.ParseCommand("shop");
        Host.Step();
        var shop = Find<ShopManager>();
        var cards = Host.FindAll<Card>().ToList();
        Assert.Equal(3, cards.Count);
        Assert.StartsWith("Base Stats:", shop.statsText.text);
        Assert.Equal(0, Time.timeScale);

        var card = cards.First(x => x.playerStats is PlayerStats);
        Assert.True(Host.Click(card.buyButton));
        Assert.Equal(100 - card.playerStats.Price, GameManager.Instance.funds);
        Assert.Equal(card.playerStats.name + "\n", StatsManager.Instance.GetStats());
        Host.Step();
        Assert.Equal(2, Host.FindAll<Card>().Count());

        var funds = GameManager.Instance.funds;
        Assert.True(Host.Click(shop.shuffleButton));
        Host.Step();
        Assert.Equal(funds - 15, GameManager.Instance.funds);
        Assert.Equal(16.5f, shop.shuffleCost, 3);
        Assert.All(Host.FindAll<Card>(), x => Assert.Equal(GameManager.Instance.funds > x.playerStats.Price, x.buyButton.interactable));
        Assert.Equal(3, Host.FindAll<Card>().Count());

        shop.CreateCard(card.playerStats);
        var owned = shop.cardsPanel.GetChild(0).GetComponent<Card>();
        Assert.False(owned.buyButton.interactable);
        GameManager.Instance.funds = 1000;
        shop.BuyCard(Host.FindAll<Card>().First(x => x != owned));
        Assert.False(owned.buyButton.interactable);
        Host.Click(Button("Close"));
        Assert.False(shop.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void StatsApplyCardsInOrderThenBaseAndWeaponCardsAddTrailers()
    {
        Play();
        var stats = StatsManager.Instance;
        var first = ScriptableObject.CreateInstance<PlayerStats>();
        (first.name, first.MoveSpeed.value, first.Damage.value) = ("Add", 2, 2);
        var second = ScriptableObject.CreateInstance<PlayerStats>();
        (second.name, second.MoveSpeed.value, second.Damage.value) = ("Triple", 3, 3);
        second.MoveSpeed.type = second.Damage.type = Stat.Type.Multiply;
        stats.AddStat(first);
        stats.AddStat(second);
        Assert.Equal(16, Player.carControl.maxSpeed);
        Assert.Equal(16, Player.weaponController.weapons[0].Damage);
        Assert.Equal("Add\nTriple\n", stats.GetStats());

        var weaponCard = ScriptableObject.CreateInstance<WeaponStatCard>();
        weaponCard.WeaponPrefab = PlayerCarController.Instance.weaponPrefabs[0];
        stats.AddStat(weaponCard);
        var trailer = (CarTrailer)PlayerCarController.Instance.GetAllCarcontrollers()[1];
        Assert.Equal(16, trailer.weaponController.weapons.Single().Damage);
        Assert.Equal("Add\nTriple\n", stats.GetStats());
        Host.Step();
        Assert.Equal(16, trailer.carControl.maxSpeed);
        Assert.Equal(100, trailer.carHealth.Health);
    }

    [Fact]
    public void TrailersSpawnBehindJoinFollowAndRaiseTheCamera()
    {
        Play();
        Host.Run(1);
        var controller = PlayerCarController.Instance;
        controller.SpawnTrailer();
        controller.SpawnTrailer();
        var cars = controller.GetAllCarcontrollers();
        Assert.Equal(3, cars.Count);
        Assert.Same(Player, cars[0]);
        for (var i = 1; i < 3; i++)
        {
            Assert.True(Vector3.Distance(cars[i - 1].transform.position - cars[i - 1].transform.forward * 5, cars[i].transform.position) < 0.01f);
            Assert.Same(cars[i - 1].GetRigidbody(), cars[i].GetComponent<ConfigurableJoint>().connectedBody);
        }

        Host.Press(Scenes.Actions["Steering"], new Vector2(1, 0));
        Host.Run(3);
        Assert.True(cars[1].transform.forward.x > 0.3f);
        Assert.True(Vector3.Angle(cars[1].transform.forward, cars[0].transform.position - cars[1].transform.position) < 45);
        Assert.True(Find<CameraFollow>().transform.position.y > 23);
    }

    [Fact]
    public void GameStatesSetTimeCursorInputAndListenersAndPopBack()
    {
        Play();
        var paused = ScriptableObject.CreateInstance<GameStateScriptableObject>();
        Host.Set(paused, "cursorVisible", true);
        var heard = new List<bool>();
        paused.gameStateToggle.AddListener(heard.Add);
        var steering = Scenes.Actions["Steering"];
        Assert.True(steering.enabled);

        GameStateController.Instance.AddGameState(paused);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.False(steering.enabled);

        GameStateController.Instance.RemoveGameState(paused);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.True(steering.enabled);
        Assert.Equal(new[] { true, false }, heard);
    }

    [Fact]
    public void MusicLayersFollowTheClockIntensityPauseAndShop()
    {
        Play();
        var music = Find<musicManagerScript>();
        Assert.Equal(new[] { ("PlayScheduled", 1.02) }, music.drumslo.told.Select(x => (x.call, Math.Round(x.dspTime, 2))));
        Assert.Empty(music.drumshi.told);
        GameManager.Instance.currentLevelTime = 170;
        Host.Run(12);
        Assert.Single(music.drumshi.told);
        Assert.Single(music.basshi.told);
        Assert.Single(new[] { music.riser1, music.riser2 }.SelectMany(x => x.told), x => Math.Abs(x.dspTime - (music.lastTransition - music.riserPreStart)) < 1e-6);
        Assert.True(music.nextEventTime >= AudioSettings.dspTime);
        Assert.Equal(0, Math.IEEERemainder(music.nextEventTime - music.drumslo.told[0].dspTime, 60.0 / 140 * 4), 3);

        var drums = music.drumslo.told.Count;
        GameConsole.Instance.ParseCommand("shop");
        Host.Run(0.1f);
        Assert.Equal(drums, music.drumslo.told.Count);
        Assert.True(music.drumslo.mute);
        Assert.True(music.shopMusic.isPlaying && !music.shopMusic.mute);
        Assert.True(music.pauseMusic.isPlaying);
        Host.Click(Button("Close"));
        Host.Run(0.1f);
        Assert.False(music.drumslo.mute);
        Assert.True(music.shopMusic.mute);
        Assert.False(music.pauseMusic.isPlaying);
    }

    [Fact]
    public void ConsoleCollectsLogsAndRunsCommands()
    {
        Play();
        UnityEngine.Object.Instantiate(GameConsole.Instance);
        var logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        var console = GameConsole.Instance;
        console.ParseCommand("help");
        console.ParseCommand("nope 1");
        GameConsole.AddCommand("earn", typeof(GameManager).GetMethod(nameof(GameManager.AddFunds)), GameManager.Instance);
        console.ParseCommand("earn 25");
        Assert.Equal(new[] { "Commands: \nshop System.Action\n", "Incorrect Command! nope 1" }, logs);
        Assert.Equal(75, GameManager.Instance.funds);

        Debug.Log("twice");
        Debug.Log("twice");
        Debug.LogError("broken");
        Host.Press(Scenes.Actions["OpenConsole"], default);
        Host.Step();
        var buttons = Host.FindAll<LogButton>().ToDictionary(x => x.logName.text);
        Assert.Equal("2", buttons["twice"].amount.text);
        Assert.Equal(Color.white, buttons["twice"].logName.color);
        Assert.Equal(Color.red, buttons["broken"].amount.color);
        Host.Click(buttons["broken"].button);
        Assert.Contains(nameof(ConsoleCollectsLogsAndRunsCommands), Text("SelectedLog").text);

        Host.Click(Host.FindAll<CommandButton>().Single(x => x.text.text == "shop").button);
        Assert.True(Find<ShopManager>());
        Host.Release(Scenes.Actions["OpenConsole"]);
        Host.Press(Scenes.Actions["OpenConsole"], default);
        Host.Step();
        Assert.Empty(Host.FindAll<LogButton>());
    }

    [Fact]
    public void CameraEasesTowardThePlayer()
    {
        Play();
        var camera = Find<CameraFollow>().transform;
        var start = camera.position;
        Host.Step();
        var target = Player.transform.position + new Vector3(0, 20, -10);
        Assert.True(Vector3.Lerp(start, target, 0.125f) == camera.position);
        Host.Run(3);
        Assert.True(Vector3.Distance(camera.position, Player.transform.position + new Vector3(0, 20, -10)) < 2);
    }

    [Fact]
    public void DebugStatShowsNameAndValue()
    {
        var stat = new DebugStat("Speed", "10");
        stat.SetValue("12");
        Assert.Equal(new[] { "Speed: ", "12" }, stat.Children().Cast<Label>().Select(x => x.text));
        var made = new DebugStat.UxmlFactory().Create(new Bag { ["Name"] = "Armor", ["Value"] = "3" }, default);
        Assert.Equal(FlexDirection.Row, made.style.flexDirection);
        Assert.Equal(new[] { "Armor: ", "3" }, made.Children().Cast<Label>().Select(x => x.text));
    }

    private class Bag : Dictionary<string, string>, IUxmlAttributes
    {
        public bool TryGetAttributeValue(string attributeName, out string value) => TryGetValue(attributeName, out value);
    }

    [Fact]
    public void AimTurnsTheBonesTowardTheTargetAndBlendsOut()
    {
        var body = new GameObject("Body");
        var animator = body.AddComponent<Animator>();
        var spine = new GameObject("Spine");
        spine.transform.SetParent(body.transform);
        animator.SetBoneTransform(HumanBodyBones.Spine, spine.transform);
        var aim = new GameObject("Aim").transform;
        aim.SetParent(spine.transform);
        aim.localPosition = Vector3.forward;
        var aimer = body.AddComponent<AimKinametic>();
        Host.Set(aimer, "humanBones", new[] { new HumanBone { bone = HumanBodyBones.Spine } });
        aimer.OverideWeight(0);
        var target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 10);

        aimer.SetAimTarget(target, aim, Vector3.zero);
        Host.Run(1);
        Assert.True(Vector3.Angle(aim.forward, target.position - aim.position) < 1);
        aimer.OverideAimTarget(new Vector3(-10, 0, 10));
        Host.Step();
        Assert.True(Vector3.Angle(aim.forward, new Vector3(-10, 0, 10) - aim.position) < 5);

        aimer.UnSetAimTarget();
        Host.Run(1);
        var forward = aim.forward;
        target.position = new Vector3(0, 10, 0);
        Host.Run(0.5f);
        Assert.True(forward == aim.forward);
    }

    [Fact]
    public void WheelModelCopiesTheColliderPose()
    {
        var wheel = new GameObject("Wheel");
        wheel.AddComponent<WheelCollider>();
        var control = wheel.AddComponent<WheelControl>();
        control.wheelModel = new GameObject("Model").transform;
        wheel.transform.position = new Vector3(1, 2, 3);
        wheel.transform.rotation = Quaternion.Euler(0, 30, 0);
        Host.Step();
        Assert.True(control.wheelModel.position == wheel.transform.position);
        Assert.Equal(wheel.transform.rotation, control.wheelModel.rotation);
    }

    [Fact]
    public void ScriptReferencesCloneAndResolveTypes()
    {
        var reference = new ScriptReference<Spell>();
        Assert.Null(reference.GetInstance());
        var spell = new Spell { power = 3 };
        Host.Set(reference, "script", spell);
        Assert.Same(spell, reference.GetReference());
        var clone = reference.GetInstance();
        Assert.NotSame(spell, clone);
        Assert.Equal(3, clone.power);

        Assert.Equal(typeof(GameManager), ScriptReferenceHelper.GetScriptType(new TextAsset("// a class GameManager\npublic class StatsManager {}")));
        Assert.Null(ScriptReferenceHelper.GetScriptType(new TextAsset("class Nowhere {}")));
        Assert.Null(ScriptReferenceHelper.GetScriptType(null));
    }

    public class Spell : ICloneable
    {
        public int power;

        public object Clone() => MemberwiseClone();

        [Description("cast")]
        public int Level { get; set; }

        [Description("cast")]
        public static int Cast(int power, string word) => power;

        [Description("charge")]
        public void Charge(InputAction.CallbackContext context)
        {
        }

        [Description("echo")]
        public static void Echo<T>()
        {
        }
    }

    [Fact]
    public void ReflectionHelpersCloneFindAndMakeDelegates()
    {
        var stat = new Stat { value = 3, type = Stat.Type.Multiply };
        var copy = stat.DeepClone();
        Assert.NotSame(stat, copy);
        Assert.Equal((3f, Stat.Type.Multiply), (copy.value, copy.type));

        Assert.Equal(new[] { "Charge" }, typeof(Spell).GetMethodsOffType(typeof(InputAction.CallbackContext)).Select(x => x.Name));
        var methods = AttributeHelper.GetMethodAttributes<DescriptionAttribute>(typeof(Spell)).ToDictionary(x => x.Name);
        Assert.Equal(methods.Values, AttributeHelper.GetMethodAttributes<DescriptionAttribute>(typeof(Spell).Assembly).Where(x => x.DeclaringType == typeof(Spell)));
        Assert.Equal(3, ((Func<int, string, int>)AttributeHelper.CreateDelegate(methods["Cast"]))(3, "x"));
        Assert.IsType<Action<InputAction.CallbackContext>>(AttributeHelper.CreateDelegate(methods["Charge"], new Spell()));
        Assert.Throws<ArgumentNullException>(() => AttributeHelper.CreateDelegate(null));
        Assert.Throws<ArgumentException>(() => AttributeHelper.CreateDelegate(methods["Charge"]));
        Assert.Throws<ArgumentException>(() => AttributeHelper.CreateDelegate(methods["Echo"]));
        Assert.Null(AttributeHelper.CreateDelegate(methods["Cast"], new Spell()));
        Assert.Null(AttributeHelper.CreateDelegate(methods["Charge"], null));
        Assert.Equal("Level", AttributeHelper.GetPropertyAttributes<DescriptionAttribute>(typeof(Spell)).Single().Name);
    }
}
