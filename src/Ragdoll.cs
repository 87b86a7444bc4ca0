/*
 * Records each bone's world offset from this object at Start. While active is true, it snaps every
 * bone back to that offset each frame, so the bones follow this object's position but not its
 * rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    public List<BoneToRagdoll> connectedBones = new();
    public bool active;

    void Start()
    {
        foreach (var item in connectedBones)
        {
            item.SetOffset(transform.position);
        }
    }

    void Update()
    {
        if (!active) return;

        foreach (var item in connectedBones)
        {
            item.bone.position = transform.position + item.offset;
        }
    }
}

[System.Serializable]
public class BoneToRagdoll
{
    public Transform bone;
    public Vector3 offset;

    public void SetOffset(Vector3 pos)
    {
        offset = bone.position - pos;
    }
}
