// The games — slot machine, wheel of fortune, pick-a-card, fly-swatting game, gacha, air-dropped crate and
// bomb, daily search. Draws use UnityEngine.Random: the tests seed it and check what the draw decided.
using System.Linq;
using BuildSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GamesTests : GameTest
{
    /// <summary>
    /// Cast to float so comparisons against float literals and reward values work directly.
    /// </summary>
    static float Money => (float)Game.Money;

    /// <summary>
    /// Counts every pickable of that item under PickableItems, including ones already there, so
    /// tests compare counts from before and after.
    /// </summary>
    static int Items(BuildItem item) =>
        GameScene.PickableItems.GetComponentsInChildren<PickablesScript>().Count(p => p.itemToPlace == item);

    static BuildItem ItemOf(GameObject prefab) => prefab.GetComponent<PickablesScript>().itemToPlace;

    // A popup with this (English) text shows, now or after those queued before it.
    static bool Shown(string text)
    {
        var popups = PopupTextManager.Instance.popupTextParent;
        // Waits up to 10 s for an active popup whose first stringText entry matches, since popups
        // queued earlier show first.
        Engine.RunUntil(() => popups.GetComponentsInChildren<BasePopupTextPrefab>(true)
            .Any(p => p.gameObject.activeSelf && p.popupText.stringText[0] == text), 10f, Frame);
        // The final check includes inactive popups, so a popup that has already shown and hidden
        // still counts.
        return popups.GetComponentsInChildren<BasePopupTextPrefab>(true).Any(p => p.popupText.stringText[0] == text);
    }

    // The player walks into the machine's zone and presses F: its screen opens.
    static void UseMachine(OnTriggerEnterCasinoSlot machine)
    {
        // Standing at the machine's own position puts the body inside its trigger zone; the 0.1 s
        // run lets the trigger register before F.
        GameScene.PlayerBody.transform.position = machine.transform.position;
        Run(0.1f);
        Press(KeyCode.F);
        Run(0.3f);
        Assert.True(machine.casinoCanvas.activeInHierarchy);
    }

    // The player stands two metres in front of the object, looking at it.
    static void LookAt(Component target)
    {
        // With identity rotation the body faces +Z, so a point 2 m on the -Z side looks straight
        // at the target.
        GameScene.PlayerBody.transform.position = target.transform.position + new Vector3(0f, 0f, -2f);
        GameScene.PlayerBody.transform.rotation = Quaternion.identity;
        Run(0.1f);
    }

    static void Spin(GenericArcadeGame game, string button)
    {
        Assert.True(Click(button));
        // Waits up to 40 s for the game to clear isPlaying, then asserts that it did.
        Engine.RunUntil(() => !game.isPlaying, 40f, Frame);
        Assert.False(game.isPlaying);
    }

    // The reward in the middle of a reel: the icon the column's stop position puts there.
    static SlotReward OnReel(SlotSystem slot, int column)
    {
        // Finds the reward in the middle of the view from the reel's vertical offset. The reel
        // holds 2n icons of height h, and middle is the full reel height minus the viewport
        // height.
        var reel = slot.slotIconColumnParent[column];
        float h = ((RectTransform)slot.slotIconPrefab.transform).rect.height;
        int n = slot.slotRewardsList.Length, length = 2 * n;
        float middle = length * h - ((RectTransform)slot.slotIconColumnParent[0]).rect.height;
        // For example, with n = 5, h = 100 and a viewport of 300: length is 10 and middle is 700.
        // A y of 400 gives 50/100 + 5 − 0.5 = 5, so i = 5.
        int i = Mathf.RoundToInt((reel.localPosition.y - middle / 2f) / h + length / 2f - 0.5f);
        // The double modulo maps i into 0..n−1 even when it is negative; i = 5 gives child 0, and
        // i = −1 gives child 4.
        return reel.GetChild((i % n + n) % n).GetComponent<SlotIcon>().itemData;
    }

    [Fact]
    public void SlotMachineTakesThePriceStopsOnTheDrawnRewardAndPaysIt()
    {
        StartGame();
        // Seeding Random fixes the draw, so the outcome is the same on every run.
        Random.InitState(11);
        var slot = GameScene.Slot;
        Game.Money = 10000f;
        UseMachine(GameScene.SlotMachine);

        Assert.True(Click("SlotPlay"));
        // The spin costs 1000, and the play button hides until the reels stop.
        Assert.Equal(9000f, Money);
        Assert.False(slot.playButton.activeSelf);
        Engine.RunUntil(() => !slot.isPlaying, 10f, Frame);

        Assert.False(slot.isPlaying);
        Assert.True(slot.playButton.activeSelf);
        var reels = Enumerable.Range(0, 3).Select(i => OnReel(slot, i)).ToArray();
        // A rise in money means a money win: exactly one Lp reward has that value, and all three
        // reels must show it. A new doll means all three show the doll prefab. Otherwise no reel
        // check is made.
        if (Money > 9000f)
        {
            var prize = slot.slotRewardsList.Single(r => r.rewardEnum == RewardEnum.Lp && r.currenctValue == Money - 9000f);
            Assert.All(reels, r => Assert.Same(prize, r));
        }
        else if (Items(GameScene.Doll) == 1)
            Assert.All(reels, r => Assert.Same(GameScene.Doll.Prefab, r.objectPrefab));
        Assert.Empty(Exceptions);
    }

    static SlotReward[] Order(int column) =>
        GameScene.Slot.slotIconColumnParent[column].GetComponentsInChildren<SlotIcon>().Select(i => i.itemData).ToArray();

    [Fact]
    public void ALosingSpinNeverStopsOnThreeEqualIcons()
    {
        StartGame();
        UseMachine(GameScene.SlotMachine);
        // Each reel is shuffled when the machine starts; while the last two are in the same order no draw can show
        // three equal icons on a loss, so the player starts the game again.
        while (Order(1).SequenceEqual(Order(2)))
        {
            Restart();
            UseMachine(GameScene.SlotMachine);
        }
        Random.InitState(5);
        var slot = GameScene.Slot;
        // A negative winning chance makes every spin lose.
        slot.winningChance = -1f;
        Game.Money = 100000f;

        for (int spin = 0; spin < 40; spin++)
        {
            Spin(slot, "SlotPlay");
            var reels = Enumerable.Range(0, 3).Select(i => OnReel(slot, i)).ToArray();
            Assert.False(reels[0] == reels[1] && reels[1] == reels[2], "a losing spin stopped on three equal icons");
        }
        // 40 spins at 1000 each with nothing paid back: 100000 − 40000.
        Assert.Equal(60000f, Money);
    }

    [Fact]
    public void SlotMachineWithoutEnoughMoneyShowsThePopupAndTakesNothing()
    {
        StartGame();
        Game.Money = 999f;
        UseMachine(GameScene.SlotMachine);

        Assert.True(Click("SlotPlay"));

        Assert.True(Shown("Not enough money"));
        Assert.Equal(999f, Money);
        Assert.False(GameScene.Slot.isPlaying);
    }

    [Fact]
    public void SlotPityGuaranteesItsTierAfterItsCountAndTheItemSpawnsAtTheMachine()
    {
        StartGame();
        Random.InitState(3);
        var slot = GameScene.Slot;
        // Every spin wins, and tier 0's pity triggers after 2 spins without it.
        slot.winningChance = 100f;
        slot.pitySystem.pityList[0].pityCount = 2;
        Game.Money = 100000f;
        UseMachine(GameScene.SlotMachine);

        int withoutDoll = 0;
        // Spins until two in a row give no doll, up to 10 spins; a doll resets the run count to 0.
        for (int spin = 0; spin < 10 && withoutDoll < 2; spin++)
        {
            int dolls = Items(GameScene.Doll);
            Spin(slot, "SlotPlay");
            withoutDoll = Items(GameScene.Doll) > dolls ? 0 : withoutDoll + 1;
        }
        Assert.Equal(2, withoutDoll);
        // After two misses the tier-0 pity counter is at 2, matching its pityCount.
        Assert.Equal(2, slot.pitySystem.pityCountList[0]);

        int before = Items(GameScene.Doll);
        // This spin must give the guaranteed doll and reset the counter to 0.
        Spin(slot, "SlotPlay");

        Assert.Equal(before + 1, Items(GameScene.Doll));
        Assert.Equal(0, slot.pitySystem.pityCountList[0]);
        var doll = GameScene.PickableItems.GetComponentsInChildren<PickablesScript>().Last(p => p.itemToPlace == GameScene.Doll);
        // The new doll is the last one under PickableItems, and it appears within 1 m of the
        // machine's spawn point.
        Assert.True(Vector3.Distance(doll.transform.position, slot.spawnPoints.transform.position) < 1f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void WheelOfFortuneStopsOnTheDrawnSliceAndPaysIt()
    {
        StartGame();
        Random.InitState(7);
        var wheel = GameScene.Wheel;
        Game.SpecialToken = 20;
        Game.Money = 0f;
        UseMachine(GameScene.WheelMachine);

        Spin(wheel, "WheelPlay");

        // A wheel spin costs 5 special tokens.
        Assert.Equal(15, (int)Game.SpecialToken);
        var arrow = wheel.arrowChoose.position;
        // The winning slice is the one whose icon lies closest to the arrow after the wheel stops.
        var prize = wheel.wheelSliceParent.GetComponentsInChildren<WheelSlice>()
            .OrderBy(s => (s.slotIcon.transform.position - arrow).sqrMagnitude).First().slotIcon.itemData;
        // A money slice pays its value onto a balance that started at 0. Any other slice pays no
        // money and spawns one item of its prefab.
        if (prize.rewardEnum == RewardEnum.Lp)
            Assert.Equal(prize.currenctValue, Money);
        else
        {
            Assert.Equal(0f, Money);
            Assert.Equal(1, Items(ItemOf(prize.objectPrefab)));
        }
        Assert.Empty(Exceptions);
    }

    static GameObject Part(UICasinoItem card, string name) => card.transform.Find(name).gameObject;

    [Fact]
    public void PickACardPaysTheChosenCardThenRevealsAllAndAnObjectCardSpawnsItsObject()
    {
        StartGame();
        Game.Money = 500f;   // just the price
        UseMachine(GameScene.CardMachine);
        var cards = GameScene.Cards.casinoItemParentUI.GetComponentsInChildren<UICasinoItem>();
        Assert.Equal(5, cards.Length);

        // The play takes the whole 500 and deals all five cards face down.
        Assert.True(Click("CardPlay"));
        Run(0.3f);
        Assert.Equal(0f, Money);
        Assert.All(cards, c => Assert.True(Part(c, "backsideItem").activeSelf));
        // The highest card is found by its money text; choosing it pays 3000 and turns it face up.
        var high = cards.Single(c => Part(c, "moneyText").GetComponent<TMPro.TextMeshProUGUI>().text == "Lp3.000");
        Assert.True(Engine.Click(high.GetComponent<Button>()));
        Run(0.1f);
        Assert.Equal(3000f, Money);
        Assert.False(Part(high, "backsideItem").activeSelf);
        // After 1.5 s every card is revealed.
        Run(1.5f);
        Assert.All(cards, c => Assert.False(Part(c, "backsideItem").activeSelf));

        // The object card is the only one whose pcItemParent is active. Its item comes from the
        // single CasinoObjectData in casinoDataPC.
        var lamp = cards.Single(c => Part(c, "pcItemParent").activeSelf);
        var lampItem = ItemOf(((CasinoObjectData)GameScene.Cards.casinoDataPC.Single(d => d is CasinoObjectData)).ObjectToSpawn);
        Assert.True(Click("CardPlay"));
        Run(0.3f);
        Assert.Equal(2500f, Money);
        Assert.True(Engine.Click(lamp.GetComponent<Button>()));
        Run(0.1f);

        // Choosing the object card pays no money after the 500 play; it spawns one item and shows
        // the claim popup.
        Assert.Equal(2500f, Money);
        Assert.Equal(1, Items(lampItem));
        Assert.True(Shown("Claim your item at \"Si Lambat\""));
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void PickACardWithoutEnoughMoneyShowsThePopupAndDealsNothing()
    {
        StartGame();
        Game.Money = 100f;
        UseMachine(GameScene.CardMachine);

        Assert.True(Click("CardPlay"));
        Run(0.3f);

        Assert.True(Shown("Not enough money"));
        Assert.Equal(100f, Money);
        // With too little money no card is dealt, so no backside is shown.
        Assert.All(GameScene.Cards.casinoItemParentUI.GetComponentsInChildren<UICasinoItem>(),
            c => Assert.False(Part(c, "backsideItem").activeSelf));
    }

    [Fact]
    public void FlyGameScoresEachSwattedFlyAndPaysThePrizeForTheScore()
    {
        StartGame();
        Random.InitState(21);
        var game = GameScene.FlyGame;
        Game.Money = 10000f;
        UseMachine(GameScene.FlyMachine);

        Assert.True(Click("FlyPlay"));
        // The fly game costs 500.
        Assert.Equal(9500f, Money);
        // Flies keep their speed at any frame rate; the score shows through a language change.
        ShootingTargetScript fly = null;
        Engine.RunUntil(() => (fly = game.targetParent.GetComponentsInChildren<ShootingTargetScript>().FirstOrDefault(t => t.targetEnum == ShootingTargetEnum.Fly)) != null, 10f, Frame);
        var from = fly.transform.position;
        // The fly covers the same distance in half a second at 30 fps as in the following half
        // second at 120 fps, within precision 1. So its speed does not depend on frame rate.
        Engine.Run(0.5f, 1f / 30f);
        var half = fly.transform.position;
        Engine.Run(0.5f, 1f / 120f);
        Assert.Equal(Vector3.Distance(from, half), Vector3.Distance(half, fly.transform.position), 1);
        // Clicks flies until the score reads 2, at most 100 tries.
        for (int i = 0; i < 100 && game.scoreText.text != "2"; i++) { Click("Fly(Clone)"); Run(0.1f); }
        Press(KeyCode.Escape);
        // Pauses, changes the language through settings and resumes; the score text must survive
        // this.
        foreach (var button in new[] { "Settings", "Language", "CloseSettings", "Resume" }) Assert.True(Click(button));
        // Keeps swatting for at most 600 rounds of 0.1 s, until the game ends.
        for (int i = 0; i < 600 && game.isPlaying; i++)
        {
            Click("Fly(Clone)");
            Run(0.1f);
        }

        Assert.False(game.isPlaying);
        Assert.Equal("10", game.scoreText.text);
        Assert.True(game.GameoverPanel.activeSelf);
        Assert.Equal("10", game.finalScoreText.text);
        // The prize is the first reward of the gameRewards entry whose minScore is 10, and the
        // prize icon must show it.
        var prize = game.gameRewards.Single(r => r.minScore == 10).rewards[0];
        Assert.Same(prize, game.prizeIcon.itemData);
        // Claiming spawns one of the prize's item and returns to the menu panel.
        Assert.True(Click("FlyClaim"));
        Assert.Equal(1, Items(ItemOf(prize.objectPrefab)));
        Assert.True(game.MenuPanel.activeSelf);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void FlyGameLosesAHeartForEachBombHitAndFlyThatReachesTheBowl()
    {
        StartGame();
        Random.InitState(22);
        var game = GameScene.FlyGame;
        Game.Money = 10000f;
        UseMachine(GameScene.FlyMachine);

        Assert.True(Click("FlyPlay"));
        Assert.All(game.healthIcon, h => Assert.True(h.activeSelf));
        for (int i = 0; i < 600 && game.isPlaying; i++)
        {
            // Only bombs are clicked, so hearts are lost both to bomb hits and to flies left to
            // reach the bowl.
            Click("FlyBomb(Clone)");
            Run(0.1f);
        }

        Assert.False(game.isPlaying);
        Assert.All(game.healthIcon, h => Assert.False(h.activeSelf));
        Assert.Equal("0", game.finalScoreText.text);
        Assert.True(Click("FlyClaim"));
        // A score of 0 still pays the first tier's first reward, on top of the 9500 left after the
        // 500 play.
        Assert.Equal(9500f + game.gameRewards[0].rewards[0].currenctValue, Money);
        Assert.Empty(Exceptions);
    }

    static void OpenGacha()
    {
        // Tab is pressed only when the gacha is closed, so a second call does not close it.
        if (!GameScene.Gacha.gameObject.activeInHierarchy) Press(KeyCode.Tab);
        Run(0.5f);
        Assert.True(GameScene.Gacha.gameObject.activeInHierarchy);
    }

    static string KeyText => GameScene.Gacha.transform.Find("GachaKeys").GetComponent<TMPro.TextMeshProUGUI>().text;

    [Fact]
    public void GachaKeyCostsTokensAndARollShowsAndDeliversTheRolledItem()
    {
        StartGame();
        Random.InitState(5);
        Game.SpecialToken = 25;
        OpenGacha();

        Assert.True(Click("BuyGachaKey"));
        // A key costs 10 special tokens, and the key count text updates at once.
        Assert.Equal(15, (int)Game.SpecialToken);
        Assert.Equal(1, Game.GachaKey);
        Assert.Equal("1", KeyText);

        var before = GameScene.PickableItems.GetComponentsInChildren<PickablesScript>();
        Assert.True(Click("RollGacha"));
        // Rolling spends the key at once; the 9 s run lets the roll finish and show its card.
        Assert.Equal(0, Game.GachaKey);
        Assert.Equal("0", KeyText);
        Run(9f);

        var card = GameScene.Gacha.transform.Find("GachaReward");
        var shown = card.Find("gachaImage").GetComponent<Image>().sprite;
        // The rolled item is the single pickable that did not exist before the roll, and the
        // card's image is that item's picture.
        var rolled = GameScene.PickableItems.GetComponentsInChildren<PickablesScript>().Except(before).Single();
        Assert.Same(shown, rolled.itemToPlace.UiPicture);
        // The pool is read through reflection from the non-public gachaDatas field: it is the
        // entry whose prefabs include the rolled item.
        var pool = ((GachaData[])typeof(GachaSystem).GetField("gachaDatas", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(GameScene.Gacha)).Single(d => d.PickupablePrefabs.Any(p => p.itemToPlace == rolled.itemToPlace));
        var rarity = new[] { "COMMON", "RARE", "LEGENDARY" };
        var tiers = new[] { RewardType.Low, RewardType.High, RewardType.Legendary };
        // Low, High and Legendary map by position to the card's COMMON, RARE and LEGENDARY text.
        Assert.Equal(rarity[System.Array.IndexOf(tiers, pool.RewardType)], card.Find("textRarity").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(Shown("TAKE YOUR ITEM AT \"Si Lambat\""));
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData("BuyGachaKey", 5, 0, "NOT ENOUGH SPECIAL TOKEN")]
    [InlineData("BuyGachaKey", 50, 10, "MAXIMUM AMOUNT OF KEY HAS BEEN REACHED")]
    [InlineData("RollGacha", 50, 0, "NOT ENOUGH KEY")]
    public void GachaRefusesWithThePopupAndTakesNothing(string button, int tokens, int keys, string popup)
    {
        StartGame();
        Game.SpecialToken = tokens;
        Game.GachaKey = keys;
        OpenGacha();

        Assert.True(Click(button));

        Assert.True(Shown(popup));
        // A refusal leaves both tokens and keys unchanged. Tested cases: 5 tokens is below the
        // price, 10 keys is the maximum, and 0 keys cannot roll.
        Assert.Equal(tokens, (int)Game.SpecialToken);
        Assert.Equal(keys, Game.GachaKey);
    }

    [Fact]
    public void BoughtGachaKeyIsSavedWithThePurchase()
    {
        StartGame();
        Game.SpecialToken = 25;
        OpenGacha();
        Assert.True(Click("BuyGachaKey"));

        // The program stops without quitting: the purchase's own save is what comes back.
        Engine.Reset();
        Engine.DataPath = DataFolder;
        Scenes.Register();
        StartGame();

        Assert.Equal(15, (int)Game.SpecialToken);
        Assert.Equal(1, Game.GachaKey);
    }

    [Fact]
    public void CrateDropsFromTheSkyAndTheBombOpensItForItsReward()
    {
        StartGame();
        Random.InitState(9);
        // With a seeded draw, the dropped crate is parented to PickableItems and placed on the
        // pickables layer.
        var crate = DropCrate();
        Assert.Same(GameScene.PickableItems, crate.transform.parent);
        Assert.True(Shown("Something dropped from the sky?!"));
        Assert.Equal(GameScene.PickablesLayer, crate.gameObject.layer);

        float money = Money;
        int tokens = Game.SpecialToken, gold = Game.Gold, dolls = Items(GameScene.Doll);
        LookAt(GameScene.Bomb);
        Press(KeyCode.F);
        // After F on the bomb, 3.5 s is enough for the crate and the bomb to be destroyed and the
        // spawner's current crate cleared.
        Run(3.5f);

        Assert.True(crate == null);
        Assert.True(GameScene.Bomb == null);
        Assert.Null(GameScene.Crates.currentCrate);
        var got = (Money - money, Game.SpecialToken - tokens, Game.Gold - gold, Items(GameScene.Doll) - dolls);
        // The gain must be exactly one of these five tuples of money, special tokens, gold and
        // dolls.
        Assert.Contains(got, new[] { (1100f, 0, 0, 0), (2100f, 0, 0, 0), (100f, 5, 0, 0), (100f, 0, 1, 0), (100f, 0, 0, 1) });
        Restart();
        // The used bomb is not saved, so none exists after the restart.
        Assert.Empty(Object.FindObjectsOfType<BombScript>());   // used, it does not come back

        // The next crate: a bomb bought at the stall by the drop point opens it.
        crate = DropCrate();
        // The second crate is opened with a bomb bought at the vendor stall.
        ShopTests.Face("BombVendor");
        Press(KeyCode.F);
        Run(0.5f);
        var bought = Assert.Single(Object.FindObjectsOfType<BombScript>());
        LookAt(bought);
        Press(KeyCode.F);
        Run(3.5f);
        Assert.True(crate == null && bought == null);
        Assert.Empty(Exceptions);
    }

    // The spawner's timer run out with its chance rolled in: a crate drops and lands.
    static CrateScript DropCrate()
    {
        // A certain chance and a nearly spent timer make the spawner drop a crate within the 0.2 s
        // run.
        GameScene.Crates.spawnChance = 1f;
        GameScene.Crates.spawnTimer = 0.1f;
        Run(0.2f);
        var crate = GameScene.Crates.currentCrate;
        Assert.NotNull(crate);
        // Waits up to 10 s for the crate to land, with y below 0.05, then 0.2 s more to settle.
        Engine.RunUntil(() => crate.transform.position.y < 0.05f, 10f, Frame);
        Run(0.2f);
        return crate;
    }

    [Fact]
    public void CrateSpawnerWhoseChanceFailsDropsNothingAndWaitsAgain()
    {
        StartGame();
        var spawner = GameScene.Crates;
        // With zero chance the timer runs out, but no crate appears.
        spawner.spawnChance = 0f;
        spawner.spawnTimer = 0.1f;
        Run(0.2f);

        Assert.Null(spawner.currentCrate);
        Assert.Empty(GameScene.PickableItems.GetComponentsInChildren<CrateScript>());
        // The failed roll sets the timer again, to a value between minSpawnDuration − 1 and
        // maxSpawnDuration.
        Assert.InRange(spawner.spawnTimer, spawner.minSpawnDuration - 1f, spawner.maxSpawnDuration);
    }

    [Fact]
    public void SearchingTheBinGivesItsPrizeByChanceOncePerDay()
    {
        StartGame();
        Random.InitState(4);
        var bin = GameScene.SearchBin;
        // The bin's chance is set to 100 percent. Its only prefab reward is the item the test
        // calls radio.
        bin.spawnChancePercent = 100f;
        var radio = ItemOf(bin.rewardsList.Single(r => r.rewardEnum == RewardEnum.Prefab).objectPrefab);
        LookAt(bin);
        Assert.Equal("Search the bin", GameScene.Player.interactionNameText.text);

        for (int day = 0; day < 2; day++)
        {
            float money = Money;
            int radios = Items(radio);
            Press(KeyCode.F);
            Assert.True(bin.isCollected);
            // One search gives exactly one prize: either +300 money or one more radio.
            Assert.True(Money - money == 300f && Items(radio) == radios || Money == money && Items(radio) == radios + 1);

            money = Money;
            radios = Items(radio);
            Press(KeyCode.F);
            // A second search on the same day shows the popup and gives nothing.
            Assert.True(Shown("You used this item, try again tomorrow"));
            Assert.Equal(money, Money);
            Assert.Equal(radios, Items(radio));

            // Moving the clock to 23:00 and then to 06:30 passes into the next morning, which
            // clears isCollected; the loop checks this over two days.
            Game.dayNightManager.timeOfDay = 23f;
            Run(0.1f);
            Game.dayNightManager.timeOfDay = 6.5f;
            Run(0.1f);
            Assert.False(bin.isCollected);
        }
        Assert.Empty(Exceptions);
    }
}
