/*
 * Drives the level-select scene. Start gathers the worlds, wires each world's selection to select
 * and the unlock button to unlockSelectedWorld, then asks the WorldController whether a trophy or
 * a completed world should be recorded. At most one world stays highlighted. showUnlockForRegion
 * sets the button's state for a world, and enterWorld loads the level the controller suggests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectUI : MonoBehaviour {

	[SerializeField] private RegionUnlockButton regionButton;
	[SerializeField] private TrophyScreen trophyScreen;
	// The scene's worlds, found at Start and ordered by world id.
	private LevelSelectWorld[] worlds;
	private LevelSelectWorld selectedWorld;

	private void Start () {
		worlds = FindObjectsOfType<LevelSelectWorld>().OrderBy(w => w.worldIndex.id).ToArray();
		foreach (LevelSelectWorld world in worlds) {
			world.selectAction = select;
		}
		regionButton.registerOnClick(unlockSelectedWorld);

		WorldController worldController = Data.data().worldController;
		LevelSelectWorld trophyWorld;
		Rating rating;
		if (worldController.checkForTrophy(worlds, out trophyWorld, out rating)) {
			// The trophy index is the world id minus one, so world 2 shows trophy 1.
			trophyScreen.showTrophy(trophyWorld.worldIndex.id - 1, rating);
			Data.data().setRatingForWorld(trophyWorld.worldIndex, rating);
		}
		WorldId? completed = worldController.checkForCompletedWorld(worlds);
		if (completed != null) {
			Data.data().setWorldCompleted(completed.Value);
		}
	}

	private void select (LevelSelectWorld world) {
		// All other worlds are deselected first, so only the chosen one ends up selected.
		foreach (LevelSelectWorld other in worlds) {
			if (other != world) {
				other.setSelected(false);
			}
		}
		selectedWorld = world;
		world.setSelected(true);
	}

	private void unlockSelectedWorld () {
		LevelSelectWorld world = selectedWorld;
		// With no selection nothing happens. Clearing selectedWorld first makes a second click
		// return here instead of charging again.
		if (world == null) {return;}
		selectedWorld = null;
		// Deselected while still locked: setSelected(false) needs the selection object that
		// setColorful clears.
		world.setSelected(false);
		// The seasonal world unlocks without charge; any other world's price is taken from the
		// coin balance.
		if (world.worldIndex != WorldId.christmasWorld) {
			Data.data().changeCoins(-Data.data().priceForWorld(world.worldIndex));
		}
		Data.data().unlockWorld(world.worldIndex);
		world.setColorful();
		// An inverse pop shrinks the button away and deactivates it when done.
		regionButton.GetComponent<Pop>().perform(0, true);
	}

	public RegionUnlockButton showUnlockForRegion (LevelSelectWorld world) {
		regionButton.GetComponent<Pop>().perform();
		// There are three button states. The seasonal world gets its own look. A world whose
		// predecessor (id minus one) is still locked can't be bought. Otherwise the price shows,
		// flagged when coins fall short, for example a price of 100 with 80 coins.
		if (world.worldIndex == WorldId.christmasWorld) {
			regionButton.setSeasonal();
		} else if (!Data.data().worldIsUnlocked(new WorldId(world.worldIndex.id - 1))) {
			regionButton.setUnavailable();
		} else {
			int price = Data.data().priceForWorld(world.worldIndex);
			regionButton.setAmount(price, Data.data().loadCoins() < price);
		}
		return regionButton;
	}

	public void enterWorld (LevelSelectWorld world) {
		WorldController worldController = Data.data().worldController;
		// Collects this world's level ids and lets the controller pick one; a null pick leaves the
		// scene as it is.
		LevelId[] ids = worldController.levels.Where(l => l.worldId == world.worldIndex).Select(l => l.levelId).ToArray();
		Level level = worldController.suggestedLevelInLevels(ids);
		if (level != null) {
			SceneManager.LoadScene(level.levelId.sceneName());
		}
	}
}
