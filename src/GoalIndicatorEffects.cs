/*
 * Flies a removed goal letter from the board to its slot in the indicator. GoalRemoved finds the
 * colour configuration for the letter type and starts DoEffect. DoEffect creates a tinted trail
 * and a glow, moves the trail along curves for effectTime seconds, removes the trail, plays the
 * glow and calls the callback. Letter types with no configuration get no effect and no callback.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class GoalIndicatorEffectsConfig
{
	public LetterType type;
	public Color color;
}

public class GoalIndicatorEffects : MonoBehaviour 
{
    public GameObject glow;
    public GameObject trail;
    public GoalIndicatorEffectsConfig[] configurations;
    public AnimationCurve travelCurve;
    public AnimationCurve goDownCurve;
	public float effectTime = 0.6f;
	public float goDownThreshold = 0.3f;
	public float goDownOffset = 1.0f;

    private Action _callback;

    public void GoalRemoved(LetterType type, Transform originalPosition, Transform goalIndicatorPosition, Action callback)
    {
       GoalIndicatorEffectsConfig configuration = null;
       foreach (GoalIndicatorEffectsConfig config in configurations)
       {
           if(config.type == type)
           {
               configuration = config;
               break;
           }
       }

       if(configuration != null)
       {
            // Each effect takes the callback held at its start, so overlapping effects call their own.
            _callback = callback;
            StartCoroutine(DoEffect(configuration, originalPosition.position, goalIndicatorPosition));
       }
    }

    IEnumerator DoEffect(GoalIndicatorEffectsConfig configuration, Vector3 originalPosition, Transform goalIndicatorPosition)
    {
        Action callback = _callback;
        // The glow is placed at the target at the start, but it only plays on arrival.
        GameObject glowInstance = Instantiate(this.glow);
        glowInstance.transform.position = goalIndicatorPosition.position;

        GameObject trailInstance = Instantiate(this.trail);
        TintParticles(trailInstance.transform, configuration.color);
        trailInstance.transform.position = originalPosition;

        //we play the trail particles
        trailInstance.GetComponent<ParticleSystem>().Play();

        float time = 0.0f;
        float yCoord = 0.0f;
		// The offset is measured once, so if the indicator slot moves during the flight, the trail
		// still ends at the old spot.
		Vector3 difference = goalIndicatorPosition.position - originalPosition;
		while(time < this.effectTime)
        {
            // The loop yields before each step, so every move uses the time of the frame that just
            // ended. On the last frame normalizedTime can go past 1, and the curves are then
            // evaluated beyond 1.
            yield return null;

            time = time + Time.deltaTime;
            float normalizedTime = time / effectTime;

			// x eases along travelCurve: x = start.x + difference.x * travelCurve(t).
			float xCoord  = originalPosition.x + (difference.x * this.travelCurve.Evaluate(normalizedTime));

			//first part of math's movement
			if(normalizedTime <= goDownThreshold)
            {
				yCoord = originalPosition.y - goDownOffset * this.goDownCurve.Evaluate( normalizedTime / goDownThreshold);
            }
			else
            {
				yCoord = originalPosition.y - goDownOffset + (difference.y + goDownOffset) * this.travelCurve.Evaluate( (normalizedTime - goDownThreshold) / (1.0f - goDownThreshold));
            }

            // z keeps the trail's own depth; only x and y follow the path.
            trailInstance.transform.position = new Vector3(xCoord, yCoord, trailInstance.transform.position.z);
        }

        // The trail is removed at arrival, with the material copies its tint made; the glow is left
        // 2 seconds to play out.
        foreach (ParticleSystem p in trailInstance.GetComponentsInChildren<ParticleSystem>())
        {
            Destroy(p.GetComponent<Renderer>().material);
        }
        Destroy(trailInstance);

        glowInstance.GetComponent<ParticleSystem>().Play();
        Destroy(glowInstance, 2.0f);

        // The callback is optional.
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Every particle system under the parent gets both the start colour and the colour of its
    /// renderer material.
    /// </summary>
    void TintParticles(Transform particlesParent, Color color)
    {
        ParticleSystem[] particlesWithGeometry = particlesParent.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem p in particlesWithGeometry)
        {
            p.startColor = color;
            p.GetComponent<Renderer>().material.color = color;
        }
    }

}
