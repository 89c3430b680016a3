using UnityEngine;
public class RenderIns : MonoBehaviour
{
    

    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        // A fresh one-element array is built every frame and holds only this object's transform.
        Matrix4x4[] matrices = new Matrix4x4[1];
        matrices[0].SetTRS(this.transform.position, this.transform.rotation, this.transform.lossyScale);
        // Draws one instance of the skinned mesh's shared mesh and material with shadows off.
        InstanceIndirectManage.RenderInstanceIndirect(gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh, matrices, gameObject.GetComponent<SkinnedMeshRenderer>().sharedMaterial, UnityEngine.Rendering.ShadowCastingMode.Off, 1);
    }
}
