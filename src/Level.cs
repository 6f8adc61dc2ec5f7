/// <summary>
/// Data-only record of a level's ids; it has no behaviour of its own.
/// </summary>
public class Level
{
	public LevelId levelId;
	public WorldId worldId;
	public LevelId[] dependencies;
	public LevelId? nextLevel;
}
