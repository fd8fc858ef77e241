// Stand-in for the soft-body asset (SoftObject, SoftSprite): plain data, no physics. A SoftObject has its
// joints (the host makes four), each a Rigidbody2D and a Collider2D; a SoftSprite holds the texture drawn.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SoftJoint
{
    public Rigidbody2D Rigidbody2D;
    public Collider2D Collider;
}

public class SoftObject : MonoBehaviour
{
    public List<SoftJoint> Joints = new List<SoftJoint>();
}

public class SoftSprite : MonoBehaviour
{
    public Texture2D Sprite;
}
