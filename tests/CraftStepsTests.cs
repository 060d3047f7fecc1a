/*
 * Extends the test Craft scene with the objects of craft steps 3-5 (boiling pot, drying wall,
 * drill) and with helpers that play those steps through touches that Host feeds frame by frame;
 * CraftStepsTests checks each step's timing, input rules and hand-over. Steps345 builds the pot
 * and its water, a strip prefab, twelve wall guides with matching slot triggers and the drill
 * prefab registered as a resource, then gives them to the level. AtStatus3 and Boil bring a scene
 * to the start of drying. DragOne uses Lift and MoveTo to fill the wall one slot at a time, while
 * the caller's filled array records which slots are taken.
 */
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Steps 3-5 of the craft scene: the pot (GY_Zhu) with its water, floor plane and the drying wall (GY_Shai)
/// under it, and the drill (GY_Zuan) with its prefab "GongYi/zuan".</summary>
public partial class Craft
{
    /// <summary>
    /// The step scripts and the water, kept so that tests can read them directly.
    /// </summary>
    public GY_Zhu zhu; public GY_Shai shai; public GY_Zuan zuan; public GameObject water;
    /// <summary>The wall's slot colliders in slot order (row-1)*3 + column-1; rows 1-2 take SHAI_1 pieces, rows 3-4 SHAI_2.</summary>
    public GameObject[] slots;

    static GameObject Model(string name, Transform parent, Material m, Vector3 local = default)
    {
        // A mesh-renderer object with a shared material.
        var g = Add<MeshRenderer>(name, parent, local).gameObject;
        g.GetComponent<MeshRenderer>().sharedMaterial = m;
        return g;
    }
    /// <summary>
    /// The shader is null; the name is what tests and stage lookups see.
    /// </summary>
    static Material Mat(string name) => new Material((Shader)null) { name = name };

    void Steps345()
    {
        var prefabs = new GameObject("prefabs").transform;
        // The prefab root is inactive, so the strip template under it never runs in the scene.
        prefabs.gameObject.SetActive(false);

        // The pot, at half scale so that the drained water and the wall are in view of the camera at z -12.
        zhu = Add<GY_Zhu>("zhu", null, new Vector3(0, 1, 0));
        zhu.transform.localScale = Vector3.one * 0.5f;
        zhu.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "water" };
        // The water sits low under the half-scale pot; the boiling test reads local y 0.95 after
        // the 4.1 s rise.
        water = Add<Transform>("water", zhu.transform, new Vector3(0, -3.5f, 14)).gameObject;
        Model("surface", water.transform, Mat("surface")); Model("depth", water.transform, Mat("depth"));
        zhu.waterObj = water;
        // GetChild(0) is surface, the first model added, so the point cache goes on the surface
        // mesh.
        zhu.mega_point_Cache = water.transform.GetChild(0).gameObject.AddComponent<MegaPointCache>();
        zhu.popPs = new[] { -0.5f, 0.5f }.Select(x =>
        {
            var p = Add<ParticleSystem>("pop", zhu.transform, new Vector3(x, 0, 10));
            p.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = Mat("pop");
            return p;
        }).ToArray();
        // A wide, flat box under the pot; its script is given the wall to work with.
        zhu.plane = Add<GY_ZhuPlane>("plane", zhu.transform, new Vector3(0, -5f, 10.16f)).gameObject;
        zhu.plane.AddComponent<BoxCollider>().size = new Vector3(20, 0.2f, 6);
        zhu.particleCollider = Add<Transform>("particleCollider", zhu.transform).gameObject;
        zhu.droppingCollider = Add<Transform>("droppingCollider", zhu.transform).gameObject;

        // A strip: a box with the stage models GY_TurnColor cross-fades, a kinematic body that the water carries.
        var strip = Add<GY_TurnColor>("strip", prefabs).gameObject;
        strip.AddComponent<BoxCollider>().size = new Vector3(1, 0.4f, 0.4f);
        // Kinematic with drag 4. The wall test checks that strips above a cleared bottom slot
        // become non-kinematic and fall.
        var body = strip.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.drag = 4;
        // Five stage models in this order; the drain-hold test expects kaipian inactive once a
        // strip is set to stage 3.
        foreach (var n in new[] { "kaipian", "zhu", "shai", "kong", "tuobian" }) Model(n, strip.transform, Mat(n));
        zhu.zpPrfab = strip;

        // The wall, at the strips' depth: twelve guides (its first children) and a trigger per slot, named by slot.
        shai = Add<GY_Shai>("shai", zhu.transform, new Vector3(0, -1, 10.16f));
        zhu.shaiObj = shai.gameObject;
        zhu.plane.GetComponent<GY_ZhuPlane>().zhuObj = shai.gameObject;
        Material left = Mat("guide1"), right = Mat("guide2"), trigger = Mat("slot");
        slots = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            // Three columns at x -1.2, 0, 1.2 and four rows at y -1.5, -0.9, -0.3, 0.3; for
            // example, i 4 is row 2, column 2, at (0, -0.9).
            var at = new Vector3((i % 3 - 1) * 1.2f, -1.5f + i / 3 * 0.6f, 0);
            // Guides 0-5 (rows 1-2) are tagged SHAI_1 and 6-11 SHAI_2; the tag is what tells a
            // piece which side it belongs to.
            Model("guide" + i, shai.transform, i < 6 ? left : right, at).tag = i < 6 ? "SHAI_1" : "SHAI_2";
            // The integer sum is computed before + "" turns it into a string, so slot i 0 is named
            // 11, i 4 is 22 and i 11 is 43. The wall offset is added, so each trigger sits exactly
            // on its guide.
            slots[i] = Model((i / 3 + 1) * 10 + i % 3 + 1 + "", zhu.transform, trigger, new Vector3(0, -1, 10.16f) + at);
            var box = slots[i].AddComponent<BoxCollider>();
            box.size = new Vector3(0.8f, 0.4f, 0.5f);
            box.isTrigger = true;
        }
        // The first six slots are the SHAI_1 side and the last six the SHAI_2 side, matching the
        // guide tags.
        shai.leftColliderObjs = slots.Take(6).ToArray();
        shai.rightColliderObjs = slots.Skip(6).ToArray();
        shai.cubeCollider = Add<Transform>("cubeCollider", zhu.transform).gameObject;
        shai.fine_sound = new AudioClip { name = "fine" };
        shai.fault_sound = new AudioClip { name = "fault" };
        // The pot stays off until the level starts boiling.
        zhu.gameObject.SetActive(false);

        // The drill: the prefab holds the frame (the bit and the handle, tagged zuan) and two more parts.
        var drill = new GameObject("zuanPrefab").transform;
        drill.SetParent(prefabs, false);
        // The frame sits 1 above the prefab root; the drilling test finds it lowered to 0 after
        // entry.
        var frame = Add<MeshRenderer>("frame", drill, new Vector3(0, 1, 0)).transform;
        Model("bit", frame, Mat("bit"));
        // The handle rests at local y 0.11, where a stroke let go midway must return; its box is
        // tagged zuan.
        Box(Model("handle", frame, Mat("handle"), new Vector3(0, 0.11f, 0)), new Vector3(0.6f, 0.3f, 0.3f), "zuan");
        Add<Transform>("part1", drill); Add<Transform>("part2", drill);
        // The drill step loads this object by path; the copy shows up as zuanPrefab(Clone) under
        // the step.
        Host.RegisterResource("GongYi/zuan", drill.gameObject);
        zuan = Add<GY_Zuan>("zuan", rig, new Vector3(0.05f, 0.34f, 9));
        zuan.progressBar = progress;
        zuan.zhuxue_Particle = Add<ParticleSystem>("dust", zuan.transform);
        // A rib replacer with two sets of models and an empty third set; the drill swaps them.
        var replace = Add<GY_ReplaceObject>("rib", zuan.transform);
        replace.objs1 = new[] { Model("a1", replace.transform, Mat("a")), Model("a2", replace.transform, Mat("a")) };
        replace.objs2 = new[] { Model("b1", replace.transform, Mat("b")), Model("b2", replace.transform, Mat("b")) };
        replace.objs3 = new GameObject[0];
        zuan.replaceObject = replace;
        zuan.gameObject.SetActive(false);

        level.zhu = zhu; level.shai = shai; level.zuanStep = zuan;
    }

    /// <summary>
    /// Direct children of the wall and the water named zhu or shai, which excludes the guides and
    /// the surface and depth models; the result is rebuilt on every read.
    /// </summary>
    public Transform[] Strips => shai.transform.Cast<Transform>().Concat(water.transform.Cast<Transform>()).Where(t => t.name == "zhu" || t.name == "shai").ToArray();

    /// <summary>The end of step 2 as the user leaves it: the grove gone, status 3, text 1 with its next button.</summary>
    public static Craft AtStatus3()
    {
        // One step runs before the grove is hidden and status 3 and text 1 are set by hand.
        var c = Build();
        Host.Step();
        c.grove.gameObject.SetActive(false);
        c.level.status = 3;
        c.text.showNextText(1);
        return c;
    }

    /// <summary>Next from status 3, then a 10 s hold until the strips are drying pieces (status 4).</summary>
    public void Boil()
    {
        next.onClick.Invoke();
        // 4.1 s for the water to rise, a 10.1 s hold to fill the bar at 0.1 per second, then 6.2 s
        // for the strips to drain onto the wall.
        Host.Seconds(4.1f);
        Host.TouchDown(0, new Vector2(540, 500));
        Host.Seconds(10.1f);
        Host.TouchUp(0);
        Host.Seconds(6.2f);
    }

    /// <summary>Drags a free piece as the user would: touches it where it is, lifts it, and drops it over a slot of its
    /// side in the lowest row that is open (or aside, away from the wall, when its side has none now).</summary>
    public void DragOne(bool[] filled)
    {
        // The lowest row not yet full, or 3 once rows 0-2 are full. With slots 0-2 filled, row 0
        // is skipped and open is 1.
        int open = Enumerable.Range(0, 4).First(r => r == 3 || !filled.Skip(r * 3).Take(3).All(f => f));
        // The first free slot on the piece's side in a row no higher than open, or -1. With open
        // 1, a SHAI_1 piece gets slot 3; a SHAI_2 piece (slots 6-11, rows 2-3) gets -1.
        int Slot(GameObject p) => Enumerable.Range(p.CompareTag("SHAI_1") ? 0 : 6, 6).Where(i => i / 3 <= open && !filled[i]).DefaultIfEmpty(-1).First();
        // OrderBy is stable and puts false first, so free pieces that have a slot now come first.
        var free = Strips.Where(t => t.GetComponent<QuickDragSelf>() != null).OrderBy(t => Slot(t.gameObject) < 0).ToArray();
        // A piece lying on top may be the one lifted, so the slot is worked out again for the
        // piece actually taken.
        var piece = Lift(free[0]);
        int slot = Slot(piece);
        // With no slot, the piece is dropped aside at (3, -1, 5), away from the wall.
        Vector3 target = slot < 0 ? new Vector3(3, -1, 5) : slots[slot].transform.position;
        MoveTo(piece.transform, target);
        Host.TouchUp(0); Host.Seconds(1.1f);
        // Marked only when a slot was used, so an aside drop leaves the count as it was.
        if (slot >= 0) filled[slot] = true;
    }

    /// <summary>Touches a piece where it is and starts dragging (another piece on top of it may be the one taken);
    /// returns the piece taken once the camera has come closer.</summary>
    public GameObject Lift(Transform piece)
    {
        Vector2 at = cam.WorldToScreenPoint(piece.position);
        Host.TouchDown(0, at); Host.Step();
        // A 30 px move after the down frame starts the drag; the 1.1 s wait lets the camera come
        // closer.
        Host.TouchMove(0, at + new Vector2(0, 30)); Host.Step();
        Host.Seconds(1.1f);
        // The null-conditional gives null for strips without the collider event, and null == true
        // is false, so only a touched strip matches.
        return Strips.Select(t => t.gameObject).First(g => g.GetComponent<GY_ZPColliderEvent>()?.touch == true);
    }

    /// <summary>Moves the held finger so that the dragged piece comes over target (x, y): the finger-to-piece map is
    /// measured with two moves.</summary>
    public void MoveTo(Transform piece, Vector3 target)
    {
        Vector2 f0 = cam.WorldToScreenPoint(piece.position);
        Host.TouchMove(0, f0); Host.Step();
        Vector3 p0 = piece.position;
        Host.TouchMove(0, f0 + new Vector2(100, 100)); Host.Step();
        // World movement per pixel on each axis, measured from a 100 px diagonal move.
        Vector3 k = (piece.position - p0) / 100;
        // If 100 px moved the piece 0.5 in x, k.x is 0.005, so reaching a target 1 unit to the
        // right needs 200 px. The map is taken as linear on each axis separately.
        Host.TouchMove(0, f0 + new Vector2((target.x - p0.x) / k.x, (target.y - p0.y) / k.y)); Host.Frames(4);
    }
}

/// <summary>Craft steps 3-5 (J25, J26, J27), each entered through the text's next button.</summary>
public class CraftStepsTests : GameTest
{
    /// <summary>
    /// The clip name on the music controller's audio source, or null when it has no clip.
    /// </summary>
    static string Sound() => BGMController.instance.GetComponent<AudioSource>().clip?.name;

    [Fact]
    public void Boiling_fills_while_held_drains_when_released_then_the_strips_become_drying_pieces()
    {
        var c = Craft.AtStatus3();
        c.next.onClick.Invoke();
        Assert.True(c.zhu.gameObject.activeSelf);
        Assert.Equal(12, c.Strips.Length);
        Host.Seconds(4.1f);
        // After the 4.1 s rise the water has reached local y 0.95, and the plane is active.
        Assert.Equal(0.95f, c.water.transform.localPosition.y, 3);
        Assert.True(c.zhu.plane.activeSelf);

        Host.TouchDown(0, new Vector2(540, 500));
        Host.Seconds(5f);
        // Half full after 5 s of holding: the fill runs at 0.1 per second.
        Assert.InRange(c.progress.pImage.fillAmount, 0.45f, 0.55f);
        Assert.True(c.zhu.GetComponent<AudioSource>().isPlaying);
        Host.TouchUp(0);
        // After 1.25 s without a touch, the bar's group is hidden and the boiling sound has
        // stopped.
        Host.Seconds(1.25f);
        Assert.Equal(0f, c.progress.GetComponent<CanvasGroup>().alpha);
        Assert.False(c.zhu.GetComponent<AudioSource>().isPlaying);

        Host.TouchDown(0, new Vector2(540, 500));
        Host.Seconds(0.1f);
        Assert.InRange(c.progress.pImage.fillAmount, 0.24f, 0.28f); // drained at twice the fill rate
        // 0.5 less 1.25 s of draining at 0.2 per second gives 0.25, plus 0.1 s of hold gives 0.26;
        // 7.2 s more gives 0.98, still locked, and 0.4 s more passes 1, so drying unlocks.
        Host.Seconds(7.2f);
        Assert.False(c.menu.items[(int)GY_MENU.Level_B.shai].interactable);
        Host.Seconds(0.4f);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.shai].interactable);
        Assert.True(c.Strips[0].GetChild(0).GetComponent<MeshRenderer>().material.GetColor("_RimColor").a > 0f);
        Host.TouchUp(0);
        Host.Seconds(3f);
        // After release the water is on its way down while status is still 3; text 3 and status 4
        // follow 3.1 s later.
        Assert.InRange(c.water.transform.localPosition.y, -3f, 0.5f);
        Assert.Equal(3, c.level.status);
        Host.Seconds(3.1f);
        Assert.True(c.text.texts[3].activeSelf);
        Assert.Equal(4, c.level.status);
        var strips = c.Strips;
        Assert.Equal(12, strips.Length);
        // All twelve strips are now drying pieces on the wall and can be dragged.
        Assert.All(strips, s => Assert.True(s.name == "shai" && s.parent == c.shai.transform && s.GetComponent<QuickDragSelf>() != null));
        float y = strips[0].position.y;
        Host.Seconds(0.3f);
        // The pieces fall toward the wall's bottom once they become drying pieces.
        Assert.True(strips[0].position.y < y);
    }

    [Fact]
    public void A_hold_during_the_drain_takes_over_alone_and_the_strip_given_its_colour_stage_plays_it()
    {
        var c = Craft.AtStatus3();
        c.next.onClick.Invoke();
        Host.Seconds(4.1f);
        // 9 s of holding gives 0.9; 0.5 s of draining brings it to 0.8; 2 s of the new hold fills
        // it, well within the 3.1 s.
        Host.TouchDown(0, new Vector2(540, 500)); Host.Seconds(9f);
        Host.TouchUp(0); Host.Seconds(0.5f);
        Host.TouchDown(0, new Vector2(540, 500));
        Host.Seconds(3.1f);
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.shai].interactable);
        Assert.False(DG.Tweening.DOTween.IsTweening("zhu_id")); // the drain let go of the bar
        Assert.False(c.Strips[11].Find("kaipian").gameObject.activeSelf); // createZhuPian set its stage 3
    }

    [Fact]
    public void A_cleared_bottom_slot_lets_every_row_above_it_fall()
    {
        var c = Craft.Build();
        Host.Step();
        c.Jump(GY_MENU.Level_B.shai);
        Host.Seconds(3.4f);
        var free = c.Strips.Where(t => t.GetComponent<QuickDragSelf>() != null).ToArray();
        // free[0] to free[6] are put up at slots 2 to 8: free[0] in the bottom row, the rest in
        // rows 2 and 3.
        for (int i = 2; i < 9; i++) c.shai.moveObjUp(free[i - 2].gameObject, i);
        Host.Seconds(1.5f);
        // 11 is the name Steps345 gives the bottom-left slot trigger (slot 0).
        c.shai.setStatusIndex(11, false);
        c.shai.dropDown();
        // The piece in the bottom row stays kinematic; the six above it fall.
        Assert.True(free[0].GetComponent<Rigidbody>().isKinematic);
        Assert.All(free.Skip(1).Take(6), t => Assert.False(t.GetComponent<Rigidbody>().isKinematic));
    }

    [Fact]
    public void Drying_takes_the_pieces_onto_the_wall_bottom_rows_first_then_hands_on_to_the_drill()
    {
        var c = Craft.AtStatus3();
        c.Boil();
        c.next.onClick.Invoke();
        Assert.Equal(4, c.level.status);

        // A piece over row 2 (SHAI_1) or 3 (SHAI_2) while row 1 is empty: it falls back with the fault sound.
        var piece = c.Lift(c.Strips[0]);
        // SHAI_1 pieces belong to slots 0-5 and SHAI_2 to 6-11, so slot 3 (row 2) or 6 (row 3) is
        // a legal side but a row above the empty row 1.
        int wrong = piece.CompareTag("SHAI_1") ? 3 : 6;
        // 9 - wrong is the first slot of the other side's range, the opposite row, which stays
        // hidden while this piece is held.
        Assert.True(c.slots[wrong].activeSelf && !c.slots[9 - wrong].activeSelf);
        // The matching guide is shown at 0.67 alpha while the piece is held.
        Assert.Equal(0.67f, c.shai.transform.GetChild(wrong).GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color").a, 2);
        c.MoveTo(piece.transform, c.slots[wrong].transform.position);
        Host.TouchUp(0); Host.Step();
        Assert.Equal("fault", Sound());
        // The rejected piece drops back within 0.6 s, and its slot trigger is hidden again.
        float y = piece.transform.position.y;
        Host.Seconds(0.6f);
        Assert.True(piece.transform.position.y < y);
        Assert.False(c.slots[wrong].activeSelf);

        var filled = new bool[12];
        // Forty drags bound the loop; aside drops cost a turn without filling a slot.
        for (int n = 0; n < 40 && !filled.All(f => f); n++) c.DragOne(filled);
        Assert.Equal("fine", Sound());
        // Every guide position has a strip within 0.001 of it, so each slot holds exactly one
        // piece.
        Assert.All(Enumerable.Range(0, 12), i => Assert.Contains(c.Strips, t => Vector3.Distance(t.localPosition, c.shai.transform.GetChild(i).localPosition) < 1e-3f));
        Assert.All(c.Strips, t => Assert.Null(t.GetComponent<QuickDragSelf>()));
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.zuan].interactable);
        // Status is still 4 after 6.5 s and turns to 5 within the next 1.5 s, when text 4 shows.
        Host.Seconds(6.5f);
        Assert.Equal(4, c.level.status);
        Host.Seconds(1.5f);
        Assert.True(c.text.texts[4].activeSelf);
        Assert.Equal(5, c.level.status);

        c.next.onClick.Invoke();
        Host.Seconds(2.1f);
        Assert.False(c.zhu.gameObject.activeSelf);
        Assert.True(c.zuan.gameObject.activeSelf);
        Assert.NotNull(c.zuan.transform.Find("zuanPrefab(Clone)"));
    }

    [Fact]
    public void Drilling_turns_the_bit_with_the_handle_until_done_then_hands_on_to_shaping()
    {
        var c = Craft.AtStatus3();
        c.Boil();
        c.next.onClick.Invoke();
        // The D key fills the wall at once, skipping the drags.
        Host.KeyDown(KeyCode.D); Host.Step(); Host.KeyUp(KeyCode.D); // the wall's fill key
        Host.Seconds(1.1f);
        Assert.Equal(5, c.level.status);
        c.next.onClick.Invoke();
        Host.Seconds(3.6f);
        var frame = c.zuan.transform.Find("zuanPrefab(Clone)/frame");
        Transform bit = frame.GetChild(0), handle = frame.GetChild(1);
        // After 3.6 s the frame has come down from its prefab height of 1 to 0.
        Assert.Equal(0f, frame.localPosition.y, 3);
        var turn = bit.localRotation;
        Host.Seconds(0.3f);
        // The bit turns on its own before any touch.
        Assert.True(Quaternion.Angle(turn, bit.localRotation) > 1f); // the drill demonstrates
        Host.Seconds(4.4f);

        Vector2 at = c.cam.WorldToScreenPoint(handle.position);
        Host.TouchDown(0, at); Host.Step();
        turn = bit.localRotation;
        // 400 px of downward drag on the handle lowers it below 0 and turns the bit more than 90
        // degrees, with dust and partial progress.
        for (int i = 0; i < 40; i++) { at.y -= 10; Host.TouchMove(0, at); Host.Step(); }
        Assert.True(handle.localPosition.y < 0f);
        Assert.True(Quaternion.Angle(turn, bit.localRotation) > 90f);
        Assert.True(c.zuan.zhuxue_Particle.emission.enabled);
        Assert.InRange(c.progress.pImage.fillAmount, 0.1f, 0.5f);
        for (int i = 0; i < 300 && !c.menu.items[(int)GY_MENU.Level_B.zao_xing].interactable; i++)
        {
            // i / 50 alternates every 50 frames, so the handle strokes 500 px down, then 500 px
            // up, until shaping unlocks or 300 frames pass.
            at.y += i / 50 % 2 == 0 ? 10 : -10;
            Host.TouchMove(0, at); Host.Step();
        }
        Assert.True(c.menu.items[(int)GY_MENU.Level_B.zao_xing].interactable);
        Assert.True(frame.GetComponent<MeshRenderer>().material.GetColor("_RimColor").a > 0f);
        Host.TouchUp(0);
        Host.Seconds(1.1f);
        Assert.True(c.text.texts[5].activeSelf);
        Assert.Equal(7, c.level.status);

        c.next.onClick.Invoke();
        // Next from status 7 sets status 8 at once; the drill object is destroyed 2.1 s later.
        Assert.Equal(8, c.level.status);
        Host.Seconds(2.1f);
        Assert.False(c.zuan.gameObject.activeSelf);
        Assert.True(frame == null);
    }

    [Fact]
    public void Menu_jumps_start_drying_or_drilling_at_once_and_reset_the_step_left()
    {
        var c = Craft.Build();
        Host.Step();
        c.menu.unlock(GY_MENU.Level_B.shai);
        // Jumping to drying sets status 4 without waiting and skips the boil.
        c.menu.items[(int)GY_MENU.Level_B.shai].onClick.Invoke();
        Assert.Equal(4, c.level.status);
        Host.Seconds(2.1f);
        Assert.Equal(0.95f, c.water.transform.localPosition.y, 3);
        Assert.All(c.Strips, s => Assert.True(s.name == "shai" && s.parent == c.shai.transform));
        Host.Seconds(1.3f);
        // Two strips without a drag component are the pieces placed for the user; they sit on
        // guides 0 and 1.
        var up = c.Strips.Where(t => t.GetComponent<QuickDragSelf>() == null).ToArray(); // two SHAI_1 pieces put up for the user
        Assert.Equal(2, up.Length);
        Assert.All(new[] { 0, 1 }, i => Assert.Contains(up, t => Vector3.Distance(t.localPosition, c.shai.transform.GetChild(i).localPosition) < 1e-3f));

        c.menu.unlock(GY_MENU.Level_B.zuan);
        c.menu.items[(int)GY_MENU.Level_B.zuan].onClick.Invoke();
        Assert.False(c.zhu.gameObject.activeSelf);
        Assert.Equal(5, c.level.status);
        Assert.True(c.zuan.gameObject.activeSelf);
        Host.Step();
        // One frame after the jump to drilling, no strips remain on the wall or in the water.
        Assert.Empty(c.Strips);

        c.menu.unlock(GY_MENU.Level_B.zhu);
        c.menu.items[(int)GY_MENU.Level_B.zhu].onClick.Invoke();
        Assert.False(c.zuan.gameObject.activeSelf);
        Assert.Equal(3, c.level.status);
        Host.Seconds(2f);
        // Jumping back to boiling removes the drill copy and rebuilds all twelve strips.
        Assert.Null(c.zuan.transform.Find("zuanPrefab(Clone)"));
        Assert.InRange(c.water.transform.localPosition.y, -2f, 0f); // rising again
        Assert.Equal(12, c.Strips.Length);
    }

    [Fact]
    public void Touches_on_the_UI_or_while_the_water_rises_do_not_boil_and_a_drill_stroke_let_go_midway_winds_back()
    {
        Image panel = null;
        // The build hook adds a hidden 4000 x 4000 image that covers the whole canvas once it is
        // shown.
        var c = Craft.Build(k =>
        {
            panel = new GameObject("panel").AddComponent<Image>();
            panel.transform.SetParent(k.canvas, false);
            panel.rectTransform.sizeDelta = new Vector2(4000, 4000);
            panel.gameObject.SetActive(false);
        });
        Host.Step();
        c.menu.unlock(GY_MENU.Level_B.zhu);
        c.menu.items[(int)GY_MENU.Level_B.zhu].onClick.Invoke();
        // A hold during the 4.1 s rise shows no bar.
        Host.TouchDown(0, new Vector2(540, 500));
        Host.Seconds(2f);
        Assert.Equal(0f, c.progress.GetComponent<CanvasGroup>().alpha); // the water is still rising
        Host.TouchUp(0);
        // 2.2 s more brings the total past the rise before the panel is shown.
        Host.Seconds(2.2f);
        panel.gameObject.SetActive(true);
        // With the panel up, the press only logs "Touched the UI" and leaves the bar empty.
        Host.TouchDown(0, new Vector2(540, 500));
        Host.Seconds(2f);
        Assert.True(Logged("Touched the UI"));
        Assert.Equal(0f, c.progress.pImage.fillAmount);
        Host.TouchUp(0);
        panel.gameObject.SetActive(false);

        c.menu.unlock(GY_MENU.Level_B.zuan);
        c.menu.items[(int)GY_MENU.Level_B.zuan].onClick.Invoke();
        Host.Seconds(8f);
        var frame = c.zuan.transform.Find("zuanPrefab(Clone)/frame");
        Transform bit = frame.GetChild(0), handle = frame.GetChild(1);
        var rest = bit.localRotation;
        Vector2 at = c.cam.WorldToScreenPoint(handle.position);
        Host.TouchDown(0, at); Host.Step();
        // 200 px of downward drag turns the bit over 45 degrees; after release the handle returns
        // to its rest height of 0.11 and the bit to its rest rotation.
        for (int i = 0; i < 20; i++) { at.y -= 10; Host.TouchMove(0, at); Host.Step(); }
        Assert.True(Quaternion.Angle(rest, bit.localRotation) > 45f);
        Host.TouchUp(0);
        Host.Seconds(1.1f);
        Assert.Equal(0.11f, handle.localPosition.y, 3);
        Assert.True(Quaternion.Angle(rest, bit.localRotation) < 0.5f);
    }
}
