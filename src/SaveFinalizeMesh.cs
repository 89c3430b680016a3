/*
 * Runs in edit mode too and exposes a save flag and a mesh name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SaveFinalizeMesh : MonoBehaviour
{
    public bool SaveAttachedMesh;

    public string MeshName = "NewMesh";

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
