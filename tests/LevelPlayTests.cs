using UnityEngine;
using Xunit;

public class LevelPlayTests : GameTest
{
	[Fact]
	public void probe() {
		load("world 1-1");
		var log = new System.Text.StringBuilder();
		var t = find<Train>("Train"); var c = find<Car>("Car"); var w = find<Wagon>("Wagon");
		run("tap Train");
		for (int i = 0; i < 60; i++) { wait(0.5f); log.AppendLine($"{i*0.5f+0.5f} T{t?.transform.position} W{w?.transform.position} C{c?.transform.position} {c?.GetComponent<BoxCollider>()?.bounds.size} {t?.GetComponent<BoxCollider>()?.bounds.size} {find<TrackSwitch>("Track 1").selectedBranch}"); }
		System.IO.File.WriteAllText("/tmp/lp/probe.txt", log + "\n" + output);
	}
}
