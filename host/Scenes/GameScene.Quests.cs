// Quests and story — the quest list, the quest NPCs (the staff hired through their quests), the quest journal,
// the dialogue window, the story chapters and side quests with their cutscenes and quest executions, the repeatable-request
// NPC and the easter egg. The program plays the chapter-0/1 story (WithStory); tests build it inactive (StoryChapters), since a
// fresh save would begin the tutorial, which closes the cart and stops the clock for every other test, and switch it on themselves.
using System;
using System.Collections.Generic;
using BuildSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public static partial class GameScene
{
    /// <summary>
    /// Anchor for this part of the scene. The story chapters sit at it. The side quests sit 20 m
    /// along +x, at (20, 0, -40). The requester is 8 m to -x and the easter-egg box 12 m to -x,
    /// both 3 m along +z.
    /// </summary>
    public static readonly Vector3 QuestArea = new Vector3(0f, 0f, -40f);

    public static StoryReferenceManager StoryRefs { get; private set; }
    public static DialogueSceneInstance Dialogue { get; private set; }
    public static QuestJournal Journal { get; private set; }
    public static NPCQuestScript SatpamQuest { get; private set; }
    public static NPCQuestScript MusisiQuest { get; private set; }
    public static NPCQuestScript RobotQuest { get; private set; }
    public static RobotSideQuestSceneInstance RobotStory { get; private set; }
    public static MusisiSideQuestSceneInstance MusisiStory { get; private set; }
    public static GameObject StoryChapters { get; private set; }
    /// <summary>
    /// Read once, by the SetActive call at the end of BuildStoryChapters, so it must be set before
    /// BuildQuests runs; changing it afterwards does not switch StoryChapters.
    /// </summary>
    public static bool WithStory;
    public static StoryCh0SceneInstance Ch0 { get; private set; }
    public static StoryCh1SceneInstance Ch1 { get; private set; }
    public static NPCQuestScript Ch0Npc { get; private set; }
    public static NPCQuestScript Ch1Npc { get; private set; }
    public static RepeatableQuestNPC Requester { get; private set; }
    public static EasterEggNgasiBarangChecker EasterEgg { get; private set; }
    /// <summary>
    /// The five giveable items made at the start of BuildQuests. The give scripts, the requester's
    /// requests, the found items and the easter egg all refer to these same assets.
    /// </summary>
    public static BuildItem Pentungan, Senar, Baterai, Botol, Batu;
    // What the quest executions and the story leave in the scene, for the tests to see.
    public static GameObject RobotSign, RobotReward, MusisiStage, Ch1Marker;
    /// <summary>
    /// Targets of the teleport executions: the robot sign moves between SignDay and SignNight, the
    /// musician's stage between StageOpen and StageClosed, and the robot reward spawns under
    /// RewardSpot.
    /// </summary>
    public static Transform SignDay, SignNight, StageOpen, StageClosed, RewardSpot;
    /// <summary>
    /// Handed to Ch1 as the objects it switches on and off for its quest 8.
    /// </summary>
    public static GameObject[] Quest8On, Quest8Off;
    /// <summary>
    /// Counts the Musisi1 day/night starts that ran outside a cutscene; nothing in this scene reads
    /// it.
    /// </summary>
    public static int QuietDayNightCalls;

    /// <summary>
    /// Order matters. The items come first because the give scripts, the requester and the easter
    /// egg use them. StoryRefs.allStorySceneInstance is filled only after BuildStaffQuests and
    /// BuildStoryChapters, since Ch0, Ch1, RobotStory and MusisiStory are null until those run.
    /// </summary>
    static partial void BuildQuests()
    {
        // Only the baton carries the Pentungan flag as well as GiveableItem; the other four are
        // just GiveableItem.
        Pentungan = GiveItem("pentungan", "Baton", "Pentungan", EntityEnum.Pentungan | EntityEnum.GiveableItem);
        Senar = GiveItem("senar-gitar", "Guitar String", "Senar Gitar", EntityEnum.GiveableItem);
        Baterai = GiveItem("baterai-robot", "Robot Battery", "Baterai Robot", EntityEnum.GiveableItem);
        Botol = GiveItem("botol-bekas", "Used Bottle", "Botol Bekas", EntityEnum.GiveableItem);
        Batu = GiveItem("batu-aneh", "Strange Stone", "Batu Aneh", EntityEnum.GiveableItem);

        var satpamIcon = Icon("Satpam", "Pak Satpam");
        var musisiIcon = Icon("Musisi", "Bang Musisi");
        var robotIcon = Icon("Robot", "Robot");
        var baksoIcon = Icon("TukangBakso", "Pak Bakso");
        var bayuIcon = Icon("SgtBayu", "Sersan Bayu");
        // Quests chain through NextQuestID, and an empty string ends a chain: Satpam1 leads to
        // Satpam2, which ends; RobotDrink1 stands alone.
        var quests = new List<QuestNPC>
        {
            Quest("Satpam1", 1, "Satpam2", satpamIcon, "Knock out a thief", "Hajar satu maling"),
            Quest("Satpam2", 1, "", satpamIcon, "Bring the guard a baton", "Bawakan satpam pentungan"),
            Quest("RobotDrink1", 1, "", robotIcon, "Give the robot a battery", "Kasih robot baterai"),
        };
        // Musisi1 to Musisi5, each needing 2 progress. Musisi1 points to Musisi2 and so on, and
        // Musisi5 gets "" and ends the chain.
        for (int i = 1; i <= 5; i++)
            quests.Add(Quest("Musisi" + i, 2, i < 5 ? "Musisi" + (i + 1) : "", musisiIcon, "Bring guitar strings", "Bawakan senar gitar"));
        // story0-1 to story0-10. Only story0-3 needs 2 progress; the others need 1. Progress is
        // hidden from story0-4 on, and only story0-1 stays off the quest log (onLog is i != 1).
        for (int i = 1; i <= 10; i++)
            quests.Add(Quest("story0-" + i, i == 3 ? 2 : 1, i < 10 ? "story0-" + (i + 1) : "", baksoIcon, "Help Pak Bakso", "Bantu Pak Bakso", i >= 4, i != 1));
        // Story1-1 to Story1-9 all need 1 progress, all hide their progress, and all show on the
        // quest log; Story1-9 ends the chain.
        for (int i = 1; i <= 9; i++)
            quests.Add(Quest("Story1-" + i, 1, i < 9 ? "Story1-" + (i + 1) : "", bayuIcon, "Help Sergeant Bayu", "Bantu Sersan Bayu", true));
        // Stores the whole list, staff, side and story chains together, in the Quests object's
        // "_questNPCs" field by name.
        Kit.Set(Quests, "_questNPCs", quests.ToArray());

        Dialogue = Kit.Make<DialogueSceneInstance>("DialogueSceneInstance", Canvas, d =>
        {
            var window = Kit.Ui("DialogueWindow", d.transform, false);
            // The window's CanvasGroup is what the dialogue instance keeps as its window. The name
            // and line texts start empty.
            d._window = window.AddComponent<CanvasGroup>();
            d.characterNameTMP = Kit.AddText("CharacterName", window.transform, "", "");
            d.dialogueTMP = Kit.AddText("DialogueText", window.transform, "", "");
        });

        StoryRefs = Kit.Make<StoryReferenceManager>("StoryReferenceManager", null, s =>
        {
            s.crosshair = Player.crosshair.gameObject;
            s.mobileControl = Kit.Ui("MobileControl", Canvas, false);
            s.objectsToDeactivateDuringTimeline = new GameObject[0];
            s.pcSkipHint = Kit.Ui("PcSkipHint", Canvas, false);
            // The lambda reads Dialogue when the button is clicked, not when it is built, so it
            // calls whichever instance Dialogue holds at that moment.
            s.mobileSkipButton = Kit.AddButton("SkipDialogue", Canvas, () => Dialogue.TemporaryNextDialogue()).gameObject;
            s.partCompleteScreen = Kit.Ui("PartCompleteScreen", Canvas, false);
            s.partCompleteScreenDur = 2f;
        });

        BuildJournal();
        BuildStaffQuests();
        BuildStoryChapters();
        // Lists exactly the four story instances built by the two calls above; the repeatable
        // requester and the easter egg are not story instances.
        StoryRefs.allStorySceneInstance = new BaseStorySceneInstance[] { Ch0, Ch1, RobotStory, MusisiStory };
        StoryRefs.allChaptersStoryStuffParent = StoryChapters.transform;
        BuildRequester();
        BuildEasterEgg();
    }

    /// <summary>
    /// Makes the item asset under its id, with English and Indonesian names and a sprite of the
    /// same id. It builds its pickable prefab, tags the prefab with the given flags and appends the
    /// item to Data.buildItems. The asset has to exist before Pickable is called, because the
    /// prefab is given the item.
    /// </summary>
    static BuildItem GiveItem(string id, string en, string idName, EntityEnum flags)
    {
        var item = Kit.Asset<BuildItem>(id, b => { b.itemID = id; b.itemNameEn = en; b.itemNameId = idName; b.UiPicture = Kit.Sprite(id); });
        item.Prefab = Pickable(id, "Pickable", item);
        Kit.Add<EntityEnumFlag>(item.Prefab, f => f.EntityEnum = flags);
        Data.buildItems.Add(item);
        return item;
    }

    /// <summary>
    /// The NPC's display name is put in both slots of nameNPC, so it reads the same in either
    /// language.
    /// </summary>
    static NPCIconData Icon(string name, string npcName) => Kit.Asset<NPCIconData>(name + "Icon", d =>
    {
        d.iconNPC = Kit.Sprite(name);
        d.nameNPC = new[] { npcName, npcName };
    });

    /// <summary>
    /// Builds one chain link. Descriptions are stored as [English, Indonesian]. With hideProgress
    /// the pop-up texts are an empty pair; otherwise they read e.g. "Bring guitar strings: one
    /// more!". Every quest is shown on the log unless onLog is passed false.
    /// </summary>
    static QuestNPC Quest(string id, int max, string next, NPCIconData npc, string en, string idText, bool hideProgress = false, bool onLog = true) => new QuestNPC
    {
        QuestID = id, MaxProgress = max, NextQuestID = next, iconNPC = npc, IconQuest = Kit.Sprite(id),
        QuestDescriptions = new[] { en, idText },
        QuestPopUpText = hideProgress ? new[] { "", "" } : new[] { en + ": one more!", idText + ": tambah satu!" },
        hideProgress = hideProgress, showQuestOnQuestLog = onLog,
    };

    // The journal is an app of the tablet: it gets its Start when the tablet is first opened.
    static void BuildJournal()
    {
        var app = Kit.Ui("QuestApp", Tablet.transform, false);
        // The card prefab gets a RectTransform before its QuestCard is added and filled.
        var card = Kit.Prefab("QuestCard");
        card.AddComponent<RectTransform>();
        Kit.FillUi(Kit.Add<QuestCard>(card));
        Journal = Kit.FillUi(Kit.Add<QuestJournal>(app, j =>
        {
            j.questCardPrefab = card;
            j.questCardParent = Kit.Ui("Cards", app.transform).transform;
            // Two dividers under the card parent, active first and upcoming second.
            j.questCardDevider = new[] { Kit.Ui("ActiveDivider", j.questCardParent), Kit.Ui("UpcomingDivider", j.questCardParent) };
            j.dayNightSprite = new[] { Kit.Sprite("AnyTime") };
        }));
        // Closing the pop-up is wired to the journal's own ClosePopup, on a button inside its
        // pop-up panel.
        Kit.AddButton("CloseQuestPopup", Journal.popUpPanel.transform, Journal.ClosePopup);
        app.SetActive(true);
    }

    // A quest giver: the talk zone (F) with its OnTriggerEnterNPCQuest, the marker/progress canvas, and a body to aim at.
    static NPCQuestScript QuestGiver(GameObject npc, string storyID, string firstQuest, KaryawanScript staff)
    {
        // A solid 0.6 × 2 × 0.6 body raised 1 m, so it spans from the ground to 2 m for the
        // player's aim. The 1.5 m-wide trigger below is the talk zone around it.
        Kit.Add<BoxCollider>(Kit.Obj("Body", npc.transform), b => { b.center = new Vector3(0f, 1f, 0f); b.size = new Vector3(0.6f, 2f, 0.6f); });
        var trigger = Kit.Obj("QuestTrigger", npc.transform);
        Kit.Add<BoxCollider>(trigger, b => { b.isTrigger = true; b.center = new Vector3(0f, 1f, 0f); b.size = new Vector3(1.5f, 2f, 1.5f); });
        var talk = Kit.Add<OnTriggerEnterNPCQuest>(trigger, t => { t.interactionNameEn = "Talk"; t.interactionNameId = "Bicara"; });
        var canvas = Kit.FillUi(Kit.Add<NPCQuestCanvasScript>(Kit.Ui("QuestCanvas", npc.transform)));
        canvas.icon = new[] { Kit.AddImage("QuestIcon", canvas.transform) };
        var quest = Kit.Add<NPCQuestScript>(npc, q =>
        {
            q.storyID = storyID;
            q.startingQuestID = firstQuest;
            q.karyawanScript = staff;
            q.interactionTrigger = trigger;
            q.canvas = canvas;
        });
        // The talk zone and the quest script point at each other. This link can only be made here,
        // once the NPCQuestScript exists.
        talk.questScript = quest;
        // The controller also holds the quest script. Its tween and minimum-distance values are
        // the same for every quest giver built here.
        Kit.Add<NPCControllerScript>(npc, c => { c.questScript = quest; c.tweenToIdlePosDur = 0.3f; c.targetMinDist = 0.25f; });
        return quest;
    }

    /// <summary>
    /// A bare NPC: on InteractableNPCLayer, with a NavMeshAgent, Animator and AudioSource and no
    /// collider. QuestGiver or the caller adds the colliders.
    /// </summary>
    static GameObject Person(string name, Transform parent, Vector3 at)
    {
        var go = Kit.Obj(name, parent, at);
        go.layer = InteractableNPCLayer;
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>
    /// "%item%" in both interaction names is left for the give script to fill. With no items
    /// passed, as for the requester, buildItems is an empty array.
    /// </summary>
    static GenericGiveItemScript GiveTo(GameObject npc, params BuildItem[] items) => Kit.Add<GenericGiveItemScript>(npc, g =>
    {
        g.interactionNameEn = "Give %item%";
        g.interactionNameId = "Kasih %item%";
        g.buildItems = items;
    });

    /// <summary>
    /// Spots hang under World at a world position.
    /// </summary>
    static Transform Spot(string name, Vector3 at) => Kit.Obj(name, World, at).transform;

    /// <summary>
    /// One dialogue entry with the speaker's name in both language slots and the line as [English,
    /// Indonesian].
    /// </summary>
    static DialogueData Line(string who, string en, string id) => new DialogueData
    {
        Dialogue = new[] { new DialogueData.SingleDialogueData { CharacterName = new[] { who, who }, DialogueText = new StringLanguageData { Language = new[] { en, id } } } }
    };

    // A cutscene: the player and the NPCs go to their spots around `at`, then the lines play (duration -1: wait for F).
    static MultiNPCCutsceneStuff Cutscene(string questID, Vector3 at, NPCQuestScript[] npcs, params MultiNPCCutsceneDialogue[] lines)
    {
        // Worked layout for a cutscene at `at`. The player stands at `at` and ends 3 m behind it.
        // NPC i stands at at + (i, 0, 2) and ends at at + (i, 0, 4), so a second NPC would stand 1
        // m to the right. Spot names come from questID, so a start and a finish cutscene of the
        // same quest make same-named spots at different places.
        var c = new MultiNPCCutsceneStuff
        {
            questID = questID,
            playerCutscenePos = Spot(questID + "PlayerCutscene", at),
            playerDonePos = Spot(questID + "PlayerDone", at + new Vector3(0f, 0f, -3f)),
            NPCPositions = new MultiNPCCutscenePos[npcs.Length],
            dialogues = lines,
        };
        for (int i = 0; i < npcs.Length; i++)
            c.NPCPositions[i] = new MultiNPCCutscenePos
            {
                NPC = npcs[i].GetComponent<NPCControllerScript>(),
                cutscenePos = Spot(questID + "NpcCutscene" + i, at + new Vector3(i, 0f, 2f)),
                donePos = Spot(questID + "NpcDone" + i, at + new Vector3(i, 0f, 4f)),
                isQuestNPC = i == 0,
            };
        return c;
    }

    /// <summary>
    /// With talking left null, no NPC controller is marked as the speaker for that line.
    /// </summary>
    static MultiNPCCutsceneDialogue Say(string who, string en, string id, float duration, NPCControllerScript talking = null) =>
        new MultiNPCCutsceneDialogue { dialogueData = Line(who, en, id), duration = duration, talkingNPC = talking };

    /// <summary>
    /// Every execution list starts empty rather than null; callers replace only the ones they need.
    /// </summary>
    static QuestExecutions Exec(string questID) => new QuestExecutions
    {
        questID = questID,
        initializeQuest = new BaseQuestExecution[0], startQuest = new BaseQuestExecution[0], finishQuest = new BaseQuestExecution[0],
        onDayStartExecution = new BaseQuestExecution[0], onNightStartExecution = new BaseQuestExecution[0],
        persistentAfterFinishExecution = new BaseQuestExecution[0],
    };

    static GenericEventExecution Event(UnityAction action)
    {
        var e = new GenericEventExecution { genericEvent = new UnityEvent() };
        e.genericEvent.AddListener(action);
        return e;
    }

    /// <summary>
    /// With giveInteraction true the teleport also turns the give-item interaction on, as the
    /// chapter-1 initialisations use.
    /// </summary>
    static TeleportGameObjectExecution Teleport(Transform what, Transform to, bool giveInteraction = false) =>
        new TeleportGameObjectExecution { objectTeleported = what, teleportTo = to, activateGiveItemInteraction = giveInteraction };

    // The staff are hired through their quest chains (karyawanID is the chain's first quest, as NPCQuestScript.Initialize looks it up).
    static void BuildStaffQuests()
    {
        var g = GameManager;
        // The ID is each chain's first quest, matching the starting quest given to QuestGiver
        // below.
        g.satpamScript.karyawanID = "Satpam1";
        g.musisiScript.karyawanID = "Musisi1";
        g.robotDrinkScript.karyawanID = "RobotDrink1";

        // The baton give script is added first, so the GetComponent after QuestGiver finds it and
        // routes given batons to the guard's quest. The guard's storyID is empty: no story
        // instance drives his chain.
        GiveTo(g.satpamScript.gameObject, Pentungan);
        SatpamQuest = QuestGiver(g.satpamScript.gameObject, "", "Satpam1", g.satpamScript);
        g.satpamScript.GetComponent<GenericGiveItemScript>().WhenGiveItem.AddListener(SatpamQuest.TerimaGiveItem);

        RobotQuest = QuestGiver(g.robotDrinkScript.gameObject, "robot", "RobotDrink1", g.robotDrinkScript);
        // No GiveTo here: the robot's GenericGiveItemScript is read from the object as it already
        // is. RobotDrink1's start execution below makes it interactible and overrides its items
        // with the battery.
        var robotGive = g.robotDrinkScript.GetComponent<GenericGiveItemScript>();
        robotGive.WhenGiveItem.AddListener(RobotQuest.TerimaGiveItem);

        GiveTo(g.musisiScript.gameObject, Senar);
        MusisiQuest = QuestGiver(g.musisiScript.gameObject, "musisi", "Musisi1", g.musisiScript);
        g.musisiScript.GetComponent<GenericGiveItemScript>().WhenGiveItem.AddListener(MusisiQuest.TerimaGiveItem);

        // Root of both side quests, at QuestArea + (20, 0, 0) = (20, 0, -40).
        var side = Kit.Obj("SideQuests", World, QuestArea + new Vector3(20f, 0f, 0f)).transform;
        RobotSign = Kit.Obj("RobotQuestSign", side);
        // Hidden until RobotDrink1 initialises, which switches it on.
        RobotSign.SetActive(false);
        SignDay = Spot("RobotSignDay", side.position + new Vector3(1f, 0f, 0f));
        SignNight = Spot("RobotSignNight", side.position + new Vector3(-1f, 0f, 0f));
        RewardSpot = Spot("RobotRewardSpot", side.position + new Vector3(0f, 0f, 1f));
        RobotReward = Kit.Prefab("RobotReward");
        // One DayNightExecution object serves both the day-start and the night-start lists; it
        // chooses the day or night teleport itself.
        var dayNight = new DayNightExecution
        {
            dayExecution = new BaseQuestExecution[] { Teleport(RobotSign.transform, SignDay) },
            nightExecution = new BaseQuestExecution[] { Teleport(RobotSign.transform, SignNight) },
        };
        var robot1 = Exec("RobotDrink1");
        robot1.initializeQuest = new BaseQuestExecution[] { Event(() => RobotSign.SetActive(true)) };
        robot1.startQuest = new BaseQuestExecution[]
        {
            new GenericGiveItemChangeExecution { genericGiveItem = robotGive, isChangeIsInteractible = true, changeIsInteractible = true,
                isChangeOverrideBuildItem = true, buildItems = new[] { Baterai } },
        };
        // The reward is spawned attached under RewardSpot, raised 0.5 m.
        robot1.finishQuest = new BaseQuestExecution[] { new QuestInstantiateExecution { objectToSpawn = RobotReward, parent = RewardSpot, attachToParent = true, addedLocalPos = new Vector3(0f, 0.5f, 0f) } };
        robot1.onDayStartExecution = new BaseQuestExecution[] { dayNight };
        robot1.onNightStartExecution = new BaseQuestExecution[] { dayNight };
        RobotStory = Kit.Make<RobotSideQuestSceneInstance>("RobotSideQuest", side, s =>
        {
            s.storyID = "robot";
            s.questExecutions = new List<QuestExecutions> { robot1 };
            // The start cutscene is 6 m along +z from the side root and the finish cutscene 12 m.
            // The first start line waits for F and the second lasts 1.
            s.startingQuestMultiNPCCutscenes = new[] { Cutscene("RobotDrink1", side.position + new Vector3(0f, 0f, 6f), new[] { RobotQuest },
                Say("Robot", "BEEP. Battery low.", "BIP. Baterai lemah.", -1f),
                Say("Robot", "Please bring a battery.", "Tolong bawakan baterai.", 1f)) };
            s.finishQuestMultiNPCCutscenes = new[] { Cutscene("RobotDrink1", side.position + new Vector3(0f, 0f, 12f), new[] { RobotQuest },
                Say("Robot", "Fully charged!", "Baterai penuh!", -1f)) };
        });

        MusisiStage = Kit.Obj("MusisiStage", side, new Vector3(5f, 0f, 0f));
        StageOpen = Spot("StageOpen", side.position + new Vector3(5f, 0f, 3f));
        StageClosed = Spot("StageClosed", side.position + new Vector3(5f, 0f, -3f));
        var musisiController = g.musisiScript.GetComponent<NPCControllerScript>();
        var musisi1 = Exec("Musisi1");
        // On initialisation the stage goes to StageClosed if Musisi1 has not started and to
        // StageOpen if it is under way.
        musisi1.initializeQuest = new BaseQuestExecution[] { new HaventStartedOrOnGoingExecution
        {
            haventStartedExecution = new BaseQuestExecution[] { Teleport(MusisiStage.transform, StageClosed) },
            onGoingExecution = new BaseQuestExecution[] { Teleport(MusisiStage.transform, StageOpen) },
        } };
        // When the quest starts, the musician walks to StageOpen. The stage is teleported there
        // only once he arrives, and the give interaction is turned back on.
        musisi1.startQuest = new BaseQuestExecution[] { new NPCMoveExecution { npc = musisiController, moveToTrans = StageOpen, reactivateGiveItemInteraction = true,
            onNPCArrivedExecution = new BaseQuestExecution[] { Teleport(MusisiStage.transform, StageOpen) } } };
        // A fresh override controller with no base controller, named "MusisiPlaying", is put on
        // the musician's Animator when Musisi1 finishes.
        musisi1.finishQuest = new BaseQuestExecution[] { new OverrideAnimatorControllerExecution { animator = g.musisiScript.GetComponent<Animator>(),
            overrideController = new AnimatorOverrideController(null) { name = "MusisiPlaying" } } };
        // One shared wrapper for day and night start: the counter rises only when no cutscene is
        // playing.
        var quiet = new IsNotInCutsceneExecution { executions = new BaseQuestExecution[] { Event(() => QuietDayNightCalls++) } };
        musisi1.onDayStartExecution = new BaseQuestExecution[] { quiet };
        musisi1.onNightStartExecution = new BaseQuestExecution[] { quiet };
        var musisiExecs = new List<QuestExecutions> { musisi1 };
        // Musisi2 to Musisi5 get empty executions, so only Musisi1 changes the scene.
        for (int i = 2; i <= 5; i++) musisiExecs.Add(Exec("Musisi" + i));
        MusisiStory = Kit.Make<MusisiSideQuestSceneInstance>("MusisiSideQuest", side, s =>
        {
            s.storyID = "musisi";
            s.questExecutions = musisiExecs;
            s.startingQuestMultiNPCCutscenes = new[] { Cutscene("Musisi1", side.position + new Vector3(5f, 0f, 6f), new[] { MusisiQuest },
                Say("Musisi", "My strings broke!", "Senarku putus!", -1f)) };
            // The musician's chain has a start cutscene but no finish cutscene.
            s.finishQuestMultiNPCCutscenes = new MultiNPCCutsceneStuff[0];
        });
    }

    static void BuildStoryChapters()
    {
        // Everything of both chapters hangs under this one object, so the SetActive at the end
        // switches the whole story on or off.
        StoryChapters = Kit.Obj("StoryChapters", World, QuestArea);
        var root = StoryChapters.transform;
        var at = QuestArea;

        // Chapter 1: Sergeant Bayu, inside the chapter-1 objects that chapter 0 switches on at its end.
        var ch1Stuff = Kit.Obj("Ch1Stuff", root);
        // Bayu is not staff, so no KaryawanScript is passed. Only used bottles can be given to
        // him, and they go to his quest.
        Ch1Npc = QuestGiver(Person("SgtBayu", ch1Stuff.transform, new Vector3(8f, 0f, 3f)), "story1", "Story1-1", null);
        GiveTo(Ch1Npc.gameObject, Botol).WhenGiveItem.AddListener(Ch1Npc.TerimaGiveItem);
        var bayuSpot = Spot("SgtBayuPost", at + new Vector3(8f, 0f, 5f));
        Ch1Marker = Kit.Obj("Ch1Marker", root);
        Ch1Marker.SetActive(false);
        Quest8On = new[] { Kit.Obj("Quest8NewStall", root) };
        Quest8Off = new[] { Kit.Obj("Quest8OldStall", root) };
        var lewat = Person("PengusahaLewat", root, new Vector3(12f, 0f, 0f));
        var ch1Execs = new List<QuestExecutions>();
        for (int i = 1; i <= 9; i++)
        {
            var e = Exec("Story1-" + i);
            // Each of the nine chapter-1 quests, on initialisation, teleports Bayu to his post
            // with the give interaction turned on.
            e.initializeQuest = new BaseQuestExecution[] { Teleport(Ch1Npc.transform, bayuSpot, true) };
            ch1Execs.Add(e);
        }
        Ch1 = Kit.Make<StoryCh1SceneInstance>("StoryCh1", root, s =>
        {
            s.storyID = "story1";
            s.questExecutions = ch1Execs;
            // The passer-by is switched off on initialisation; its NavMeshAgent is what the
            // quest-6 walk drives from Quest6Start to 20 m further along +z.
            s.objectsToDeactivateOnInitialize = new[] { lewat };
            s.quest6PengurusYgLewat = lewat.GetComponent<NavMeshAgent>();
            s.quest6PengusahaStart = Spot("Quest6Start", at + new Vector3(12f, 0f, 0f));
            s.quest6PengusahaFinish = Spot("Quest6Finish", at + new Vector3(12f, 0f, 20f));
            s.quest8ObjectsToActivate = Quest8On;
            s.quest8ObjectsToDeactivate = Quest8Off;
        });
        var bayu = Ch1Npc.GetComponent<NPCControllerScript>();
        // These are set after Make because they call into Ch1. They still reach Ch1: the list
        // elements are objects shared with s.questExecutions, so editing them here edits the
        // instance's list.
        ch1Execs[0].finishQuest = new BaseQuestExecution[] { Event(Ch1.ShowPartCompleteImage) };
        // Keeps the marker on after Story1-1 has finished, not just at the moment it finishes.
        ch1Execs[0].persistentAfterFinishExecution = new BaseQuestExecution[] { Event(() => Ch1Marker.SetActive(true)) };
        // Story1-2 completes itself as soon as it starts.
        ch1Execs[1].startQuest = new BaseQuestExecution[] { Event(() => Ch1.AutoCompleteQuest("Story1-2")) };
        Ch1.startingQuestMultiNPCCutscenes = new[] { Cutscene("Story1-1", at + new Vector3(8f, 0f, -8f), new[] { Ch1Npc },
            Say("Sersan Bayu", "Collect used bottles for me.", "Kumpulkan botol bekas.", -1f, bayu),
            Say("Sersan Bayu", "Hand them to me.", "Serahkan padaku.", 0f)) };
        Ch1.finishQuestMultiNPCCutscenes = new[] { Cutscene("Story1-2", at + new Vector3(8f, 0f, -14f), new[] { Ch1Npc },
            Say("Sersan Bayu", "Well done.", "Kerja bagus.", 1f)) };

        // Chapter 0, the tutorial: the story version of the bakso seller.
        Ch0Npc = QuestGiver(Person("TukangBaksoCerita", root, new Vector3(0f, 0f, 3f)), "story0", "story0-1", null);
        var seller = Ch0Npc.GetComponent<NPCControllerScript>();
        Ch0 = Kit.Make<StoryCh0SceneInstance>("StoryCh0", root, s =>
        {
            s.storyID = "story0";
            s.tukangBakso = seller;
            // The seller's idle position for each of story0-2, story0-3 and story0-4.
            s.tukangBaksoIdlePos = new[]
            {
                new NPCQuestIdlePosition { questID = "story0-2", idlePos = Spot("Story0-2Idle", at + new Vector3(3f, 0f, 3f)) },
                new NPCQuestIdlePosition { questID = "story0-3", idlePos = Spot("Story0-3Idle", at + new Vector3(-3f, 0f, 3f)) },
                new NPCQuestIdlePosition { questID = "story0-4", idlePos = Spot("Story0-4Idle", at + new Vector3(0f, 0f, 6f)) },
            };
            // story0-2: the first stock, beside the cart; story0-3: two chairs by the cart that call the first customers.
            s.stockBahans = new[] { SceneItem(StockCrates[0], root, new Vector3(-2f, 0f, 0f)), SceneItem(StockCrates[1], root, new Vector3(-3f, 0f, 0f)) };
            // Two chairs, the second 2 m to +x of ByTheCart.
            s.kursis = new[] { SceneItem(ChairItem, root, ByTheCart), SceneItem(ChairItem, root, ByTheCart + new Vector3(2f, 0f, 0f)) };
            // Story0-7 gets a copy of whatever item is third in Data.buildItems when this runs.
            s.story07Items = new[] { SceneItem(Data.buildItems[2], root) };
            // A separate quest canvas on the cart itself, with its own icon image.
            s.canvasQuest3 = Kit.FillUi(Kit.Add<NPCQuestCanvasScript>(Kit.Ui("CanvasQuest3", Cart.transform)));
            s.canvasQuest3.icon = new[] { Kit.AddImage("QuestIcon", s.canvasQuest3.transform) };
            s.moneyToGiveQ7 = 50000f;
            s.ch1Stuff = ch1Stuff;
            var npcs = new[] { Ch0Npc };
            var finish = new List<MultiNPCCutsceneStuff> { Cutscene("story0-1", at + new Vector3(0f, 0f, -6f), npcs,
                Say("Pak Bakso", "Welcome, young seller!", "Selamat datang, anak muda!", -1f),
                Say("Pak Bakso", "Come talk to me.", "Sini ngobrol.", 1f)) };
            // Finish cutscenes for story0-4 to story0-10, each 1 m further along -z. For example
            // story0-7 sits at at + (0, 0, -13) and, being odd, its line lasts 0.5; the even
            // lessons wait for F. story0-2 and story0-3 have only start cutscenes, and story0-1
            // only a finish one.
            for (int i = 4; i <= 10; i++)
                finish.Add(Cutscene("story0-" + i, at + new Vector3(0f, 0f, -6f - i), npcs, Say("Pak Bakso", "Lesson " + i, "Pelajaran " + i, i % 2 == 0 ? -1f : 0.5f)));
            s.finishQuestMultiNPCCutscenes = finish.ToArray();
            s.startingQuestMultiNPCCutscenes = new[]
            {
                Cutscene("story0-2", at + new Vector3(-6f, 0f, -6f), npcs, Say("Pak Bakso", "Fill the cart with stock.", "Isi stok gerobak.", -1f)),
                Cutscene("story0-3", at + new Vector3(-6f, 0f, -12f), npcs, Say("Pak Bakso", "Serve two customers.", "Layani dua pelanggan.", -1f)),
            };
        });

        // Done last, once everything under StoryChapters exists.
        StoryChapters.SetActive(WithStory);
    }

    static GameObject SceneItem(BuildItem item, Transform parent, Vector3? at = null)
    {
        // Copies the prefab under the parent. A position, when given, is a world position. The
        // copy takes the prefab's exact name, without the "(Clone)" suffix Unity adds.
        var go = UnityEngine.Object.Instantiate(item.Prefab, parent);
        if (at != null) go.transform.position = at.Value;
        go.name = item.Prefab.name;
        return go;
    }

    // The repeatable-request NPC: F with the requested item gives it; at the count the claim zone appears (F: the reward).
    static void BuildRequester()
    {
        // Stands at QuestArea + (-8, 0, 3) = (-8, 0, -37).
        var npc = Person("PemulungRequester", World, QuestArea + new Vector3(-8f, 0f, 3f));
        Kit.Add<BoxCollider>(Kit.Obj("Body", npc.transform), b => { b.center = new Vector3(0f, 1f, 0f); b.size = new Vector3(0.6f, 2f, 0.6f); });
        // No items are passed here; what the requester accepts is left to the RepeatableQuestNPC
        // and its requests.
        var give = GiveTo(npc);
        var claim = Kit.Obj("ClaimRewardTrigger", npc.transform, new Vector3(0f, 0f, -1.5f));
        Kit.Add<BoxCollider>(claim, b => { b.isTrigger = true; b.center = new Vector3(0f, 1f, 0f); b.size = new Vector3(2f, 2f, 2f); });
        var claimZone = Kit.Add<GenericTriggerEventScript>(claim, t => { t.interactionNameEn = "Claim reward"; t.interactionNameId = "Ambil hadiah"; });
        var canvas = Kit.Ui("RequestCanvas", npc.transform);
        Requester = Kit.Add<RepeatableQuestNPC>(npc, r =>
        {
            // Two possible requests: 2 used bottles for 100 Lp, or 1 strange stone for a copy of
            // the baton prefab.
            r.repeatableQuestItems = new[]
            {
                new RandomRepeatableQuest { requestedItem = Botol, requestedAmount = 2, rewardEnum = RewardEnum.Lp, rewardValue = 100 },
                new RandomRepeatableQuest { requestedItem = Batu, requestedAmount = 1, rewardEnum = RewardEnum.Item, objectPrefab = Pentungan.Prefab },
            };
            // The item reward spawns 1 m to +x, 0.5 m up and 1 m to -z of the requester.
            r.itemRewardSpawnPoint = Spot("RequestRewardSpawn", npc.transform.position + new Vector3(1f, 0.5f, -1f));
            r.textRequestItem = Kit.AddText("RequestText", canvas.transform, "", "");
            r.textClaimReward = Kit.Ui("ClaimText", canvas.transform);
            r.questDescText = Kit.AddText("RequestDesc", canvas.transform, "", "");
            r.questProgressText = Kit.AddText("RequestProgress", canvas.transform);
            r.questItemIcon = Kit.AddImage("RequestIcon", canvas.transform);
            r.giveItem = give;
            r.triggerClaimReward = claim;
            r.npcIcon = Icon("Pemulung", "Pak Pemulung");
        });
        give.WhenGiveItem.AddListener(Requester.GivenItem);

        // Found items (laid out for a new game) on a shelf at eye height in front of the requester and the easter-egg box (a player facing +z from z -39.2).
        Kit.Add<BoxCollider>(Kit.Obj("FoundItemsShelf", World, QuestArea + new Vector3(-7.5f, 0.65f, 1.8f)), b => b.size = new Vector3(7f, 1.3f, 0.6f));
        // Two bottles and one stone: exactly what each request asks for.
        foreach (var (item, x) in new[] { (Botol, -6f), (Botol, -5f), (Batu, -10f) }) LayOut(item, QuestArea + new Vector3(x, 1.8f, 1.8f));
        claimZone.onInteract.AddListener(Requester.ClaimReward);
        // The manager's NPC list holds only this requester.
        GameManager.repeatableQuestManager.NPCs = new[] { Requester };
    }

    // The easter egg: a box that takes the strange stone once and then shows what it hid; the skill stays in the save.
    static void BuildEasterEgg()
    {
        // Sits at QuestArea + (-12, 0, 3) = (-12, 0, -37), 4 m past the requester.
        var box = Kit.Obj("KotakMisterius", World, QuestArea + new Vector3(-12f, 0f, 3f));
        Kit.Add<BoxCollider>(box, b => { b.center = new Vector3(0f, 1f, 0f); b.size = new Vector3(1f, 2f, 1f); });
        // Accepts only the strange stone.
        var give = GiveTo(box, Batu);
        EasterEgg = Kit.Add<EasterEggNgasiBarangChecker>(box, e =>
        {
            e.skillID = "easterEggBatuAneh";
            e.giveItem = give;
            // The shrine is 2 m along +z from the box.
            e.objectsToActivate = new[] { Kit.Obj("SecretShrine", box.transform, new Vector3(0f, 0f, 2f)) };
        });
        // The given item is ignored; any give to the box calls ItemGiven.
        give.WhenGiveItem.AddListener(_ => EasterEgg.ItemGiven());
    }
}
