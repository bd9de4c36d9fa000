/*
 * Serializable settings for drawing one mesh and material with shadow options, a rotation, and
 * batch sizes.
 */
using UnityEngine;

[System.Serializable]
public struct MeshRendererInitInfo
{
    public Mesh mesh;
    public Material material;
    public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
    public bool receiveShadows;
    public Vector3 rotation;
    public int batchSize;
    public int batchCount;
}
