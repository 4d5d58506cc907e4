// The small world pieces of the game scene — a TV, a passer-by whose look comes from the randomisers and whose
// name bubble shows on hover, a prop moving along waypoints, the head bob and the camera crop, PC/mobile objects, and a
// debug panel (internet check, sign-in info; the promo image is in the mobile build's main menu); the effects that remove themselves after a while.
using PedestrianSystem;
using StarterAssets;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// Builds the lounge area of the game scene around PresentationArea and exposes the main
    /// components it creates through these static properties. BuildPresentation works in a fixed
    /// order: the TV, the passer-by, the waypoint van, the camera bob and crop, the PC/mobile hint
    /// switch, the mobile balancing manager, the self-removing effects and then the debug panel. It
    /// reads GameScene state built elsewhere (World, Canvas, PlayerBody, Player, FarmLand and
    /// FarmLand2), so it must run after those exist. Two of its results are also stored in
    /// GameManager fields.
    /// </summary>
    public static readonly Vector3 PresentationArea = new Vector3(60f, 0f, 60f);
    public static MonitorScreenScript Tv { get; private set; }
    public static NPCHoverScript PasserBy { get; private set; }
    public static LTWaypointMovement WaypointProp { get; private set; }
    public static HeadBob CameraBob { get; private set; }
    public static GameObject DebugPanel { get; private set; }

    static partial void BuildPresentation()
    {
        var area = Kit.Obj("Lounge", World, PresentationArea).transform;

        var tv = Kit.Obj("TV", area, new Vector3(0f, 1.5f, 0f));
        // The TV uses the same layer as pickable items but its own tag, and the collider below
        // gives it a thin 1.2 x 0.8 m panel body.
        tv.layer = Scenes.PickablesLayer;
        tv.tag = "InteractableRaycast";
        Kit.Add<BoxCollider>(tv, b => b.size = new Vector3(1.2f, 0.8f, 0.1f));
        var screen = Kit.Make<MeshRenderer>("Screen", tv.transform);
        // The order of these materials matters: screenMatIdx = 1 below points at the second entry,
        // TvScreen, so the two must be kept in step.
        screen.sharedMaterials = new[] { Kit.Material("TvFrame"), Kit.Material("TvScreen") };
        Tv = Kit.Add<MonitorScreenScript>(tv, m =>
        {
            m.interactionNameEn = "Turn the TV on / off";
            m.interactionNameId = "Nyalakan / matikan TV";
            m.typeInteraction = TypeOfInteraction.InteractItem;
            m.audioSource = tv.AddComponent<AudioSource>();
            m.mesh = screen;
            m.screenMatIdx = 1;
            m.imgChangeDur = 5f;
            m.offSprite = Kit.Sprite("TvOff");
            m.wallpapers = new[] { Kit.Sprite("Wallpaper1"), Kit.Sprite("Wallpaper2"), Kit.Sprite("Wallpaper3") };
            m.clips = new[] { Kit.Clip("tvOn"), Kit.Clip("tvOff") };
        });

        BuildPasserBy(area);

        // A delivery van driving round three points, built inactive so that its OnEnable sees the waypoints.
        var van = Kit.Obj("DeliveryVan", area, new Vector3(0f, 0f, 10f));
        van.SetActive(false);
        // VanPoint0 sits on the van's own start position, and the other two points are turned by
        // VanPoint. The legs take 2, 2 and 4 seconds, and only the last one sets
        // alsoRotateToTarget to false.
        WaypointProp = Kit.Add<LTWaypointMovement>(van, w => w.waypoints = new[]
        {
            new Waypoint { target = Kit.Obj("VanPoint0", area, new Vector3(0f, 0f, 10f)).transform, duration = 2f },
            new Waypoint { target = VanPoint("VanPoint1", area, new Vector3(10f, 0f, 10f), 90f), duration = 2f },
            new Waypoint { target = VanPoint("VanPoint2", area, new Vector3(10f, 0f, 20f), 180f), duration = 4f, alsoRotateToTarget = false },
        });
        van.SetActive(true);

        // The camera root hangs 1.6 m up on PlayerBody. HeadBob is handed three components fetched
        // from PlayerBody, and GetComponent yields null for any that PlayerBody lacks.
        CameraBob = Kit.Add<HeadBob>(Kit.Obj("PlayerCameraRoot", PlayerBody.transform, new Vector3(0f, 1.6f, 0f)), h =>
        {
            h.controller = PlayerBody.GetComponent<CharacterController>();
            h.input = PlayerBody.GetComponent<StarterAssetsInputs>();
            h._fpsController = PlayerBody.GetComponent<FirstPersonController>();
            h.sprintBobbingAmount = 0.08f;
        });
        Player.gameObject.AddComponent<CameraCrop>();

        var mobileHints = Kit.Ui("MobileJoystickHint", Canvas);
        var pcHints = Kit.Ui("PCKeyHints", Canvas, false);
        // The activator gets one list of objects per platform: the joystick hint for mobile and
        // the key hints for PC.
        Kit.Add<MobilePCGameObjectActivator>(Kit.Obj("MobilePCActivator"), a =>
        {
            a.activeOnMobile = new[] { mobileHints };
            a.activeOnPC = new[] { pcHints };
        });
        // The manager is given a new PedestrianSystemManager under World and is stored on
        // GameManager, where other code can reach it.
        GameManager.mobileBalancingManager = Kit.Add<MobileBalancingManager>(Kit.Obj("MobileBalancingManager"), m =>
            m.pedestrianSystems = new[] { Kit.Make<PedestrianSystemManager>("PedestrianSystem", World) });

        // The punch effects remove themselves; the farm's particles switch themselves off after playing.
        foreach (var effect in new[] { Player.hitEffect, Player.hitEffectOnePunch })
            Kit.Add<DelayedDestroy>(effect, d => { d.isDestroy = true; d.duration = 1f; });
        // Each plot of both land groups has three particle objects (plant, water and harvest), and
        // each gets a 1.5 s DelayedDestroy. Unlike the punch effects above, isDestroy is left
        // unset here.
        foreach (var group in new[] { FarmLand, FarmLand2 })
            foreach (var plot in group.landGroupDatas)
                foreach (var particle in new[] { plot.landSystem.tanamParticle, plot.landSystem.siramParticle, plot.landSystem.panenParticle })
                    Kit.Add<DelayedDestroy>(particle.gameObject, d => d.duration = 1.5f);

        BuildDebugPanel();
    }

    /// <summary>
    /// Makes a waypoint marker turned about the vertical axis by yaw degrees; for example, yaw 90
    /// gives Quaternion.Euler(0, 90, 0), which faces +x.
    /// </summary>
    static Transform VanPoint(string name, Transform parent, Vector3 at, float yaw)
    {
        var t = Kit.Obj(name, parent, at).transform;
        t.rotation = Quaternion.Euler(0f, yaw, 0f);
        return t;
    }

    // A passer-by: its hair style, skin, hair, shirt, trousers and shoes come from the randomisers; its name bubble fades in on hover.
    static void BuildPasserBy(Transform area)
    {
        // The colour pools hold two skin tones and two hair colours. The manager is stored on
        // GameManager.npcRandomColorManager.
        var colors = Kit.Make<RandomColorManager>("NPCRandomColorManager", null, r =>
        {
            r.skinColors = new[] { new Color(0.9f, 0.7f, 0.5f), new Color(0.6f, 0.4f, 0.3f) };
            r.hairColors = new[] { Color.black, new Color(0.4f, 0.2f, 0.1f) };
        });
        GameManager.npcRandomColorManager = colors;

        var npc = Kit.Obj("PasserBy", area, new Vector3(4f, 0f, 0f));
        npc.tag = "Hoverable";
        Kit.Add<BoxCollider>(npc, b => { b.size = new Vector3(0.6f, 1.8f, 0.6f); b.center = new Vector3(0f, 0.9f, 0f); });
        var body = Kit.Make<SkinnedMeshRenderer>("Body", npc.transform);
        body.sharedMaterials = new[] { Kit.Material("Skin"), Kit.Material("Shirt"), Kit.Material("Trousers"), Kit.Material("Belt") };
        var hair = Kit.Make<MeshRenderer>("Hair", npc.transform);
        var brows = Kit.Make<MeshRenderer>("Eyebrows", npc.transform);
        var shoes = Kit.Make<MeshRenderer>("Shoes", npc.transform);
        shoes.sharedMaterials = new[] { Kit.Material("ShoeLeft"), Kit.Material("ShoeRight") };

        // The randomisers address body material slots by index, in the order set above: 0 is skin,
        // 1 is shirt (custom colour and texture both apply to it), and 2 and 3, trousers and belt,
        // share one colour package.
        Kit.Add<MeshColorRandomizer>(body.gameObject, m => { m.type = ColorType.Skin; m.skinnedMesh = body; m.materialIndex = new[] { 0 }; });
        Kit.Add<MeshColorRandomizer>(body.gameObject, m =>
        {
            m.type = ColorType.Custom;
            m.customColors = new[] { Color.red, Color.green, Color.blue };
            m.skinnedMesh = body;
            m.materialIndex = new[] { 1 };
        });
        Kit.Add<MeshTextureRandomizer>(body.gameObject, m =>
        {
            m.textures = new[] { Kit.Texture("Batik"), Kit.Texture("Plaid") };
            m.skinnedMesh = body;
            m.materialIndex = new[] { 1 };
        });
        Kit.Add<MeshColorRandomizerPaketan>(body.gameObject, m =>
        {
            m.skinnedMesh = body;
            m.materialIndex = new[] { 2, 3 };
            // Each package holds two colours, one for each of the slots 2 and 3, so a package is
            // meant to fill both slots together.
            m.paketColors = new[]
            {
                new MeshColorRandomizerPaketan.ColorPaket { colors = new[] { Color.gray, Color.black } },
                new MeshColorRandomizerPaketan.ColorPaket { colors = new[] { Color.blue, Color.white } },
            };
        });
        // The hair randomiser is kept in a variable so the eyebrows' MeshColorFollower can
        // reference it.
        var hairColor = Kit.Add<MeshColorRandomizer>(hair.gameObject, m => { m.type = ColorType.Hair; m.mesh = hair; m.materialIndex = new[] { 0 }; });
        Kit.Add<MeshColorFollower>(brows.gameObject, f => { f.colorRandomizers = new[] { hairColor }; f.mesh = brows; f.materialIndex = new[] { 0 }; });
        Kit.Add<MaterialRandomizer>(shoes.gameObject, m =>
        {
            // Both shoe slots, left and right, are listed under one mesh entry and share one pool
            // of two materials.
            m.meshes = new[] { new MeshRandomizer { mesh = shoes, materialIndex = new[] { 0, 1 } } };
            m.randomMaterials = new[] { Kit.Material("Sneakers"), Kit.Material("Sandals") };
        });
        // Three empty children named after hair styles sit under HairStyles, with ChildRandomizer
        // placed on their parent.
        var styles = Kit.Obj("HairStyles", npc.transform);
        foreach (var style in new[] { "Short", "Long", "Cap" }) Kit.Obj(style, styles.transform);
        Kit.Add<ChildRandomizer>(styles);

        // The CanvasGroup gives the bubble an alpha value that the Alpha-type fades can drive. The
        // open and close animations are filled by name through Kit.Set.
        var bubble = Kit.Ui("NameBubble", npc.transform, false);
        bubble.AddComponent<CanvasGroup>();
        Kit.AddText("Name", bubble.transform, "Pak Budi");
        var anim = bubble.AddComponent<AnimationOpenClose>();
        Kit.Set(anim, "AnimOpen", Fade(0f, 1f));
        Kit.Set(anim, "AnimClose", Fade(1f, 0f));
        PasserBy = Kit.Add<NPCHoverScript>(npc, h =>
        {
            h.canvasAnim = anim;
            h.canvasStayDuration = 1f;
        });
    }

    /// <summary>
    /// Builds an alpha tween that carries its value in the x of a Vector3, with y and z left at
    /// zero. For example, Fade(0, 1) goes from 0 to 1 over 0.25 s.
    /// </summary>
    static LTAnimationData Fade(float from, float to) => new LTAnimationData
    {
        AnimationTypeEnum = AnimationType.Alpha,
        ValueFromUsedEnum = ValueUsed.Custom, ValueFrom = new Vector3(from, 0f, 0f),
        ValueToUsedEnum = ValueUsed.Custom, ValueTo = new Vector3(to, 0f, 0f),
        Duration = 0.25f
    };

    /// <summary>
    /// The panel holds an internet check (5 s timeout) that reports to its own text, a button that
    /// triggers that check, an InGameDebug text, and a list with vertical layout and two horizontal
    /// rows.
    /// </summary>
    static void BuildDebugPanel()
    {
        DebugPanel = Kit.Ui("DebugPanel", Canvas);
        var t = DebugPanel.transform;
        var checker = Kit.Add<InternetChecker>(DebugPanel, c =>
        {
            c.timeOut = 5f;
            c.myText = Kit.AddText("InternetStatus", t);
        });
        // AnimationClickDownAndUp is added to the new button and ShrinkAndGrow is called on it at
        // once.
        Kit.AddButton("CheckInternet", t, checker.CheckInet).gameObject.AddComponent<AnimationClickDownAndUp>().ShrinkAndGrow();
        Kit.Add<InGameDebug>(DebugPanel, d => d.mytext = Kit.AddText("DebugInfo", t));

        var list = Kit.Ui("DebugList", t);
        list.AddComponent<VerticalLayoutGroup>();
        list.AddComponent<ContentSizeFitter>();
        Kit.Ui("Row1", list.transform).AddComponent<HorizontalLayoutGroup>();
        // Unlike Row1, Row2 is created with false as the third Kit.Ui argument.
        Kit.Ui("Row2", list.transform, false).AddComponent<HorizontalLayoutGroup>();
        Kit.Add<ContentSizeFitterScript>(list);
    }
}
