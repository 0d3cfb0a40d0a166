using UnityEngine;

public class MoveMap : MonoBehaviour 
{
    public bool move;
    public float velocity = 1;

	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
        if (move)
        {
            // Moves upward by velocity units per second, independent of frame rate.
            transform.position += new Vector3(0, Time.deltaTime * velocity);
        }
	}
}
