/*
 * Handles a tap on a wagon of a user-controlled train. It toggles the train between stopped and
 * moving, makes the locomotive and every wagon bob toward one side, and tells the level controller
 * that the train was started.
 */
using UnityEngine;

public class WagonInteract : MonoBehaviour, Interactable
{
	
	public void interact(Vector3 point)
	{
		var wagon = transform.parent.GetComponent<Wagon>();
		var train = wagon.getTrain();

		if (!train.userControl)
		{
			return;
		}

		train.ToggleStop();

        var rPoint = wagon.transform.position + wagon.transform.right * 5;
        var lPoint = wagon.transform.position - wagon.transform.right * 5;

        var direction = 0f;
        // The tap picks the side: a point at least as near the spot five units to the right gives
        // 1, and one nearer the left gives -1.
        if (Vector3.Distance(point, rPoint) > Vector3.Distance(point, lPoint))
        {
            direction = -1;
        } else {
            direction = 1;
        }
		var bobbing = train.meshes.GetComponent<Bobbing>();
		if (bobbing == null) bobbing = train.meshes.AddComponent<Bobbing>();
		bobbing.StartBob(direction);
		foreach(var wag in train.wagons)
		{
			var wagonBobbing = wag.meshes.GetComponent<Bobbing>();
			if (wagonBobbing == null) wagonBobbing = wag.meshes.AddComponent<Bobbing>();
			wagonBobbing.StartBob(direction);
		}

		LevelControl.levelControl().didStartTrain();
	}
}
