/*
 * Drives the game end to end: each test starts from the scenes that Scenes.Start builds, feeds
 * lines to Program.Play through Play, and then checks live state through Host.Objects, the static
 * Player.Instance and counts of matching lines in Host.Log. Each line opens with a number and may
 * add held inputs such as an axis value, a key name or a mouse position. Every test but the intro
 * one opens with "701", so the level has replaced the intro before anything else is played. Some
 * tests also set public fields or positions between lines to force a case that input alone would
 * not reach.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, played as the host plays it: the scenes that example/ builds, typed
/// input lines and the stand-in's frames; then the rules those jobs rest on. The engine's state is
/// static, so each test starts afresh and they run one at a time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so the scenes are rebuilt before
    /// every one.
    /// </summary>
    public JobTests() => Scenes.Start();

    static Player P => Player.Instance;
    static void Play(params string[] lines) => Array.ForEach(lines, line => Program.Play(line));
    /// <summary>
    /// First throws when nothing matches, so a missing object fails the test with an exception
    /// rather than giving null; with several matches it takes the first in Host.Objects order.
    /// </summary>
    static GameObject Named(string name) => Host.Objects.First(g => g.name == name);
    static T Find<T>() => Host.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);
    /// <summary>
    /// Counts log lines that contain the text anywhere, so the result is a running total over
    /// everything the test has played so far.
    /// </summary>
    static int Said(string text) => Host.Log.Count(line => line.Contains(text));
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) => Assert.InRange(Vector3.Distance(expected, actual), 0, tolerance);

    [Fact]
    public void Intro_gives_way_to_the_level_after_14_seconds()
    {
        // After "699" the intro is there and !P holds, because the implicit bool is false for a
        // null Player.Instance; two more later the intro is gone and the player exists, so the
        // switch falls between them.
        Play("699");
        Assert.True(Named("Intro") && !P);
        Play("2");
        Assert.DoesNotContain(Host.Objects, g => g.name == "Intro");
        Assert.True(P);
    }

    [Fact]
    public void Player_stays_put_moves_comes_to_rest_jumps_and_faces_the_mouse()
    {
        Play("701", "50");
        Near(new Vector3(0, 1, -6), P.transform.position);
        Play("20 Vertical=1");
        Assert.True(P.GetComponent<Rigidbody>().velocity.z > 3);
        Assert.True(P.GetComponent<Animator>().GetFloat("MoveDirection") > 0.5f);
        Play("60");
        Vector3 rest = P.transform.position;
        Play("100");
        Near(rest, P.transform.position);
        Assert.True(rest.z > -5);
        Play("5 Jump");
        Assert.True(P.transform.position.y > 1.2f);
        // The bound is the take-off speed √(2·9.81·JumpHeight) that just reaches JumpHeight under
        // Physics.gravity, so after five lines the body must still be rising, but no faster than
        // that.
        Assert.InRange(P.GetComponent<Rigidbody>().velocity.y, 0, Mathf.Sqrt(2 * 9.81f * P.JumpHeight));
        Play("60 mouse=1920,540");
        Assert.True(P.transform.forward.x > 0.9f);
    }

    [Fact]
    public void Walking_into_a_tool_picks_it_up_and_the_tool_takes_the_right_arm()
    {
        Play("701", "45 Horizontal=1");
        Assert.True(P.hasCrowbar && P.crowbar.activeSelf && !P.rightArmFastIKFabric.enabled);
        Assert.InRange(P.itemDurability, 100, 199);
        Assert.Equal(1, Said("PickupSound: sound"));
        Assert.Equal(1, Said("PickupComment: trigger run"));
        Assert.DoesNotContain(Host.Objects, g => g.tag == "Crowbar");
        Play("90 Horizontal=-1");
        Assert.True(P.hasCrowbar && P.axe.activeSelf && !P.crowbar.activeSelf);
    }

    [Fact]
    public void Four_crowbar_hits_turn_a_wall_into_wood_that_the_crowbar_pushes()
    {
        Play("701", "60 Horizontal=1 mouse=1920,540");
        var wall = Host.Objects.First(g => g.name == "Wall" && g.transform.position.x > 0);
        int durability = P.itemDurability;
        for (int swing = 0; swing < 10 && wall.GetComponent<Smashable>(); swing++)
        {
            // Before every swing the loss so far is at most 3, and after the loop it is exactly 4:
            // the wall breaks on the fourth hit, and each hit costs one durability.
            Assert.InRange(durability - P.itemDurability, 0, 3);
            Play("20 Horizontal=-1", "30 Horizontal=1");
        }
        Assert.Equal(4, durability - P.itemDurability);
        // Breaking swaps the Smashable for a Burnable, drops the HingeJoint and frees the
        // Rigidbody; the last swing then checks that the crowbar shoves it more than 0.5 along x.
        Assert.True(wall.GetComponent<Burnable>() && !wall.GetComponent<HingeJoint>() && !wall.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(LayerMask.NameToLayer("Burnable"), wall.layer);
        Assert.True(Said("HeldCrowbar: sound") > 0);
        float x = wall.transform.position.x;
        Play("20 Horizontal=-1", "30 Horizontal=1");
        Assert.True(wall.transform.position.x > x + 0.5f);
    }

    [Fact]
    public void One_rocket_turns_the_walls_in_its_blast_into_wood_and_pushes_them()
    {
        Play("701", "40 Vertical=-1", "40 Vertical=1", "10 mouse=0,540", "40", "40 Mouse0", "100 Mouse0");
        var wall = Host.Objects.First(g => g.name == "Wall" && g.transform.position.x < 0);
        Assert.Equal(LayerMask.NameToLayer("Burnable"), wall.layer);
        Assert.True(wall.GetComponent<Burnable>() && wall.transform.position.x < -6.1f);
        // Instantiate appends "(Clone)", so this expects exactly one spawned explosion from the
        // single rocket.
        Assert.Single(Host.Objects, g => g.name == "Explosion(Clone)");
        Assert.False(P.hasRocketLauncher || P.rocketLauncher.activeSelf);
    }

    [Fact]
    public void Jump_held_by_wood_drags_it_and_release_drops_it()
    {
        Play("701", "20 Vertical=1", "20", "5 Jump");
        Burnable wood = P.draggingBurnable;
        Assert.Equal(Named("Wood"), wood.gameObject);
        Assert.Equal(wood.GetRigidbody(), P.GetComponent<CharacterJoint>().connectedBody);
        float reach = Vector3.Distance(wood.transform.position, P.transform.position);
        Play("20 Jump Horizontal=-1");
        Assert.True(P.transform.position.x < -0.5f);
        // The distance measured right after grabbing must hold to two decimals while dragging,
        // since Joint.Hold pins the connected body at the offset it had when joined.
        Assert.Equal(reach, Vector3.Distance(wood.transform.position, P.transform.position), 2);
        Play("1");
        Assert.Null(P.draggingBurnable);
        Assert.Null(P.GetComponent<CharacterJoint>());
    }

    [Fact]
    public void Wood_in_the_fire_feeds_it_and_burns_away_while_fuel_and_its_displays_fall()
    {
        Play("701", "49");
        var fire = Find<Fire>();
        // One line burns 0.02 fuel (a restarted level shows 59.98 after one), so the 50 or so
        // level lines here take fuel from 60 to 59.
        Assert.Equal(59, fire.currentFuel, 2);
        // The intensity bar is 3 wide per unit of fuel, 177 at 59, and the animator's Fuel
        // parameter is fuel over 100, 0.59.
        Assert.Equal(3 * fire.currentFuel, Named("FireIntensity").GetComponent<RectTransform>().sizeDelta.x, 2);
        Assert.Equal(fire.currentFuel / 100, fire.animator.GetFloat("Fuel"), 4);
        Assert.Equal(1, Said("FuelText: text \"Fuel 59\""));
        Assert.Equal(1, Said("NpcScream: sound"));
        Play("20 Vertical=1", "20", "5 Jump");
        Burnable wood = P.draggingBurnable;
        Play("40 Jump Vertical=1");
        // Fuel plus score counts what the fire has been given: 60 at the start, 65 once this wood
        // is in, 70 after it has burned away and 90 after two more pieces, so each piece is worth
        // 10.
        Assert.Equal(65, fire.currentFuel + fire.score, 2);
        Assert.Equal(1, Said("FireSound: sound"));
        Assert.False(UI.Instance.pickupHelpText.gameObject.activeSelf);
        Assert.Equal(LayerMask.NameToLayer("Default"), wood.gameObject.layer);
        Play("300");
        Assert.False(wood);
        Assert.Equal(70, fire.currentFuel + fire.score, 2);
        foreach (var piece in Host.Objects.Where(g => g.name == "Wood").Take(2))
        {
            piece.transform.position = new Vector3(0, 0.5f, 0);
        }
        Play("300");
        Assert.Equal(90, fire.currentFuel + fire.score, 2);
    }

    [Fact]
    public void Fuel_below_zero_ends_the_game_and_R_restarts_the_level()
    {
        // At 0.02 a line, the 60 units of fuel run out within 3000 lines; game over sets timeScale
        // to 0 and shows a score of 60.
        Play("701", "3001");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("60", UI.Instance.score.text);
        Assert.True(Said("GameOver: trigger run") > 0);
        float fuel = Find<Fire>().currentFuel;
        Play("50");
        Assert.Equal(fuel, Find<Fire>().currentFuel);
        // R restarts; one line later time runs again, fuel is one step below 60, and the restart
        // has left a single Player object.
        Play("1 R", "1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(59.98f, Find<Fire>().currentFuel, 3);
        Assert.Single(Host.Objects, g => g.name == "Player");
    }

    [Fact]
    public void A_random_comment_plays_between_30_and_60_seconds()
    {
        Play("701");
        var comments = P.randomComments.Select(a => a.gameObject.name + ": trigger run").ToList();
        // 1499 lines bring no random comment and the next 1500 bring exactly one; the expected
        // text is built from each comment's object name, matching its "name: trigger run" log
        // line.
        Play("1499");
        Assert.Equal(0, comments.Sum(Said));
        Play("1500");
        Assert.Equal(1, comments.Sum(Said));
    }

    [Fact]
    public void Arms_reach_for_the_nearest_wood_in_front()
    {
        Play("701", "20 Vertical=1", "30 mouse=960,0");
        Assert.False(P.leftArmFastIKFabric.enabled || P.rightArmFastIKFabric.enabled);
        Play("30 mouse=960,1080");
        Assert.True(P.leftArmFastIKFabric.enabled && P.rightArmFastIKFabric.enabled);
        Near(Named("Wood").transform.position, P.leftArmTarget.position);
        Transform hand = P.leftArmFastIKFabric.transform, shoulder = Named("LeftShoulder").transform;
        // The hand must end more than 0.7 nearer the target than the shoulder is, which shows the
        // arm chain actually bent toward it.
        Assert.True(Vector3.Distance(hand.position, P.leftArmTarget.position) < Vector3.Distance(shoulder.position, P.leftArmTarget.position) - 0.7f);
    }

    [Fact]
    public void Legs_step_while_the_body_moves_and_stand_when_it_rests()
    {
        Play("701", "5");
        var legs = P.GetComponent<IKLegsController>();
        Near(legs.leftLegIdleTarget.position, legs.leftLegTarget.position);
        Play("30 Vertical=1");
        Assert.True(Math.Max(legs.leftLegTarget.position.z, legs.rightLegTarget.position.z) > -5.5f);
        Play("60");
        Near(legs.leftLegIdleTarget.position, legs.leftLegTarget.position);
        Near(legs.rightLegIdleTarget.position, legs.rightLegTarget.position);
    }

    [Fact]
    public void The_camera_eases_after_the_player_and_Follow_copies_its_position()
    {
        Play("701");
        Transform camera = Camera.main.transform;
        Vector3 offset = camera.position - P.transform.position;
        Play("20 Vertical=1");
        Assert.True((camera.position - P.transform.position).z < offset.z - 0.5f);
        Play("300");
        Near(P.transform.position + offset, camera.position);
        Near(P.transform.position + new Vector3(0, 3, 0), Named("Follower").transform.position, 0.001f);
    }

    [Fact]
    public void The_head_turns_toward_the_nearest_wood_or_the_mouse()
    {
        Play("701", "100");
        Transform head = Named("Head").transform;
        Assert.InRange(Vector3.Angle(head.forward, Named("Wood").transform.position - head.position), 0, 1);
        head.GetComponent<RotateTowards>().rotateTowardsMouse = true;
        Play("1");
        Assert.True(head.forward.x < -0.9f);
    }

    [Fact]
    public void Spinners_movers_looks_ragdoll_and_grounder_do_as_their_comments_say()
    {
        Play("701");
        Transform spin = Named("Spinner").transform, rotator = Named("Rotator").transform, joint = Named("Joint").transform;
        Transform looker = Named("Looker").transform, ragdoll = Named("Ragdoll").transform;
        Vector3 spinRight = spin.right, rotatorForward = rotator.forward, look = looker.forward, toPlayer = P.transform.position - looker.position;
        Play("50 Vertical=1");
        Assert.Equal(50, Vector3.Angle(spinRight, spin.right), 1);
        Assert.Equal(90, Vector3.Angle(rotatorForward, rotator.forward), 1);
        Assert.Equal(1, Vector3.Angle(Vector3.right, joint.right), 1);
        Assert.Equal(Vector3.Angle(toPlayer, P.transform.position - looker.position), Vector3.Angle(look, looker.forward), 1);
        Assert.Equal(-6 + 6 * Mathf.Sin(Time.timeSinceLevelLoad), Named("Npc").transform.position.x, 3);
        Near(new Vector3(8, 0, 8), Named("Grounder").GetComponent<RayCastGrounder>().groundPos, 0.001f);
        ragdoll.position += new Vector3(1, 0, 0);
        Play("1");
        Near(ragdoll.position + new Vector3(0, 1, 0), Named("Bone1").transform.position, 0.001f);
    }

    [Fact]
    public void Lookups_take_the_right_component_on_the_right_layer_only()
    {
        Play("701");
        GameObject wood = Named("Wood"), wall = Named("Wall"), player = Named("Player");
        Assert.True(Burnable.GetBurnable(wood, out Burnable burnable) && burnable == wood.GetComponent<Burnable>());
        Assert.True(Smashable.GetSmashable(wall, out Smashable smashable) && smashable == wall.GetComponent<Smashable>());
        Assert.True(Unit.GetUnit(player, out Unit unit) && unit == P);
        Assert.True(RayCastGrounder.GetComponent(player, out RayCastGrounder grounder) && grounder);
        Assert.False(RayCastGrounder.GetComponent(wood, out _));
        // The colliders are reversed, so the nearest wood is not simply the first in the array;
        // GetClosestTransform must pick it by distance, and it gives false for an empty array.
        var woods = Host.Objects.Where(g => g.name == "Wood").Select(g => g.GetComponent<Collider>()).Reverse().ToArray();
        Assert.True(BurnableHandler.GetClosestTransform(P.transform, woods, out Transform closest) && closest == wood.transform);
        Assert.False(BurnableHandler.GetClosestTransform(P.transform, new Collider[0], out _));
        // Moving the three objects to Default makes every lookup fail, so each lookup checks the
        // object's layer, not just its components.
        wood.layer = wall.layer = player.layer = LayerMask.NameToLayer("Default");
        Assert.False(Burnable.GetBurnable(wood, out _) || Smashable.GetSmashable(wall, out _) || Unit.GetUnit(player, out _));
    }

    [Fact]
    public void Fire_warns_once_at_30_and_is_satisfied_only_above_60()
    {
        Play("701");
        var fire = Find<Fire>();
        // Each row is (fuel set, warnings so far, satisfied so far), and one line then burns about
        // 0.02: 30.03 stays above 30; 30.01 drops below and warns; 10 does not warn again; 60.01
        // falls to 59.99 and is not satisfied; 61 satisfies once and not twice; 30 warns a second
        // time because fuel rose above 30 in between.
        foreach (var (fuel, warnings, satisfied) in new[] { (30.03f, 0, 0), (30.01f, 1, 0), (10f, 1, 0), (60.01f, 1, 0), (61f, 1, 1), (61f, 1, 1), (30f, 2, 1) })
        {
            fire.currentFuel = fuel;
            Play("1");
            Assert.Equal(warnings, Said("WarningComment: trigger run"));
            Assert.Equal(satisfied, Said("SatisfiedComment: trigger run"));
        }
    }

    [Fact]
    public void Wood_out_of_range_without_a_collider_behind_or_far_away_is_not_taken()
    {
        Play("701", "20 Vertical=1", "20");
        var wood = Named("Wood");
        Assert.True(P.GetPickableBurnable(out Burnable near) && near.gameObject == wood);
        P.pickUpRange = 0.1f;
        P.PickupBurnable();
        P.pickUpRange = 1.5f;
        Play("30 mouse=960,0");
        P.PickupBurnable();
        Assert.Null(P.draggingBurnable);
        Play("30 mouse=960,1080");
        // Destroy takes effect at the end of the frame, so one line is played before the check.
        UnityEngine.Object.Destroy(wood.GetComponent<Collider>());
        Play("1");
        Assert.False(P.GetPickableBurnable(out _));
        P.PickupBurnable();
        P.GetComponent<Rigidbody>().position = new Vector3(10, 1, -15);
        Play("1");
        Assert.False(P.GetClosestBurnable(out _));
        P.PickupBurnable();
        Assert.Null(P.draggingBurnable);
    }

    [Fact]
    public void Tools_go_at_zero_durability_but_the_rocket_launcher_stays()
    {
        Play("701", "45 Horizontal=1");
        // With one durability left, the next crowbar hit takes it to zero or below, and the tool
        // is lost.
        P.itemDurability = 1;
        Play("60 Horizontal=1 mouse=1920,540");
        Assert.True(P.itemDurability <= 0);
        Assert.False(P.hasCrowbar || P.crowbar.activeSelf || P.axe.activeSelf);
        P.PickupRocketLauncher(Named("RocketLauncher").GetComponent<Collider>());
        Play("10");
        Assert.True(P.hasRocketLauncher && P.rocketLauncher.activeSelf);
    }

    [Fact]
    public void Fire_consumes_nothing_off_the_burnable_layer()
    {
        Play("701");
        var wood = Named("Wood");
        // Wood on Default that is placed on the fire is left alone: the total stays at its
        // starting 60, the wood keeps its Rigidbody and full z scale, and no fire sound plays.
        wood.layer = LayerMask.NameToLayer("Default");
        wood.transform.position = new Vector3(0, 0.5f, 0);
        Play("100");
        var fire = Find<Fire>();
        Assert.Equal(60, fire.currentFuel + fire.score, 2);
        Assert.True(wood && wood.GetComponent<Rigidbody>() && wood.transform.localScale.z == 1);
        Assert.Equal(0, Said("FireSound"));
    }
}
