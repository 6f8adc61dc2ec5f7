using System.Collections.Generic;
using UnityEngine;

public class CombineStatic : MonoBehaviour {

	public bool destroyEmpty;
	// Set by callers; combine() does not read it.
	public bool hideIfTooLow;

	// Most vertices one combined mesh may hold with 16-bit indices.
	private const int maxVertices = 65535;

	public void combine () {
		var groups = new List<CombineInstanceAndMaterial>();
		foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>()) {
			MeshRenderer renderer = filter.GetComponent<MeshRenderer>();
			// Renderers with several materials are left as they are.
			if (filter.sharedMesh == null || renderer == null || !renderer.enabled || renderer.sharedMaterials.Length != 1) {
				continue;
			}
			Mesh mesh = filter.sharedMesh;
			int index = groups.FindIndex(g => g.material == renderer.sharedMaterial && g.vertexCount + mesh.vertexCount <= maxVertices);
			if (index < 0) {
				groups.Add(new CombineInstanceAndMaterial { combineInstance = new List<CombineInstance>(), material = renderer.sharedMaterial });
				index = groups.Count - 1;
			}
			CombineInstanceAndMaterial group = groups[index];
			group.combineInstance.Add(new CombineInstance { mesh = mesh, transform = transform.worldToLocalMatrix * filter.transform.localToWorldMatrix });
			group.vertexCount += mesh.vertexCount;
			groups[index] = group;
			renderer.enabled = false;
		}

		foreach (CombineInstanceAndMaterial group in groups) {
			GameObject combined = new GameObject("Combined mesh");
			combined.transform.SetParent(transform, false);
			Mesh mesh = new Mesh();
			mesh.CombineMeshes(group.combineInstance.ToArray());
			combined.AddComponent<MeshFilter>().sharedMesh = mesh;
			combined.AddComponent<MeshRenderer>().sharedMaterial = group.material;
		}

		if (destroyEmpty) {
			foreach (Transform child in GetComponentsInChildren<Transform>()) {
				if (child != transform && child.childCount == 0 && child.GetComponents<Component>().Length == 1) {
					Destroy(child.gameObject);
				}
			}
		}
	}
}
