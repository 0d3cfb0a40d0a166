using UnityEngine;

// One sprite moved by Parallax, with its factor.
public class ParallaxLayer
{
	public Transform transform;
	public float factor;
}
