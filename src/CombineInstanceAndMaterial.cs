/*
 * Bundles a list of combine instances with one material and a vertex count.
 */
using System.Collections.Generic;
using UnityEngine;

internal struct CombineInstanceAndMaterial
{
    public List<CombineInstance> combineInstance;
    public Material material;
    public int vertexCount;
}
