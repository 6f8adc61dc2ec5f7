/*
 * Drives one world on the level-select map. On Start it greys a locked world by swapping its child
 * renderers' shared materials for private copies of the grey materials, then merges static meshes
 * through CombineStatic. setColorful later fades those copies' _Greyscale from 1 to 0 and
 * reactivates the objects that were hidden while locked. A tap fires onSelect, then either passes
 * a locked world (selection still set) to selectAction or asks LevelSelectUI to enter it.
 * setSelected toggles the highlight and the region unlock button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System;

public class LevelSelectWorld : MonoBehaviour, Interactable {

	[Header("World index number")]
	public WorldId worldIndex;
	[Header("Other properties")]
	public LevelSelectCube[] levelCubes;
	public LevelSelectPath[] paths;
	[SerializeField] private UnityEvent onSelect;
	[SerializeField] private bool selectable = true;
	[SerializeField] private Material greyMaterial;
	[SerializeField] private Material whiteMaterial;
	[SerializeField] private Material greyVertexColorMaterial;
	[SerializeField] private Material greyWaterMaterial;
	[SerializeField] private GameObject selection;
	[SerializeField] private GameObject[] disableWhenLocked;
	private RegionUnlockButton regionButton;
	private LevelSelectUI ui;

	public DropIn3D dropIn;
	/// <summary>
	/// Reads the GameObject name, which OnValidate sets to "World " plus worldIndex.id.
	/// </summary>
	public string worldId { get { return name; } }

	public Action<LevelSelectWorld> selectAction;
	private bool selected;
	public bool isGrey;

	private void OnValidate () {
		name = "World " + worldIndex.id;
	}

	private void Awake () {
		dropIn = GetComponent<DropIn3D>();
	}

	private void Start () {
		levelCubes = GetComponentsInChildren<LevelSelectCube>();
		paths = GetComponentsInChildren<LevelSelectPath>();

		bool worldLocked = !Data.data().worldIsUnlocked(worldIndex);
		if (worldLocked) {
			// Copying the grey materials means the fade in becomeColorful changes only the
			// renderers this world assigned them to, not other users of the assets.
			greyMaterial = Instantiate(greyMaterial);
			if (greyVertexColorMaterial != null) {
				greyVertexColorMaterial = Instantiate(greyVertexColorMaterial);
			}
			if (greyWaterMaterial != null) {
				greyWaterMaterial = Instantiate(greyWaterMaterial);
			}
			setGrey();
			if (worldIndex == WorldId.christmasWorld) {
				selection.SetActive(true);
			}
		} else {
			// A null selection is how interact tells an unlocked world from a locked one.
			selection = null;
		}

		CombineStatic combine = gameObject.AddComponent<CombineStatic>();
		combine.destroyEmpty = true;
		combine.hideIfTooLow = false;
		combine.combine();

		ui = FindObjectOfType<LevelSelectUI>();
	}

	public void setGrey () {
		isGrey = true;

		Renderer[] childRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < childRenderers.Length; i++) {
			setRendererGrey(childRenderers[i]);
		}

		foreach (GameObject g in disableWhenLocked) {
			g.SetActive(false);
		}
	}

	private void setRendererGrey (Renderer renderer) {
		Material[] mats = renderer.sharedMaterials;
		for (int i = 0; i < mats.Length; i++) {
			Material mat = mats[i];
			// A null slot is skipped.
			if (mat == null) {continue;}
			// Checks run in order, so a name containing both "Vertex" and "Colors" gets the
			// vertex-colour grey. Any other material without "Trophy" in its name becomes white.
			if (mat.name.Contains("Vertex")) {
				mats[i] = greyVertexColorMaterial;
			} else if (mat.name.Contains("Colors")) {
				mats[i] = greyMaterial;
			} else if (mat.name.Contains("Water")) {
				mats[i] = greyWaterMaterial;
			} else if (!mat.name.Contains("Trophy")) {
				mats[i] = whiteMaterial;
			}
		}
		// sharedMaterials hands back a copy of the array, so the edited array must be assigned
		// back for the swaps to apply.
		renderer.sharedMaterials = mats;
	}

	public void setColorful () {
		isGrey = false;
		selection = null;
		StartCoroutine(becomeColorful());
	}

	private IEnumerator becomeColorful () {
		float greyAmount = 1f;
		while (greyAmount > 0) {
			greyMaterial.SetFloat("_Greyscale", greyAmount);
			if (greyVertexColorMaterial != null) {
				greyVertexColorMaterial.SetFloat("_Greyscale", greyAmount);
			}
			if (greyWaterMaterial != null) {
				greyWaterMaterial.SetFloat("_Greyscale", greyAmount);
			}
			// Each step lowers greyAmount by 0.03 and then waits 0.01 s, so the loop runs about 34
			// times. The last pass uses 0.01, and the loop exits at about -0.02, which is why the
			// value is then pinned to 0.
			greyAmount -= 0.03f;
			yield return new WaitForSeconds(0.01f);
		}
		greyMaterial.SetFloat("_Greyscale", 0);
		if (greyVertexColorMaterial != null) {
			greyVertexColorMaterial.SetFloat("_Greyscale", 0);
		}
		if (greyWaterMaterial != null) {
			greyWaterMaterial.SetFloat("_Greyscale", 0);
		}

		foreach (GameObject g in disableWhenLocked) {
			g.SetActive(true);
		}
	}

	public void interact (Vector3 point) {
		// Invoke this world's set onSelect event (onClick equivalent)
		onSelect.Invoke();
		if (selection) {
			// the world is locked and bringing up the unlocker menu
			if (selectable) {
				// selectAction is called without a null check, so it must be assigned before a
				// locked, selectable world is tapped.
				selectAction(this);
			}
		} else {
			ui.enterWorld(this);
		}
	}

	public void setSelected (bool selected, bool showFinger=false) {
		// A call with the current state returns early, so the unlock button is shown or popped
		// only on a change.
		if (selected == this.selected) {return;}
		this.selected = selected;
		showSelection(selected);
		if (selected) {
			regionButton = ui.showUnlockForRegion(this);
			if (showFinger) {
				showRegionButtonFinger();
			}
		} else if (regionButton != null && regionButton.pop != null) {
			regionButton.pop.perform(0);
		}
	}

	private void showSelection (bool show) {
		selection.SetActive(show);
	}

	private void showRegionButtonFinger () {
		regionButton.showFinger();
	}

	public void disablePhysics () {
		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach (Collider collider in colliders) {
			// Only colliders on layer 14 are disabled. The other colliders in the children stay
			// enabled.
			if (collider.gameObject.layer == 14) {
				collider.enabled = false;
			}
		}
	}
}
