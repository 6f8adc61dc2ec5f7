using UnityEngine;
using UnityEngine.UI;
using Xunit;
using System.Linq;

public class LevelSelectTests : GameTest
{
	[Fact]
	public void dbg() {
		load("Level select");
		run("tap World 4");
		var b = Host.find("Unlock Button");
		System.IO.File.WriteAllText("/tmp/lsel-helper/dbg.txt", output + "\nbtn " + (b != null) + " " + find<RegionUnlockButton>("Unlock Button") + " title=" + string.Join("|", b.GetComponentsInChildren<Text>(true).Select(t => t.name + ":" + t.text + ":" + t.gameObject.activeInHierarchy)) + "\nerrors " + string.Join("\n", Engine.errors));
	}
}
