// The story chapters and side quests — cutscenes (fade, teleport, dialogue lines, F to skip) and quest executions.
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests : QuestTest
{
    /// <summary>
    /// The getter reads GameScene.StoryRefs on every use, so no reference is held across a test's
    /// steps, including a Restart.
    /// </summary>
    static StoryReferenceManager Refs => GameScene.StoryRefs;

    // Waits out the fade to black: the player stands at the cutscene spot and the first line shows.
    static void FadeIn(MultiNPCCutsceneStuff cutscene)
    {
        // Counted from the call that starts the cutscene (Talk, or the chapter's own start), 0.7 s
        // of game time must cover the fade to black, the teleport and the first line appearing.
        Run(0.7f);
        // Assert.Equal on Vector3 compares components exactly, so the teleport has to put the body
        // precisely on the cutscene transform and not merely near it.
        Assert.Equal(cutscene.playerCutscenePos.position, Body.position);
        Assert.True(DialogueShown);
        Assert.True(Refs.pcSkipHint.activeSelf);
        Assert.False(Refs.crosshair.activeSelf);
    }

    // Waits out the end of the cutscene: the player stands at the done spot and the HUD is back.
    static void FadeOut(MultiNPCCutsceneStuff cutscene)
    {
        // 1.8 s is counted from the last skip or the last timed line and must cover the fade back
        // and the move to the done spot.
        Run(1.8f);
        // An empty currStoryRunning is the sign the story has let go of the cutscene; the chapter
        // loops below wait on the same field.
        Assert.Null(Refs.currStoryRunning);
        Assert.Equal(cutscene.playerDonePos.position, Body.position);
        Assert.False(DialogueShown);
        Assert.False(Refs.pcSkipHint.activeSelf);
        Assert.True(Refs.crosshair.activeSelf);
    }

    // Stands at `from` and moves the mouse until looking at `at`.
    static void Aim(Vector3 from, Vector3 at)
    {
        // The body is moved first and given 0.1 s so the camera's position, which the angles are
        // measured from, has settled.
        Body.position = from;
        Run(0.1f);
        var d = at - GameScene.Player.transform.position;
        // Unity tilts the view up with a negative x rotation, hence the minus. Example: a target 1
        // m up and 1 m away on the ground gives atan2(1, 1) = 45°, so pitch = -45.
        float pitch = -Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg;
        // Heading is atan2(x, z) with z forward, so a target due east gives 90°. DeltaAngle takes
        // the shortest signed turn from the body's current yaw: from 350° to 90° it is +100, not
        // -260.
        Engine.SetAxis("Mouse X", Mathf.DeltaAngle(Body.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg));
        // DeltaAngle(0, x) turns a stored pitch of 350° into -10° before the wanted pitch is
        // subtracted. Example: level now, target at -45 gives a Mouse Y of +45.
        Engine.SetAxis("Mouse Y", Mathf.DeltaAngle(0f, GameScene.Player.transform.localEulerAngles.x) - pitch);
        // The second wait lets the look code read the two axes set above.
        Run(0.1f);
    }

    static void Skip()
    {
        // F skips the current line; the 0.1 s afterwards gives the next line time to appear before
        // the caller reads Line.
        Press(KeyCode.F);
        Run(0.1f);
    }

    [Fact]
    public void RobotSideQuestCutscenesWaitForFOrTheirTimeAndRunTheQuestExecutions()
    {
        StartGame();
        var robot = GameScene.RobotStory;
        var give = Game.robotDrinkScript.GetComponent<GenericGiveItemScript>();
        // Checked straight after StartGame, before any talk, so the sign is set by initialization
        // alone.
        Assert.True(GameScene.RobotSign.activeSelf);   // initializeQuest of the current quest

        Talk(GameScene.RobotQuest, Vector3.back);
        Assert.Same(robot, Refs.currStoryRunning);
        Assert.True(give.isInteractable);              // startQuest: the robot now takes a battery
        Assert.Equal(new[] { GameScene.Baterai }, give.buildItems);
        FadeIn(robot.startingQuestMultiNPCCutscenes[0]);
        Assert.Equal("BEEP. Battery low.", Line);
        Assert.Equal("Robot", GameScene.Dialogue.characterNameTMP.text);
        // Three seconds with no input prove the line does not time out on its own.
        Run(3f);
        Assert.Equal("BEEP. Battery low.", Line);      // duration -1: waits for F
        Skip();
        Assert.Equal("Please bring a battery.", Line);
        Run(1.1f);                                      // duration 1: goes on by itself
        FadeOut(robot.startingQuestMultiNPCCutscenes[0]);
        Assert.True(GameScene.RobotQuest.interactionTrigger.activeSelf);
        // The expected spot is read from IsNight at that moment, so the assertion holds whichever
        // time the clock shows.
        var signSpot = Game.dayNightManager.IsNight ? GameScene.SignNight : GameScene.SignDay;
        Assert.Equal(signSpot.position, GameScene.RobotSign.transform.position);   // the day/night execution after the cutscene

        // Giving the battery completes RobotDrink1, but only the following Talk claims it and
        // starts the finish cutscene.
        Give(GameScene.Baterai, Game.robotDrinkScript, Vector3.back);
        Assert.True(Quests.IsQuestComplete("RobotDrink1"));
        Talk(GameScene.RobotQuest, Vector3.back);
        Assert.True(Quests.IsCompletedQuestClaimed("RobotDrink1"));
        FadeIn(robot.finishQuestMultiNPCCutscenes[0]);
        Assert.Equal("Fully charged!", Line);
        Skip();
        FadeOut(robot.finishQuestMultiNPCCutscenes[0]);
        // Assert.Single also fails on two children, so a reward spawned twice would be caught.
        Assert.Single(GameScene.RewardSpot.Cast<Transform>());   // finishQuest spawned the reward
        Assert.Equal("", robot.currQuestID);
        // The panel unlocks only after finishQuest, which comes after the robot's last quest is
        // claimed.
        Assert.False(GameScene.Staff.GetGajiPanel(Game.robotDrinkScript).isLocked);

        // The last line skipped with F while it still fades in, then a new dialogue queued while the window fades out: it stays shown.
        Talk(GameScene.MusisiQuest, Vector3.left);
        // 0.45 s after talking to the musician the line is already set while the window alpha is
        // still below 1, so the skip below lands during the fade-in.
        Run(0.45f);
        Assert.True(Line == "My strings broke!" && GameScene.Dialogue._window.alpha < 1f);
        Skip();
        Run(0.05f);
        // The queued data is reused from the robot's finish cutscene, which is why the expected
        // text is "Fully charged!" and not a musician line.
        GameScene.Dialogue.AddQueueDialogue(robot.finishQuestMultiNPCCutscenes[0].dialogues[0].dialogueData);
        Run(0.5f);
        Assert.True(DialogueShown);
        Assert.Equal("Fully charged!", Line);
        // Checks the whole run, including the fade and queue edge case, for logged exceptions.
        NoExceptions();
    }

    [Fact]
    public void MusisiSideQuestWalksTheMusicianKeepsProgressOverARestartAndFinishesWithoutCutscene()
    {
        StartGame();
        var story = GameScene.MusisiStory;
        // Exact Vector3 equality again: the stage must sit precisely on the closed marker.
        Assert.Equal(GameScene.StageClosed.position, GameScene.MusisiStage.transform.position);  // not started yet
        Talk(GameScene.MusisiQuest, Vector3.left);
        FadeIn(story.startingQuestMultiNPCCutscenes[0]);
        Assert.Equal("My strings broke!", Line);
        // The count is read before the clock is flipped so any call made during the cutscene would
        // show as a difference.
        int quiet = GameScene.QuietDayNightCalls;
        Game.dayNightManager.IsNight = !Game.dayNightManager.IsNight;   // the clock turns during the cutscene
        Assert.Equal(quiet, GameScene.QuietDayNightCalls);               // IsNotInCutsceneExecution holds it back
        Skip();
        FadeOut(story.startingQuestMultiNPCCutscenes[0]);
        // The held-back call runs exactly once after the fade-out, so a call made twice or dropped
        // would fail here.
        Assert.Equal(quiet + 1, GameScene.QuietDayNightCalls);
        Run(5f);                                                         // startQuest: the musician walks to the stage
        Assert.Equal(GameScene.StageOpen.position, GameScene.MusisiStage.transform.position);

        // After the restart only the save carries the quest, so the stage position below comes
        // from initializeQuest and not from the earlier walk.
        Restart();
        Assert.True(Quests.IsQuestStarted("Musisi1"));
        Assert.Equal(GameScene.StageOpen.position, GameScene.MusisiStage.transform.position);    // initializeQuest, ongoing branch
        // Two Senar are given before the quest counts as complete.
        Give(GameScene.Senar, Game.musisiScript, Vector3.left);
        Give(GameScene.Senar, Game.musisiScript, Vector3.left);
        Assert.True(Quests.IsQuestComplete("Musisi1"));
        Talk(GameScene.MusisiQuest, Vector3.left);
        Assert.True(Quests.IsCompletedQuestClaimed("Musisi1"));
        // Checked straight after the claiming Talk: with no finish cutscene, no story is running.
        Assert.Null(Refs.currStoryRunning);
        Assert.Equal("MusisiPlaying", Game.musisiScript.GetComponent<Animator>().runtimeAnimatorController.name);   // finishQuest
        Assert.Equal("Musisi2", GameScene.MusisiStory.currQuestID);
        Assert.True(GameScene.MusisiQuest.canvas.availableQuestMarker.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void ChapterZeroTutorialRunsFromTheOpeningCutsceneToTheRealCart()
    {
        StartGame();
        // The chapters are switched on only after StartGame, and the 0.1 s run lets them
        // initialize from the fresh save.
        GameScene.StoryChapters.SetActive(true);
        var ch0 = GameScene.Ch0;
        var npc = GameScene.Ch0Npc;
        Run(0.1f);
        Assert.True(Game.isInTutorial);
        Assert.False(Game.gerobak.isOpen);
        // story0-1 is already claimed at this point, so the opening cutscene played is its finish
        // cutscene.
        Assert.True(Quests.IsCompletedQuestClaimed("story0-1"));
        FadeIn(ch0.finishQuestMultiNPCCutscenes[0]);
        Assert.Equal("Welcome, young seller!", Line);
        Skip();
        // After the skip, 1.1 s lets the following timed line run out on its own before FadeOut
        // starts its wait.
        Run(1.1f);
        FadeOut(ch0.finishQuestMultiNPCCutscenes[0]);
        // RunUntil steps one Frame at a time for at most 10 s; the trigger comes on when the NPC
        // reaches his spot, and the position is then checked exactly.
        Engine.RunUntil(() => npc.interactionTrigger.activeSelf, 10f, Frame);   // walks to the story0-2 spot
        Assert.Equal(ch0.tukangBaksoIdlePos[0].idlePos.position, npc.transform.position);
        Assert.True(npc.interactionTrigger.activeSelf);

        Talk(npc, Vector3.back);
        FadeIn(ch0.startingQuestMultiNPCCutscenes[0]);
        Skip();
        FadeOut(ch0.startingQuestMultiNPCCutscenes[0]);
        foreach (var stock in ch0.stockBahans)                    // picked up beside the cart (E) and handed to it (F)
        {
            Assert.True(stock.activeSelf);
            // The player stands 1.5 m south of the stock and aims 0.2 m above its origin, so E
            // picks up that stock and not a neighbour.
            Aim(stock.transform.position + new Vector3(0f, 0f, -1.5f), stock.transform.position + Vector3.up * 0.2f);
            Press(KeyCode.E);
            Run(0.5f);
            // Each stock is carried to the same spot, 1 m west of the origin, and handed over
            // while aiming 1.2 m above the gerobak's origin.
            Aim(new Vector3(-1f, 0f, 0f), Game.gerobak.transform.position + Vector3.up * 1.2f);
            Press(KeyCode.F);
            Run(0.3f);
        }
        Assert.True(Quests.IsQuestComplete("story0-2"));
        // Single throws on zero or several matches, so exactly one Bakso stock must exist and it
        // must hold 20.
        Assert.Equal(20f, Game.gerobak.baksoStocks.Single(s => s.type == StockType.Bakso).currStockAmount);
        Assert.Equal(20f, Game.gerobak.baksoStocks.Single(s => s.type == StockType.MieBihun).currStockAmount);
        Talk(npc, Vector3.back);
        Engine.RunUntil(() => npc.interactionTrigger.activeSelf, 10f, Frame);
        Assert.Equal(ch0.tukangBaksoIdlePos[1].idlePos.position, npc.transform.position);

        Talk(npc, Vector3.back);
        FadeIn(ch0.startingQuestMultiNPCCutscenes[1]);
        Skip();
        FadeOut(ch0.startingQuestMultiNPCCutscenes[1]);
        Assert.True(Game.gerobak.isOpen && ch0.kursis[0].activeSelf && ch0.canvasQuest3.gameObject.activeSelf);
        float before = Game.Money;
        // Up to 180 s of simulated customers; the money check below shows at least one of them
        // paid.
        Engine.RunUntil(() => Quests.IsQuestComplete("story0-3"), 180f, Frame);   // the chairs call customers, who are served and pay
        Assert.True(Quests.IsQuestComplete("story0-3"));
        Assert.True(Game.Money > before);
        Assert.False(Game.gerobak.isOpen);
        Talk(npc, Vector3.back);
        Engine.RunUntil(() => npc.interactionTrigger.activeSelf, 10f, Frame);
        Assert.Equal(ch0.tukangBaksoIdlePos[2].idlePos.position, npc.transform.position);

        float money = Game.Money;
        Talk(npc, Vector3.back);                                  // story0-4 … story0-10 follow each other
        // At most 100 rounds of 0.5 s, which is 50 s, skipping any line that shows. The loop ends
        // only when story0-10 is claimed and no cutscene is still running.
        for (int i = 0; i < 100 && !(Quests.IsCompletedQuestClaimed("story0-10") && Refs.currStoryRunning == null); i++)
        {
            Run(0.5f);
            if (DialogueShown) Skip();
        }
        // A further 3 s lets the executions that follow the last claim finish before their effects
        // are checked.
        Run(3f);
        Assert.True(Quests.IsCompletedQuestClaimed("story0-10"));
        // Exact equality: across story0-4 to story0-10 the only change to money may be
        // moneyToGiveQ7.
        Assert.Equal(money + ch0.moneyToGiveQ7, (float)Game.Money);
        Assert.True(ch0.story07Items[0].activeSelf);
        Assert.False(Game.isInTutorial);
        Assert.True(Game.gerobak.isOpen);
        Assert.True(ch0.ch1Stuff.activeSelf);
        Assert.False(npc.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void ChapterOneInitializesFromTheSaveCutsceneLinesWaitAndQuestEightObjectsFollowStory1Dash8()
    {
        StartGame();
        // Each story0 quest gets 2 progress and is then claimed, and the restart below reloads
        // this from the save, so chapter 1 starts as a finished chapter 0 would leave it.
        for (int i = 1; i <= 10; i++)
        {
            Quests.StartQuest("story0-" + i);
            Quests.AddQuestProgress("story0-" + i, 2);
            Quests.ClaimCompletedQuest("story0-" + i);
        }
        Restart();
        GameScene.StoryChapters.SetActive(true);
        Run(0.5f);
        var ch1 = GameScene.Ch1;
        var bayu = GameScene.Ch1Npc;
        Assert.True(GameScene.Ch0.ch1Stuff.activeSelf);
        Assert.False(Game.isInTutorial);
        Assert.True(bayu.interactionTrigger.activeSelf);          // initializeQuest teleported him to his post
        // Index 0 of each list is the only one checked: the "off" object shows and the "on" object
        // is hidden before Story1-8.
        Assert.True(GameScene.Quest8Off[0].activeSelf && !GameScene.Quest8On[0].activeSelf);

        Talk(bayu, Vector3.back);
        FadeIn(ch1.startingQuestMultiNPCCutscenes[0]);
        Assert.Equal("Collect used bottles for me.", Line);      // said by talkingNPC
        Skip();
        // Two seconds pass with no input and the line is unchanged, which shows the duration-0
        // line does not time out on its own.
        Run(2f);
        Assert.Equal("Hand them to me.", Line);                   // duration 0: waits for F in chapter 1
        Skip();
        FadeOut(ch1.startingQuestMultiNPCCutscenes[0]);
        Give(GameScene.Botol, bayu, Vector3.back);
        Assert.True(Quests.IsQuestComplete("Story1-1"));
        Talk(bayu, Vector3.back);                                 // hand in without cutscene: finishQuest shows the part-complete screen
        Assert.True(Refs.partCompleteScreen.activeSelf);
        Assert.True(GameScene.Ch1Marker.activeSelf);              // and its persistentAfterFinishExecution runs at once
        Assert.Equal("Story1-2", ch1.currQuestID);
        // Four seconds are enough for the part-complete screen to hide itself.
        Run(4f);
        Assert.False(Refs.partCompleteScreen.activeSelf);

        Talk(bayu, Vector3.back);                                 // Story1-2 completes itself on start, then its finish cutscene
        Assert.True(Quests.IsCompletedQuestClaimed("Story1-2"));
        FadeIn(ch1.finishQuestMultiNPCCutscenes[0]);
        // No skip here: the finish line ends by its own timing within 1.1 s.
        Run(1.1f);
        FadeOut(ch1.finishQuestMultiNPCCutscenes[0]);
        Assert.Equal("Story1-3", ch1.currQuestID);

        for (int i = 3; i <= 8; i++)
        {
            // Here AddQuestProgress is called without an amount for Story1-3 to Story1-8, and each
            // quest is claimed before the save is reloaded.
            Quests.StartQuest("Story1-" + i);
            Quests.AddQuestProgress("Story1-" + i);
            Quests.ClaimCompletedQuest("Story1-" + i);
        }
        Restart();
        GameScene.StoryChapters.SetActive(true);
        Run(0.5f);
        // With Story1-8 claimed, the chapter resumes at Story1-9 after the reload.
        Assert.Equal("Story1-9", GameScene.Ch1.currQuestID);
        // The pair has swapped from the state checked before Story1-8, which shows the objects
        // follow that quest's claim.
        Assert.True(GameScene.Quest8On[0].activeSelf && !GameScene.Quest8Off[0].activeSelf);
        Assert.True(GameScene.Ch1Marker.activeSelf);              // persistentAfterFinishExecution of Story1-1
        NoExceptions();
    }
}
