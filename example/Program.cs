// The host program: does Unity's part for the game on the stand-in engine in stubs/. It builds the
// Boot and Main scenes out of the project's own classes, with the values an Inspector would hold,
// and plays them from typed input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DitzelGames.FastIK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Start()
    {
        Host.Reset();
        Host.Register("Boot", BuildBoot);
        Host.Register("Main", BuildMain);
        Host.Load("Boot");
        Host.Hold(new(), new string[0], new Vector3(960, 1080, 0));
    }

    static int Layer(string name) => LayerMask.NameToLayer(name);
    static int Mask(string name) => 1 << Layer(name);

    static GameObject Make(string name, float x, float y, float z, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(string name) where T : Component => Make(name, 0, 0, 0).AddComponent<T>();

    static void Box<T>(GameObject go, float x, float y, float z, bool trigger = false) where T : Collider
    {
        var collider = go.AddComponent<T>();
        collider.size = new Vector3(x, y, z);
        collider.isTrigger = trigger;
    }

    static void BuildBoot()
    {
        Add<GameHandler>("GameHandler").tempc = Make("Intro", 0, 0, 0);
    }

    static void BuildMain()
    {
        var ground = Make("Ground", 0, -0.5f, 0);
        ground.layer = Layer("Ground");
        Box<BoxCollider>(ground, 40, 1, 40);

        var player = Make("Player", 0, 1, -6, null, typeof(Rigidbody), typeof(Animator));
        player.layer = Layer("Unit");
        player.GetComponent<Rigidbody>().drag = 5;
        Box<BoxCollider>(player, 1, 2, 1);
        Make("GroundChecker", 0, -1, 0, player.transform);
        var p = player.AddComponent<Player>();
        p.Speed = 1150;
        p.JumpHeight = 1;
        p.pickUpRange = 1.5f;
        player.AddComponent<PlayerController>().Ground = Mask("Ground");
        player.AddComponent<RayCastGrounder>();

        var legs = player.AddComponent<IKLegsController>();
        legs.leftLegIdleTarget = Make("LeftLegIdle", -0.3f, -1, 0, player.transform).transform;
        legs.rightLegIdleTarget = Make("RightLegIdle", 0.3f, -1, 0, player.transform).transform;
        legs.leftLegTarget = Make("LeftFoot", -0.3f, 0, -6).transform;
        legs.rightLegTarget = Make("RightFoot", 0.3f, 0, -6).transform;

        GameObject Tool(string name)
        {
            var tool = Make(name, 0.4f, 0, 0.9f, player.transform);
            tool.layer = Layer("Crowbar");
            Box<BoxCollider>(tool, 0.3f, 0.3f, 1.2f, true);
            tool.AddComponent<CrowbarSound>().soundeffect = tool.AddComponent<AudioSource>();
            tool.SetActive(false);
            return tool;
        }
        p.crowbar = Tool("HeldCrowbar");
        p.axe = Tool("HeldAxe");
        p.rocketLauncher = Make("HeldRocketLauncher", 0.4f, 0, 0.5f, player.transform);
        p.rocketLauncher.SetActive(false);

        iksolveranim Arm(string side, float x, out Transform target)
        {
            var shoulder = Make(side + "Shoulder", x, 0.5f, 0, player.transform);
            var elbow = Make(side + "Elbow", 0, -0.4f, 0.1f, shoulder.transform);
            var hand = Make(side + "Hand", 0, -0.4f, 0.1f, elbow.transform);
            target = Make(side + "ArmTarget", x, 0, 0.6f, player.transform).transform;
            var ik = hand.AddComponent<iksolveranim>();
            ik.joints = new[] { shoulder, elbow, hand };
            ik.targ = target.gameObject;
            return ik;
        }
        p.leftArmFastIKFabric = Arm("Left", -0.6f, out p.leftArmTarget);
        p.rightArmFastIKFabric = Arm("Right", 0.6f, out p.rightArmTarget);

        var head = Make("Head", 0, 0.8f, 0, player.transform).AddComponent<RotateTowards>();
        head.unit = p;
        head.rotationSpeed = 3;

        p.pickupaudio = Add<AudioSource>("PickupSound");
        p.pickupComment = Add<Animator>("PickupComment");
        p.randomComments = new() { Add<Animator>("ColdComment"), Add<Animator>("WoodComment"), Add<Animator>("TiredComment") };

        var rocket = Make("Rocket", 0, 0, 0, null, typeof(Rigidbody));
        Box<BoxCollider>(rocket, 0.2f, 0.2f, 0.6f);
        var r = rocket.AddComponent<Rocket>();
        r.radius = 3;
        r.force = 500;
        r.smashableLayer = Mask("Smashable") | Mask("Burnable");
        r.explosion = Make("Explosion", 0, 0, 0, null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Host.Prefab(rocket);
        Host.Prefab(r.explosion.gameObject);
        p.projectile = rocket;

        var camera = Make("Main Camera", 0, 11, -14, null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(50, 0, 0);
        camera.AddComponent<CameraMovement>().player = p;

        var fire = Make("Fire", 0, 1, 0, null, typeof(ParticleSystem), typeof(Animator));
        Box<BoxCollider>(fire, 2, 2, 2, true);
        var f = fire.AddComponent<Fire>();
        f.fire = fire.GetComponent<ParticleSystem>();
        f.warningComment = Add<Animator>("WarningComment");
        f.satisfiedComment = Add<Animator>("SatisfiedComment");
        f.NpcScream = Add<AudioSource>("NpcScream");
        f.FireSound = Add<AudioSource>("FireSound");
        var bar = new GameObject("FireIntensity", typeof(RectTransform), typeof(Image));
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 20);
        f.fireintensity = bar.AddComponent<fireintensity>();
        f.fireintensity.color1 = new Color(1, 0.5f, 0);
        f.fireintensity.color2 = new Color(0.2f, 0.2f, 0.2f);

        var ui = Add<UI>("UI");
        ui.fuelText = Add<TextMeshProUGUI>("FuelText");
        ui.fuelText.text = "Fuel 60";
        ui.pickupHelpText = Add<TextMeshProUGUI>("PickupHelpText");
        ui.pickupHelpText.text = "Hold Jump by the wood to drag it into the fire";
        ui.score = Add<TextMeshProUGUI>("ScoreText");
        ui.gameOver = Make("GameOver", 0, 0, 0, null, typeof(Animator));
        Add<BurnableHandler>("BurnableHandler").burnableLayer = Mask("Burnable");

        foreach (var (tag, x, z) in new[] { ("Crowbar", 3f, -6f), ("Axe", -3f, -6f), ("RocketLauncher", 0f, -9f) })
        {
            var pickup = Make(tag, x, 0.5f, z);
            pickup.tag = tag;
            Box<BoxCollider>(pickup, 0.5f, 0.5f, 1.5f, true);
        }

        foreach (var (x, z) in new[] { (0.8f, -3.5f), (-1.5f, -3f), (4f, -1f), (-3f, -1f) })
        {
            var wood = Make("Wood", x, 0.25f, z, null, typeof(Rigidbody));
            wood.layer = Layer("Burnable");
            wood.tag = "Wood";
            wood.GetComponent<Rigidbody>().drag = 1;
            Box<MeshCollider>(wood, 0.5f, 0.5f, 1);
            wood.AddComponent<Burnable>();
        }

        foreach (var x in new[] { 6f, -6f })
        {
            var wall = Make("Wall", x, 1, -6, null, typeof(Rigidbody), typeof(HingeJoint));
            wall.layer = Layer("Smashable");
            wall.GetComponent<Rigidbody>().isKinematic = true;
            Box<BoxCollider>(wall, 0.3f, 2, 2);
            wall.AddComponent<Smashable>();
        }

        var npc = Make("Npc", -6, 1, 1.2f, null, typeof(Rigidbody));
        npc.tag = "Npc";
        npc.GetComponent<Rigidbody>().isKinematic = true;
        Box<BoxCollider>(npc, 1, 2, 1);
        npc.AddComponent<SampleSinMover>().Dir = new Vector3(6, 0, 0);

        Make("Spinner", 10, 1, 10).AddComponent<Spin>();
        Make("Rotator", 12, 1, 10).AddComponent<SampleRotator>();
        Make("Joint", 14, 1, 10).AddComponent<jointrotate>();
        Make("Looker", 10, 2, -10).AddComponent<FastIKLook>().Target = player.transform;
        var ragdoll = Make("Ragdoll", -10, 1, 10).AddComponent<Ragdoll>();
        ragdoll.active = true;
        ragdoll.connectedBones = new() { new() { bone = Make("Bone1", -10, 2, 10).transform }, new() { bone = Make("Bone2", -10, 0.5f, 10.5f).transform } };
        var follow = Make("Follower", 0, 4, -6).AddComponent<Follow>();
        follow.follow = player.transform;
        follow.offset = new Vector3(0, 3, 0);
        Make("Grounder", 8, 3, 8).AddComponent<RayCastGrounder>();
    }
}

public static class Program
{
    public static void Main()
    {
        Host.Echo = true;
        Scenes.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Play(line));
        }
    }

    /// <summary>
    /// Plays one line of input, `N [Axis=value ...] [Button-or-KeyCode ...] [mouse=x,y]` or `show`,
    /// and returns what the host prints after it. The mouse stays where it was last put.
    /// </summary>
    public static string Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith('#'))
        {
            return "";
        }
        if (words[0] == "show")
        {
            return string.Concat(Host.Objects.Select(g => $"  {g.name} {g.transform.position} {g.transform.rotation}\n"));
        }
        var axes = new Dictionary<string, float>();
        var keys = new List<string>();
        Vector3 mouse = Input.mousePosition;
        if (!int.TryParse(words[0], out int frames) || !words.Skip(1).All(word => Read(word, axes, keys, ref mouse)))
        {
            return $"cannot read: {line}\n";
        }
        Host.Hold(axes, keys, mouse);
        Host.Step(frames);
        return Status() + "\n";
    }

    // A word is Axis=value, mouse=x,y, or a button or key held.
    static bool Read(string word, Dictionary<string, float> axes, List<string> keys, ref Vector3 mouse)
    {
        string[] parts = word.Split('=');
        float[] numbers = parts.Length == 2 ? parts[1].Split(',').Select(n => float.TryParse(n, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray() : null;
        if (numbers == null)
        {
            keys.Add(word);
        }
        else if (parts[0] == "mouse" && numbers.Length == 2 && !numbers.Any(float.IsNaN))
        {
            mouse = new Vector3(numbers[0], numbers[1], 0);
        }
        else if (parts[0] != "mouse" && numbers.Length == 1 && !float.IsNaN(numbers[0]))
        {
            axes[parts[0]] = numbers[0];
        }
        else
        {
            return false;
        }
        return true;
    }

    static string Status()
    {
        var p = Player.Instance;
        var fire = Host.Objects.Select(g => g.GetComponent<Fire>()).FirstOrDefault(f => f);
        if (!p || !fire)
        {
            return $"[{Host.time:0.00}] intro";
        }
        string tool = p.hasCrowbar ? (p.axe.activeSelf ? "axe" : "crowbar") : p.hasRocketLauncher ? "rocket launcher" : "none";
        return $"[{Host.time:0.00}] player {p.transform.position} velocity {p.GetComponent<Rigidbody>().velocity} tool {tool} "
            + $"durability {p.itemDurability} dragging {(p.draggingBurnable ? p.draggingBurnable.gameObject.name : "none")} fuel {fire.currentFuel:0.0} score {fire.score:0}";
    }
}
