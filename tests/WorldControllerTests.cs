/*
 * Checks WorldController's rules for level access, next and suggested levels, world ratings,
 * trophies and completed worlds. Ratings are written straight into Data and no scene is loaded.
 * The worlds helper builds bare LevelSelectWorld components with only worldIndex set.
 */
using System.Linq;
using Xunit;

public class WorldControllerTests : GameTest
{
	static WorldController wc => Data.data().worldController;
	static LevelId id(int w, int l) => new LevelId(w, l);
	static void rate(Rating r, params LevelId[] ids) { foreach (var i in ids) Data.data().setRating(i, r); }
	static LevelId[] world(int w) => wc.levels.Where(l => l.worldId.id == w).Select(l => l.levelId).ToArray();
	static LevelSelectWorld[] worlds(params int[] ids) => ids.Select(i => make<LevelSelectWorld>("worldIndex", new WorldId(i))).ToArray();
	static string next(int w, int l) => wc.nextLevel(wc.levelForId(id(w, l)))?.levelId.sceneName();
	static string suggested(params LevelId[] ids) => wc.suggestedLevelInLevels(ids)?.levelId.sceneName();

	[Fact]
	public void progress() {
		Assert.True(wc.levelAccessible(id(1, 1)));
		Assert.False(wc.levelAccessible(id(1, 2)));
		Assert.Equal("world 1-1", suggested(world(1)));
		// Rating 1-1 opens 1-2, which becomes both its next level and the suggested one.
		rate(Rating.threeStars, id(1, 1));
		Assert.True(wc.levelAccessible(id(1, 2)));
		Assert.Equal("world 1-2", next(1, 1));
		Assert.Equal("world 1-2", suggested(world(1)));
		// A world stays notCompleted until every level is rated, and then takes its lowest rating,
		// as the ratings test shows.
		Assert.Equal(Rating.notCompleted, wc.calculateRatingForWorld(new WorldId(1)));
		rate(Rating.twoStars, world(1));
		Assert.Equal(Rating.twoStars, wc.calculateRatingForWorld(new WorldId(1)));
		var ws = worlds(1, 2);
		// World 1's new two-star rating earns a trophy and makes it count as completed.
		Assert.True(wc.checkForTrophy(ws, out var w, out var r));
		Assert.Same(ws[0], w);
		Assert.Equal(Rating.twoStars, r);
		Assert.Equal(1, wc.checkForCompletedWorld(ws)?.id);
		Assert.False(Preferences.unlockEvilTrain);
	}

	[Fact]
	public void graph() {
		Assert.Null(suggested(world(2)));
		rate(Rating.oneStar, id(2, 3), id(3, 2));
		Assert.False(wc.levelAccessible(id(3, 4)));
		// nextLevel moves to another unrated level rather than to the next number: from 3-2 it
		// gives 3-1, then 3-3 once 3-1 is rated, then 3-4.
		Assert.Equal("world 3-1", next(3, 2));
		rate(Rating.oneStar, id(3, 1));
		Assert.Equal("world 3-3", next(3, 2));
		rate(Rating.oneStar, id(3, 3));
		Assert.True(wc.levelAccessible(id(3, 4)));
		Assert.Equal("world 3-4", next(3, 2));
		Assert.Null(next(1, 4));
		rate(Rating.oneStar, id(1, 1), id(1, 2));
		// 2-1 is still locked, so 1-2 is suggested instead.
		Assert.Equal("world 1-2", suggested(id(1, 1), id(1, 2), id(2, 1)));
		Assert.False(wc.levelAccessible(id(2, 1)));
		Data.data().everythingUnlocked = true;
		Assert.True(wc.levelAccessible(id(2, 1)));
	}

	[Fact]
	public void ratings() {
		rate(Rating.threeStars, world(1));
		rate(Rating.oneStar, id(1, 3));
		Assert.Equal(Rating.oneStar, wc.calculateRatingForWorld(new WorldId(1)));
		Assert.Equal(Rating.notCompleted, wc.calculateRatingForWorld(new WorldId(9)));
		var ws = worlds(1, 2, 4);
		// A one-star world earns no trophy, and worlds 2 and 4 are still unrated.
		Assert.False(wc.checkForTrophy(ws, out _, out _));
		rate(Rating.twoStars, id(1, 3));
		rate(Rating.threeStars, world(2));
		Data.data().setRatingForWorld(new WorldId(1), Rating.twoStars);
		// World 1's stored rating already matches its two stars, so the trophy goes to world 2 at
		// three stars. Raising 1-3 afterwards earns world 1 a trophy again.
		Assert.True(wc.checkForTrophy(ws, out var w, out var r));
		Assert.Equal((ws[1], Rating.threeStars), (w, r));
		rate(Rating.threeStars, id(1, 3));
		Assert.True(wc.checkForTrophy(ws, out w, out r));
		Assert.Same(ws[0], w);
		Assert.Equal(1, wc.checkForCompletedWorld(ws)?.id);
		Data.data().setWorldCompleted(new WorldId(1));
		Data.data().setWorldCompleted(new WorldId(2));
		Assert.Null(wc.checkForCompletedWorld(ws));
		rate(Rating.oneStar, world(4));
		Assert.False(Preferences.unlockEvilTrain);
		// World 4 counts as completed at one star, and reporting it sets unlockEvilTrain.
		Assert.Equal(4, wc.checkForCompletedWorld(ws)?.id);
		Assert.True(Preferences.unlockEvilTrain);
	}
}
