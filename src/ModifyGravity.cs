/*
 * Once the summed frame time passes initialDelay, sets gravityScale every frame to meanGravity
 * plus the amplitude times the curve at Time.time. With the defaults and a curve value of 1, that
 * gives 1.1.
 */
using UnityEngine;

public class ModifyGravity : MonoBehaviour 
{
	public AnimationCurve curve;
    public float meanGravity = 0.9f;
    public float gravityOscilationAmplitude = 0.2f;
    public float initialDelay;

    private float _elapsedTime;

	void Update () 
	{
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime > initialDelay)
        {
            GetComponent<Rigidbody2D>().gravityScale = meanGravity + gravityOscilationAmplitude * curve.Evaluate(Time.time);
        }
	}
}
