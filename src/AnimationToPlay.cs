/*
 * Serializable data that pairs an Animator with an animation name and a level type.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationToPlay {
	public Animator animator;
	public string animation;
	public int levelType;
}
