/// <summary>
/// A value-type world id, compared by its number. Id 4 is the fixed seasonal world that level
/// select treats specially.
/// </summary>
[System.Serializable]
public struct WorldId
{
	public static readonly WorldId christmasWorld = new WorldId(4);

	public int id;

	public WorldId(int id) {
		this.id = id;
	}

	public static bool operator ==(WorldId a, WorldId b) { return a.id == b.id; }
	public static bool operator !=(WorldId a, WorldId b) { return a.id != b.id; }
	public override bool Equals(object other) { return other is WorldId && this == (WorldId)other; }
	public override int GetHashCode() { return id; }
}
