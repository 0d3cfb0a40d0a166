/*
 * Serializable bundle of scene objects and label showing one power-up slot.
 */
using UnityEngine;
using System;
using TMPro;

[Serializable]
public class PowerUpView
{
	public GameObject lockImage;
	public GameObject powerUp;
	public GameObject plusImage;
	public GameObject selectedParticles;
	public TextMeshPro amount;
	public PowerUpType type;
}
