/*
 * Answers level-progress questions from the levels list and the saved ratings in Data. It finds a
 * level by id, decides access from its dependencies' ratings, chooses the next or suggested level,
 * and rates a world by its worst level. The two check methods scan level-select worlds and report
 * only the first one that has earned a new trophy or has just become completed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WorldController : MonoBehaviour
{
	[HideInInspector]
	public List<Level> levels;

	public Level levelForId (LevelId id)
	{
		foreach(var level in levels)
		{
			if (level.levelId == id)
				return level;
		}
		Debug.Log ("Level not found for ID: " + id);
		return null;
	}

	public bool levelAccessible (LevelId id) {
		if (Data.data().everythingUnlocked) {
			return true;
		}
		return levelAccessible (levelForId(id));
	}

	/// <summary>
	/// A level is open when none of its dependencies is still rated notCompleted, so a level with
	/// no dependencies is always open.
	/// </summary>
	public bool levelAccessible (Level level) {
		foreach(var dependency in level.dependencies)
		{
			if (Data.data().getRating (dependency) == Rating.notCompleted)
				return false;
		}
		return true;
	}

	public Level nextLevel (Level from) {
		if (from.nextLevel == null) {
			return null;
		}
		var level = levelForId(from.nextLevel.Value);
		if (levelAccessible(level)) {
			return level;
		}
		//search next level dependencies
		while(level != null) {
			// The direct successor is locked here, so this walks back through its dependencies
			// other than from and returns the first open one. If none is open, the walk continues
			// from the last locked dependency seen, and it ends with null once a level has no such
			// dependencies.
			Level otherLevel = null;
			foreach (var dependency in level.dependencies) {
				if (dependency != from.levelId) {
					var dependencyLevel = levelForId(dependency);
					if (levelAccessible (dependencyLevel)) {
						return dependencyLevel;
					} else {
						otherLevel = dependencyLevel; //follow path but don't count as completed
					}
				}
			}
			level = otherLevel;
		}
		return null;
	}

	public Level suggestedLevelInLevels (LevelId[] levelIds) {
		var data = Data.data();

		// Order matters: the first open but unfinished id in levelIds wins, else the last open
		// one, so a fully finished group suggests its final level.
		var accesible = levelIds.Where(levelId => this.levelAccessible(levelId));
		var notDone = accesible.Where(levelId => data.getRating(levelId) == Rating.notCompleted);
		if (notDone.Count() > 0) {
			return levelForId(notDone.First());
		} else if (accesible.Count() > 0) {
			return levelForId(accesible.Last());
		} else {
			return null;
		}
	}

	public Rating calculateRatingForWorld (WorldId worldId) {
		

		// The world's rating is the lowest-ordered rating among its levels, and a world with no
		// levels counts as notCompleted.
		Rating? worstRating = null;

		var count = levels.Count;
		for(var i = 0; i < count; i++)
		{
			var level = levels[i];
			if (level.worldId != worldId)
				continue;

			var rating = Data.data().getRating(level.levelId);
			if (worstRating == null || rating < worstRating.Value) {
				worstRating = rating;
			}
		}
		return worstRating == null ? Rating.notCompleted : worstRating.Value;
	}

	//Given a list of world selections finds if any world has a trophy
	//for it
	public bool checkForTrophy (LevelSelectWorld[] worlds, out LevelSelectWorld worldOut, out Rating ratingOut) {
		var length = worlds.Length;
		for(var i = 0; i < length; i++)
		{
			var world = worlds[i];
			var worldId = world.worldIndex;
			var savedRating = Data.data().ratingForWorld(worldId);
			var calculatedRating = calculateRatingForWorld(worldId);
			// Only ratings above oneStar that beat the saved rating earn a trophy, and only the
			// first such world is reported.
			if (calculatedRating > Rating.oneStar && calculatedRating > savedRating) {
				worldOut = world;
				ratingOut = calculatedRating;
				return true;
			}
		}
		worldOut = null;
		ratingOut = Rating.notCompleted;
		return false;
	}

	public WorldId? checkForCompletedWorld (LevelSelectWorld[] worlds) {
		var length = worlds.Length;
		for(var i = 0; i < length; i++)
		{
			var world = worlds[i];
			if (Data.data().worldIsCompleted(world.worldIndex)) {
				continue;
			}
			var calculatedRating = calculateRatingForWorld(world.worldIndex);
			if (calculatedRating > Rating.notCompleted) {
				// Completing the christmas world also sets a preference as a side effect, but the
				// completion itself is not recorded here.
				if (world.worldIndex == WorldId.christmasWorld) {
					Preferences.unlockEvilTrain = true;
				}
				return world.worldIndex;
			}
		}
		return null;
	}

}
