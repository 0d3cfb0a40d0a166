/*
 * Animates four float properties of a water shader material, each with its own endless coroutine
 * chain. Each chain waits a random time, sets a random value, then schedules the next change. If
 * the shader is not supported, the renderer gets the fallback material and no chain starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WaterWaveConfiguration {
	public float minSecondsToChange;
	public float maxSecondsToChange;
	public float minValue;
	public float maxValue;
}

public class WaterWaves : MonoBehaviour {
	public WaterWaveConfiguration highPositiveWave;
	public WaterWaveConfiguration lowPositiveWave;
	public WaterWaveConfiguration negativeWave;
	public WaterWaveConfiguration height;
	public Material material;
	public Material fallbackMaterial;

	void Start () {
		if(!material.shader.isSupported) {
			GetComponent<Renderer>().material = fallbackMaterial;
		}
		else {
			LaunchConfigurationChange("HighPositiveFrequency", highPositiveWave);
			LaunchConfigurationChange("LowPositiveFrequency", lowPositiveWave);
			LaunchConfigurationChange("NegativeFrequency", negativeWave);
			LaunchConfigurationChange("Height", height);
		}
	}
	
	private void LaunchConfigurationChange(string name, WaterWaveConfiguration configuration) {
		// Both ranges are read again on every round, so a change to a configuration takes effect
		// at its next change.
		float time = Random.Range(configuration.minSecondsToChange, configuration.maxSecondsToChange);
		float value = Random.Range(configuration.minValue, configuration.maxValue);
		
		StartCoroutine(SetValue(name, value, time, configuration));
	}
	
	private IEnumerator SetValue(string name, float value, float time, WaterWaveConfiguration configuration) {
		yield return new WaitForSeconds(time);
		
		material.SetFloat(name, value);
		
		// Rescheduling itself keeps the chain going until the component's coroutines stop.
		LaunchConfigurationChange(name, configuration);
	}
}
