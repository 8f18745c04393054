/*
 * Starts the game component inside the test and checks its embedded config: the store has one item
 * per level, a Map config exists, and GetEntity returns a fresh copy on every call.
 */
using CatGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void EmbeddedConfigGivesTheStoreAndEachLevelsCatAsACopy()
        {
            var go = new GameObject("Game");
            // While the object is inactive, Unity defers Awake until SetActive(true), so camera is
            // set before the game starts.
            go.SetActive(false);
            go.AddComponent<CatGame.Game>().camera = new GameObject("Main Camera").AddComponent<Camera>();
            go.SetActive(true);

            var game = CatGame.Game.instance;
            Assert.Equal(game.storeService.storeItemList.Count, game.gameConfig.MaxLevel);
            Assert.True(game.gameConfig.MaxLevel > 1);
            Assert.NotNull(game.gameConfig.GetConfig<Map>());

            var cat = game.storeService.GetEntity(2);
            Assert.Equal(2, cat.level);
            cat.gridId = 9;
            Assert.NotSame(cat, game.storeService.GetEntity(2));
            Assert.Equal(0, game.storeService.GetEntity(2).gridId);
        }
    }
}
