/*
 * Tests drive the shop scene through a Game object by running named commands, then check UI
 * objects, PlayerPrefs keys and static selection state. Several tests build a second Game after
 * acting, to prove that purchases and selections persist through PlayerPrefs. PlayerPrefs and
 * ShopController.selectedPlayer are shared across tests, so each test starts from Scene.Fresh() or
 * clears PlayerPrefs itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	[Fact]
	public void CharactersWrapAndAreBoughtOnlyForTheirPriceAndStayBought()
	{
		Game game = Scene.Fresh();
		// Stepping back from the first character wraps to index 2, so the shop holds three
		// characters.
		game.Run("prev");
		Assert.Equal(2, ShopController.selectedPlayer);
		// Two steps forward go 2 → 0 → 1, landing on unowned character 1: its play button is
		// hidden and its buy button shows its price.
		game.Run("next", "next");
		Assert.False(game.shop.playButton.activeSelf);
		Assert.Equal("500", game.shop.buyButton.GetComponentInChildren<Text>().text);
		game.Run("buy");
		Assert.True(game.shop.noMoneyPopup.activeSelf);
		Assert.False(game.shop.boughtPlayers[1]);
		// With 600 points the 500 purchase succeeds and leaves 600 − 500 = 100.
		PlayerPrefs.SetInt("scores", 600);
		game.Run("buy");
		Assert.Equal(100, PlayerPrefs.GetInt("scores"));
		Assert.True(game.shop.playButton.activeSelf);
		// A new Game reads the saved selection and bought flag back, so character 1 stays selected
		// and owned.
		game = new Game();
		Assert.Equal(1, ShopController.selectedPlayer);
		Assert.True(game.shop.boughtPlayers[1]);
	}

	[Fact]
	public void PlayPointsTheCameraAndTheGeneratorAtTheSelectedRunner()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("scores", 1000);
		Game game = new Game();
		// Character 2 is bought from the 1000 points before play; one waited second lets the
		// camera settle near z = 4.
		game.Run("prev", "buy", "play", "wait 1");
		Player runner = game.runners[2];
		Assert.Same(runner.transform, game.cam.target);
		Assert.Same(runner, game.generator.player);
		Assert.InRange(game.cam.transform.position.z, 3.9f, 4f);
	}

	[Fact]
	public void OutfitsSelectOwnedItemsSellTheRestAndAreWornAfterClosing()
	{
		PlayerPrefs.DeleteAll();
		// These keys mark character 1 as owned and selected, so the outfit commands act on runner
		// 1.
		PlayerPrefs.SetInt("playerBought1", 1);
		PlayerPrefs.SetInt("playerSelected", 1);
		Game game = new Game();
		Customizer customizer = game.runners[1].GetComponent<Customizer>();
		game.Run("outfit", "item next 0");
		Assert.Equal(0, customizer.itemSelectedNumbers[0]);
		Assert.Equal("100", game.outfit.itemBuyButtons[0].GetComponentInChildren<Text>().text);
		game.Run("item buy 0");
		Assert.True(game.shop.noMoneyPopup.activeSelf);
		Assert.False(customizer.boughtHats[1]);
		PlayerPrefs.SetInt("scores", 100);
		// Exactly 100 points pays for the hat and leaves 0; the worn material is checked after
		// closing and again after a reload.
		game.Run("item buy 0", "item next 0", "close");
		Assert.Equal(0, PlayerPrefs.GetInt("scores"));
		Assert.Equal("Hat1", customizer.models[0].sharedMaterials[0].name);
		game = new Game();
		Assert.Equal("Hat1", game.runners[1].GetComponent<Customizer>().models[0].sharedMaterials[0].name);
	}

	[Fact]
	public void EachOutfitSlotWrapsAtItsOwnCount()
	{
		Game game = Scene.Fresh();
		Customizer customizer = game.Runner.GetComponent<Customizer>();
		game.Run("outfit");
		// Four forward steps on slot 1 read 1, 2, 3, 0, so slot 1 wraps after four materials.
		int[] jackets = Enumerable.Range(0, 4).Select(i => { game.Run("item next 1"); return customizer.itemMaterialNumbers[1]; }).ToArray();
		Assert.Equal(new[] { 1, 2, 3, 0 }, jackets);
		// Stepping back on slot 2 gives 1, so that slot wraps at two materials.
		game.Run("item prev 2");
		Assert.Equal(1, customizer.itemMaterialNumbers[2]);
	}

	[Fact]
	public void TheNightIsBoughtForItsCostAndSwitchesTheLook()
	{
		Game game = Scene.Fresh();
		game.Run("buynight");
		Assert.True(game.shop.noMoneyPopup.activeSelf);
		Assert.True(game.shop.nightModeLocker.activeSelf);
		// Setting the score to exactly the cost makes the purchase succeed and leaves 0.
		PlayerPrefs.SetInt("scores", game.shop.nightModeCost);
		game.Run("buynight", "night");
		Assert.Equal(0, PlayerPrefs.GetInt("scores"));
		Assert.Equal("Night", RenderSettings.skybox.name);
		Assert.Equal(0.2f, RenderSettings.fogColor.b);
		Assert.Equal(0f, RenderSettings.ambientIntensity);
		Assert.False(game.sun.activeSelf);
		game.Run("day");
		Assert.Equal("Day", RenderSettings.skybox.name);
		Assert.Equal(1f, RenderSettings.ambientIntensity);
		Assert.True(game.sun.activeSelf);
		Assert.False(new Game().shop.nightModeLocker.activeSelf);
	}

	[Fact]
	public void ARewardedAdCreditsTheConfiguredPointsAndHidesThePopup()
	{
		Game game = Scene.Fresh();
		// The failed purchase opens the popup first, so the test can check that the reward closes
		// it.
		game.Run("buynight", "reward 1");
		Assert.Equal(1000, PlayerPrefs.GetInt("scores"));
		Assert.Equal("1000", game.shop.moneyText.text);
		Assert.False(game.shop.noMoneyPopup.activeSelf);
	}

	[Fact]
	public void SelectingAJumpMarksItAndGivesTheOtherOwnedOnesTheirSelectButton()
	{
		Game game = Scene.Fresh();
		// Jump 2 gets no select button, which shows that only owned jumps that are not selected
		// show one.
		game.Run("jump 0", "jump 1");
		CellJump[] jumps = game.jumpSelector.Jumps;
		Assert.Equal(new[] { false, true, false }, jumps.Select(j => j.IsSelected));
		Assert.Equal(new[] { true, false, false }, jumps.Select(j => j.ButtonSelect.activeSelf));
		Assert.Same(jumps[1].transform, game.jumpSelector.transform.parent);
		Assert.Equal(jumps[1].transform.position, game.jumpSelector.transform.position);
	}

	[Fact]
	public void PlayTurnsTheGameSceneFlagOn()
	{
		// The flag is cleared first, so the assertion shows that "play" sets it.
		GameStateManager.Instance.SetGameSceneFlag(false);
		Game game = Scene.Fresh();
		game.Run("play");
		Assert.True(GameStateManager.Instance.IsGameScene);
	}

	[Fact]
	public void FirstItemsAndCharacterAreOwnedWithoutAKeyAndASaveNeverClearsABoughtFlag()
	{
		Game game = Scene.Fresh();
		Customizer customizer = game.Runner.GetComponent<Customizer>();
		Assert.True(game.shop.boughtPlayers[0]);
		Assert.True(customizer.boughtHats[0] && customizer.boughtJackets[0] && customizer.boughtPants[0]);
		game.Run("outfit");
		// The keys are set while the outfit screen is open, so closing it and switching character
		// must not overwrite them with 0.
		PlayerPrefs.SetInt("player0_item0_bought2", 1);
		PlayerPrefs.SetInt("playerBought2", 1);
		game.Run("close", "next");
		Assert.Equal(1, PlayerPrefs.GetInt("player0_item0_bought2"));
		Assert.Equal(1, PlayerPrefs.GetInt("playerBought2"));
	}
}
