[System.Serializable]
public struct LevelId
{
	public int world, level;

	public LevelId(int world, int level) {
		this.world = world;
		this.level = level;
	}

	public string sceneName() {
		// Gives "world 2-3" for world 2, level 3, the form LevelControl.Start parses back.
		return "world " + world + "-" + level;
	}

	public static bool operator ==(LevelId a, LevelId b) { return a.world == b.world && a.level == b.level; }
	public static bool operator !=(LevelId a, LevelId b) { return !(a == b); }
	public override bool Equals(object other) { return other is LevelId && this == (LevelId)other; }
	/// <summary>
	/// World 2, level 3 gives 2003. It stays distinct while levels stay below 1000.
	/// </summary>
	public override int GetHashCode() { return world * 1000 + level; }
}
