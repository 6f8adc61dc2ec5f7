/*
 * Checks the level select scene: buying a locked region with coins, the unlock dialog for each
 * kind of region, and trophy screens awarded from per-world ratings. Each test sets coins or
 * ratings in Data before loading the scene, then reads labels, materials and saved state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : GameTest
{
	static Data d => Data.data();
	static string text(string name) => find<Text>(name).text;
	static LevelSelectWorld world(int i) => find<LevelSelectWorld>("World " + i);
	/// <summary>
	/// The ground material's name and its _Greyscale value show whether a region is unlocked.
	/// </summary>
	static Material ground(int i) => world(i).transform.Find("Ground").GetComponent<MeshRenderer>().sharedMaterial;

	[Fact]
	public void worlds() {
		// 600 coins cover the 500 price and leave 100.
		d.changeCoins(600);
		load("Level select");
		Assert.Equal("Colors", ground(1).name);
		Assert.StartsWith("Grey", ground(2).name);
		var lights = world(2).transform.Find("Lights").gameObject;
		Assert.False(lights.activeSelf);
		Assert.Null(Host.find("Unlock Button"));
		run("tap World 2");
		Assert.True(world(2).transform.Find("Selection").gameObject.activeSelf);
		Assert.Equal("Unlock region", text("Unlock Title"));
		Assert.Equal("500", text("Unlock Price"));
		run("click Unlock Button");
		Assert.Equal(100, d.loadCoins());
		Assert.True(d.worldIsUnlocked(new WorldId(2)));
		// The grey fades out over time: it is partway through just after unlocking and gone after
		// 2 s, when the lights come on.
		Assert.InRange(ground(2).GetFloat("_Greyscale"), 0.5f, 1);
		wait(2);
		Assert.Equal(0, ground(2).GetFloat("_Greyscale"));
		Assert.True(lights.activeSelf);
		Assert.Null(Host.find("Unlock Button"));
		run("tap World 1");
		Assert.Equal("world 1-1", SceneManager.GetActiveScene().name);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void unlockButton() {
		d.changeCoins(499);
		load("Level select");
		run("tap World 4");
		Assert.Equal("Seasonal region", text("Unlock Title"));
		// The seasonal region unlocks for free and spends none of the 499 coins.
		Assert.Equal("Free", text("Unlock Price"));
		run("click Unlock Button", "wait 1");
		Assert.True(d.worldIsUnlocked(WorldId.christmasWorld));
		Assert.Equal(499, d.loadCoins());
		run("tap World 3");
		// World 3 cannot be bought before world 2, so no price is shown and the button is
		// disabled.
		Assert.Equal("Not available yet", text("Unlock Title"));
		Assert.Equal("Unlock the region before it first", text("Unlock Subtitle"));
		Assert.Null(Host.find("Unlock Price"));
		Assert.False(find<Button>("Unlock Button").enabled);
		run("tap World 2");
		Assert.Equal("Region locked", text("Unlock Title"));
		Assert.Equal("Earn more coins to unlock it", text("Unlock Subtitle"));
		// With 499 coins, one short of 500, the dialog shows no button, so the click fails and
		// nothing changes.
		run("click Unlock Button");
		Assert.Contains("no button to click named Unlock Button", output.ToString());
		Assert.False(d.worldIsUnlocked(new WorldId(2)));
		Assert.Equal(499, d.loadCoins());
	}

	[Fact]
	public void trophies() {
		foreach (var l in d.worldController.levels)
			d.setRating(l.levelId, (Rating)new[] { 0, 2, 3, 1, 0 }[l.worldId.id]);
		load("Level select");
		Assert.Equal("You earned the silver Countryside Cup!", text("Trophy Title"));
		// World 1's rating was stored when its trophy was shown; world 2's is still notCompleted
		// even though its levels are rated.
		Assert.Equal(Rating.twoStars, d.ratingForWorld(new WorldId(1)));
		Assert.Equal(Rating.notCompleted, d.ratingForWorld(new WorldId(2)));
		var names = new[] { "Silver", "Gold", "Bronze" };
		for (int i = 1; i <= 3; i++)
			Assert.StartsWith(names[i - 1], find<MeshRenderer>("Trophy " + i).material.name);
		Assert.Null(Host.find("Trophy 4"));
		foreach (var l in d.worldController.levels.Where(l => l.worldId.id == 4)) d.setRating(l.levelId, Rating.threeStars);
		// Trophy 4 is fetched through its parent, because Host.find returned null for it while it
		// was inactive.
		var trophy = Host.find("Trophies").transform.Find("Trophy 4").gameObject;
		trophy.SetActive(true);
		Assert.Equal("Gold", trophy.GetComponent<MeshRenderer>().sharedMaterial.name);
		run("click Trophy Close");
		Assert.Null(Host.find("Trophy Screen"));
		// Successive loads show world 2's trophy, then world 4's, then none.
		load("Level select");
		Assert.Equal("You earned the gold Industry Cup!", text("Trophy Title"));
		load("Level select");
		Assert.Equal("You earned the gold Christmas Cup!", text("Trophy Title"));
		load("Level select");
		Assert.Null(Host.find("Trophy Screen"));
		Assert.Empty(Engine.errors);
	}
}
