using System.Collections.Generic;
using UnityEngine;

// Saved values are read and written through PlayerPrefs on every call; only the parsed
// Resources files (strings, level graph) are kept.
public class Data
{
	static Data instance;

	Dictionary<string, string> strings;
	List<Level> levels;
	Dictionary<int, int> prices;
	WorldController controller;

	public static Data data() {
		if (instance == null)
			instance = new Data();
		return instance;
	}

	public string localizedString(string key) {
		if (strings == null) {
			strings = new Dictionary<string, string>();
			foreach (var line in lines("strings")) {
				int i = line.IndexOf('=');
				if (i > 0)
					strings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
			}
		}
		string text;
		return strings.TryGetValue(key, out text) ? text : key;
	}

	public Rating getRating(LevelId id) { return (Rating)PlayerPrefs.GetInt("rating " + id.sceneName(), 0); }
	public void setRating(LevelId id, Rating rating) { PlayerPrefs.SetInt("rating " + id.sceneName(), (int)rating); }

	public Rating ratingForWorld(WorldId world) { return (Rating)PlayerPrefs.GetInt("world rating " + world.id, 0); }
	public void setRatingForWorld(WorldId world, Rating rating) { PlayerPrefs.SetInt("world rating " + world.id, (int)rating); }

	public bool worldIsCompleted(WorldId world) { return flag("world completed " + world.id); }
	public void setWorldCompleted(WorldId world) { setFlag("world completed " + world.id, true); }

	public bool worldIsUnlocked(WorldId world) {
		return world.id == 1 || flag("world unlocked " + world.id) || everythingUnlocked;
	}
	public void unlockWorld(WorldId world) { setFlag("world unlocked " + world.id, true); }

	public int priceForWorld(WorldId world) {
		loadGraph();
		int price;
		return prices.TryGetValue(world.id, out price) ? price : 0;
	}

	public void changeCoins(int delta) { PlayerPrefs.SetInt("coins", loadCoins() + delta); }
	public int loadCoins() { return PlayerPrefs.GetInt("coins", 0); }

	public void resetEverything() { PlayerPrefs.DeleteAll(); }

	public bool didPlayIntro { get { return flag("did play intro"); } set { setFlag("did play intro", value); } }
	public bool adsRemoved { get { return flag("ads removed"); } set { setFlag("ads removed", value); } }
	public bool everythingUnlocked { get { return flag("everything unlocked"); } set { setFlag("everything unlocked", value); } }

	public WorldController worldController {
		get {
			if (controller == null) {
				loadGraph();
				var go = new GameObject("WorldController");
				Object.DontDestroyOnLoad(go);
				controller = go.AddComponent<WorldController>();
				controller.levels = new List<Level>(levels);
			}
			return controller;
		}
	}

	bool flag(string key) { return PlayerPrefs.GetInt(key, 0) != 0; }
	void setFlag(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

	// levels.txt: "world W PRICE", or "level W-L [DEPENDENCY...] [> NEXT]"
	void loadGraph() {
		if (levels != null)
			return;
		levels = new List<Level>();
		prices = new Dictionary<int, int>();
		foreach (var line in lines("levels")) {
			var words = line.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (words[0] == "world") {
				prices[int.Parse(words[1])] = int.Parse(words[2]);
			} else if (words[0] == "level") {
				var level = new Level { levelId = parseId(words[1]) };
				level.worldId = new WorldId(level.levelId.world);
				var dependencies = new List<LevelId>();
				for (int i = 2; i < words.Length; i++) {
					if (words[i] == ">")
						level.nextLevel = parseId(words[++i]);
					else
						dependencies.Add(parseId(words[i]));
				}
				level.dependencies = dependencies.ToArray();
				levels.Add(level);
			}
		}
	}

	static LevelId parseId(string text) {
		var parts = text.Split('-');
		return new LevelId(int.Parse(parts[0]), int.Parse(parts[1]));
	}

	static IEnumerable<string> lines(string resource) {
		foreach (var raw in Resources.Load<TextAsset>(resource).text.Split('\n')) {
			var line = raw.Trim();
			if (line.Length > 0 && line[0] != '#')
				yield return line;
		}
	}
}
