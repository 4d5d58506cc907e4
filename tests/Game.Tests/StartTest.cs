// The start — main menu, Play, the game scene initializes; again after a restart with the save the first run left.
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
    // As the program builds it: with the story, so a fresh save begins the tutorial.
    [Fact]
    public void GameStartsWithoutSaveThenAgainWithIt()
    {
        GameScene.WithStory = true;
        // GameScene.WithStory is a static flag, so the finally resets it even when an assert
        // throws; otherwise later tests would start with the story.
        try
        {
            StartGame();
            Assert.Equal(Scenes.Game, Engine.ActiveScene);
            Assert.Equal(0f, (float)Game.Money);
            Assert.True(Game.isInTutorial);

            Game.Money = 1234f;
            Restart();

            Assert.Equal(1234f, (float)Game.Money);
            Assert.Equal(1234f, (float)OfflineDataManager.Instance.money);
        }
        finally { GameScene.WithStory = false; }
    }
}
