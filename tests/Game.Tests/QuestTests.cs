// Quest NPCs (start, progress, hand in, hire), the quest journal, the repeatable request and the easter egg.
using System.Linq;
using BuildSystem;
using UnityEngine;
using Xunit;

// Walking up to the quest givers of GameScene.Quests, handing them items, and the dialogue window.
public abstract class QuestTest : GameTest
{
    protected static QuestManager Quests => GameScene.Quests;
    /// <summary>
    /// Face moves and turns Body, and Give reads GameScene.Player's position and forward as the
    /// point the view starts from and the direction it aims.
    /// </summary>
    protected static Transform Body => GameScene.PlayerBody.transform;

    // Stands `from` the target (e.g. Vector3.back: a metre in front of it) looking at it at eye height.
    protected static void Face(Component target, Vector3 from)
    {
        Body.position = target.transform.position + from;
        // The heading is the reverse of `from` with its height dropped, so the body stays upright
        // and turns toward the target; for example, `from` = Vector3.right (1,0,0) gives a heading
        // of (-1,0,0), back toward the target.
        Body.rotation = Quaternion.LookRotation(new Vector3(-from.x, 0f, -from.z));
        // This clears any tilt that an earlier step left on the view, such as a LookAt, so the
        // view starts level before the next key press.
        GameScene.Player.transform.localRotation = Quaternion.identity;
        // The short run lets the game update its triggers and aim for the new pose before any key
        // is read.
        Run(0.1f);
    }

    // Into the NPC's talk zone, then F.
    protected static void Talk(NPCQuestScript npc, Vector3 side)
    {
        // `side` is both the direction and the distance from the NPC; Vector3.right puts the
        // player one metre to its side, inside the talk zone.
        Face(npc, side);
        Press(KeyCode.F);
        // Talking changes quest and dialogue state over the following frames, so the callers'
        // assertions wait for this run.
        Run(0.1f);
    }

    // Picks up a new item put in front of the player (E), then aims at the target from two metres and presses F.
    protected static GameObject Give(BuildItem item, Component to, Vector3 side)
    {
        // Doubling `side` puts the player two metres out; for example, Vector3.back puts it two
        // metres in front of the target.
        Face(to, side * 2f);
        // The extra 1.5 m step back leaves room to spawn the item between the player and the
        // target, 3.5 m from the target.
        Body.position -= Body.forward * 1.5f;
        var cam = GameScene.Player.transform;
        // The item is parented under GameScene.PickableItems, where the tests later look for items
        // lying about.
        var go = Object.Instantiate(item.Prefab, cam.position + cam.forward * 1.2f, Quaternion.identity, GameScene.PickableItems);
        // Kinematic keeps the item hanging where it was spawned, in front of the view, instead of
        // falling before E is pressed.
        go.GetComponent<Rigidbody>().isKinematic = true;
        Run(0.1f);
        Press(KeyCode.E);
        Run(0.5f);
        // After the pickup, this goes back to two metres so that F at the target hands over the
        // held item.
        Face(to, side * 2f);
        Press(KeyCode.F);
        Run(0.3f);
        // The spawned object is returned so callers can test it as a Unity object: it converts to
        // false once destroyed, which shows the target took it.
        return go;
    }

    /// <summary>
    /// The failure message joins every captured exception, one per line, so a failing check shows
    /// what was thrown.
    /// </summary>
    protected static void NoExceptions() => Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));

    protected static string Line => GameScene.Dialogue.dialogueTMP.text;
    protected static bool DialogueShown => GameScene.Dialogue.IsDialogueActive;
}

public class QuestTests : QuestTest
{
    static GajiSceneInstance Staff => GameScene.Staff;

    [Fact]
    public void SatpamQuestsStartProgressAreHandedInHireTheGuardAndAreSaved()
    {
        StartGame();
        var quest = GameScene.SatpamQuest;
        var satpam = Game.satpamScript;
        // At the start, the quest's marker is offered and the guard's staff panel is locked.
        Assert.True(quest.canvas.availableQuestMarker.activeSelf);
        Assert.True(Staff.GetGajiPanel(satpam).isLocked);

        Talk(quest, Vector3.right);
        Assert.True(Quests.IsQuestStarted("Satpam1"));
        Assert.True(quest.canvas.questDescriptionBubble.activeSelf);
        // The progress text reads current/target, here no thief yet out of one.
        Assert.Equal("0/1", quest.canvas.progressText.text);
        Assert.Equal("Knock out a thief", quest.canvas.descText.text);

        Quests.AddQuestProgress("Satpam1");   // a knocked-out thief (ThiefNPCScript) does this
        Assert.True(quest.canvas.completed.activeSelf);
        // Talking while the completed marker shows claims Satpam1; the available marker then comes
        // back because the next quest of the chain is offered.
        Talk(quest, Vector3.right);
        Assert.True(Quests.IsCompletedQuestClaimed("Satpam1"));
        Assert.True(quest.canvas.availableQuestMarker.activeSelf);

        Talk(quest, Vector3.right);
        Assert.True(Quests.IsQuestStarted("Satpam2"));
        var baton = Give(GameScene.Pentungan, satpam, Vector3.right);
        // A false result means the handed Pentungan was destroyed, that is, taken by the guard.
        Assert.False(baton);
        Assert.True(Quests.IsQuestComplete("Satpam2"));
        // Any one of the three baton models may show, so the check accepts whichever is active.
        Assert.True(satpam.pentunganModel.activeSelf || satpam.pentungan2Model.activeSelf || satpam.goldPentunganModel.activeSelf);

        // Claiming the last quest of the chain hides the quest canvas and its trigger, unlocks the
        // guard's panel and puts him to work.
        Talk(quest, Vector3.right);
        Assert.True(Quests.IsCompletedQuestClaimed("Satpam2"));
        Assert.False(quest.canvas.gameObject.activeSelf);
        Assert.False(quest.interactionTrigger.activeSelf);
        Assert.False(Staff.GetGajiPanel(satpam).isLocked);
        Assert.True(satpam.isWorkTime);
        NoExceptions();

        // Restart reloads from the save, so the checks below show that the claims and the hire
        // were stored.
        Restart();
        Assert.True(Quests.IsCompletedQuestClaimed("Satpam1") && Quests.IsCompletedQuestClaimed("Satpam2"));
        Assert.False(GameScene.SatpamQuest.interactionTrigger.activeSelf);
        Assert.False(Staff.GetGajiPanel(Game.satpamScript).isLocked);
    }

    [Fact]
    public void JournalOpenedAfterLoadingShowsChainHeadsThenActiveThenDoneQuests()
    {
        StartGame();
        Quests.StartQuest("Musisi1");
        // Tab opens the tablet, where the journal's cards are built.
        Press(KeyCode.Tab);
        Run(1f);
        var cards = GameScene.Journal.questCardList;
        // Single fails on a missing card and on a duplicate one alike, so each id must map to
        // exactly one card.
        QuestCard Card(string id) => cards.Single(c => c.questID == id);
        // There is one card per quest in QuestDatas, including the cards kept invisible.
        Assert.Equal(Quests.QuestDatas.Count, cards.Count);
        Assert.Equal(QuestCardStatus.Active, Card("Musisi1").CurrentStatus);
        Assert.Equal("0/2", Card("Musisi1").questProgress.text);
        // Satpam1 is not started but heads its chain, so it shows as Upcoming with its description
        // hidden as "???"; Satpam2 and story0-2 stay Invisible.
        Assert.Equal(QuestCardStatus.Upcoming, Card("Satpam1").CurrentStatus);
        Assert.Equal("???", Card("Satpam1").questDescription.text);
        Assert.Equal(QuestCardStatus.Invisible, Card("Satpam2").CurrentStatus);
        Assert.Equal(QuestCardStatus.Invisible, Card("story0-2").CurrentStatus);
        // A sibling index of 0 means the active card sorts first in the list.
        Assert.Equal(0, Card("Musisi1").transform.GetSiblingIndex());

        // The journal is still open, so the checks below show its cards updating live as progress
        // and claims happen.
        Quests.StartQuest("Satpam1");
        Quests.AddQuestProgress("Satpam1");
        Assert.Equal("1/1", Card("Satpam1").questProgress.text);
        Quests.ClaimCompletedQuest("Satpam1");
        Assert.Equal(QuestCardStatus.Inactive, Card("Satpam1").CurrentStatus);
        Assert.True(Card("Satpam1").inactivePanel.activeSelf);
        Assert.Equal(QuestCardStatus.Upcoming, Card("Satpam2").CurrentStatus);
        // Once Satpam1 is done and Satpam2 becomes Upcoming, the upcoming card sorts above the
        // done one.
        Assert.True(Card("Satpam2").transform.GetSiblingIndex() < Card("Satpam1").transform.GetSiblingIndex());
        NoExceptions();
    }

    [Fact]
    public void RequestedItemsCountTheClaimPaysAndANewRequestFollowsAndIsSaved()
    {
        StartGame();
        var npc = GameScene.Requester;
        // currRequestedIdx picks the request now asked for out of repeatableQuestItems.
        var request = npc.repeatableQuestItems[npc.currRequestedIdx];
        Give(request.requestedItem, npc, Vector3.back);
        Assert.Equal(1, npc.currGivenItemAmount);
        // This progress text has spaces around the slash, unlike the quest canvas's "0/1".
        Assert.Equal("1 / " + request.requestedAmount, npc.questProgressText.text);
        Restart();
        npc = GameScene.Requester;
        Assert.Equal(1, npc.currGivenItemAmount);
        Assert.Equal(request.requestedItem.itemID, npc.repeatableQuestItems[npc.currRequestedIdx].requestedItem.itemID);
        // The request is read again because Restart built a new requester object.
        request = npc.repeatableQuestItems[npc.currRequestedIdx];

        // Gives continue until the requested amount is reached, capped at three more; for example,
        // with requestedAmount 3 and one already given, two more gives run.
        for (int i = 0; i < 3 && npc.currGivenItemAmount < request.requestedAmount; i++) Give(request.requestedItem, npc, Vector3.back);
        Assert.False(npc.giveItem.isInteractable);
        Assert.True(npc.textClaimReward.activeSelf && npc.triggerClaimReward.activeSelf);
        float money = Game.Money;
        // The Pentungan items lying about are counted before the claim, so the item-reward branch
        // can expect exactly one more afterward.
        int rewards = GameScene.PickableItems.GetComponentsInChildren<PickablesScript>().Count(p => p.itemToPlace == GameScene.Pentungan);
        // The claim trigger is faced from half a metre in front.
        Face(npc.triggerClaimReward.transform, Vector3.back * 0.5f);
        Press(KeyCode.F);
        Run(0.5f);
        // An Lp reward adds rewardValue to Game.Money; any other reward is expected to drop one
        // more Pentungan among the pickables.
        if (request.rewardEnum == RewardEnum.Lp) Assert.Equal(money + request.rewardValue, (float)Game.Money);
        else Assert.Equal(rewards + 1, GameScene.PickableItems.GetComponentsInChildren<PickablesScript>().Count(p => p.itemToPlace == GameScene.Pentungan));
        // After a claim, the count starts at zero again, giving reopens and the claim trigger
        // hides: a new request follows.
        Assert.Equal(0, npc.currGivenItemAmount);
        Assert.True(npc.giveItem.isInteractable);
        Assert.False(npc.triggerClaimReward.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void TheStrangeStoneUnlocksTheEasterEggSkillOnce()
    {
        StartGame();
        var egg = GameScene.EasterEgg;
        // Before the stone is given, the first object to activate is hidden and the egg accepts
        // items.
        Assert.False(egg.objectsToActivate[0].activeSelf);
        Assert.True(egg.giveItem.isInteractable);

        Give(GameScene.Batu, egg, Vector3.back);
        Assert.True(GameScene.Stats.IsSkillUnlocked("easterEggBatuAneh"));
        Assert.True(egg.objectsToActivate[0].activeSelf);
        Assert.False(egg.giveItem.isInteractable);
        // Once the skill is unlocked, a second stone is refused: Give's object stays alive, so it
        // tests true.
        var second = Give(GameScene.Batu, egg, Vector3.back);
        Assert.True(second);

        Restart();
        // The skill, the shown object and the closed giving all come back after a restart.
        Assert.True(GameScene.Stats.IsSkillUnlocked("easterEggBatuAneh"));
        Assert.True(GameScene.EasterEgg.objectsToActivate[0].activeSelf);
        Assert.False(GameScene.EasterEgg.giveItem.isInteractable);
    }
}
