/*
 * Plays the animator clips configured for a bonus letter on demand: every removal clip, only the
 * clips tagged with one letter type, or the selection or deselection clips. On removal it also
 * switches the attached objects, and it can spawn cross particles on the letters placed in
 * lettersInCross.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One animator plus the state name to play on it; type is read only when the entry sits in the
/// per-type list.
/// </summary>
[Serializable]
public class BonusLetterAnimation
{
	public Animator animator;
	public string animation;
    public LetterType type;
}

public class BonusLetter : MonoBehaviour
{
    public BonusLetterAnimation[] animationsToPlay;
    public GameObject objectToEnable, objectToDisable;

    public BonusLetterAnimation[] animationsToPlayPerType;
    public BonusLetterAnimation[] animationsToPlayWhenSelected;
    public BonusLetterAnimation[] animationsToPlayWhenDeselected;

    public List<Letter> lettersInCross;
    
    /// <summary>
    /// Plays every clip in animationsToPlay, then enables objectToEnable and destroys
    /// objectToDisable. Either object may be null and is then skipped.
    /// </summary>
    public void PlayBonusAnimation()
    {
        for (int i = 0; i < animationsToPlay.Length; i++)
        {
            BonusLetterAnimation animation = animationsToPlay[i];

            animation.animator.Play(animation.animation);
        }

        if (objectToEnable != null)
        {
            objectToEnable.SetActive(true);
        }

        if (objectToDisable != null)
        {
            Destroy(objectToDisable);
        }

    }

    /// <summary>
    /// Plays only entries whose type equals the argument, so with no match nothing plays. For
    /// example, passing ICE plays the ICE-tagged entries and skips the ICE_BROKEN ones.
    /// </summary>
    public void PlayBonusAnimation(LetterType type)
    {
        for (int i = 0; i < animationsToPlayPerType.Length; i++)
        {
            BonusLetterAnimation animation = animationsToPlayPerType[i];

            if (animation.type == type)
            {
                animation.animator.Play(animation.animation);
            }
        }
    }

    /// <summary>
    /// The letter argument is not read; isSelected alone picks which list plays.
    /// </summary>
    public void Select(bool isSelected, Letter letter)
    {
        if (isSelected)
        {
            for (int i = 0; i < animationsToPlayWhenSelected.Length; i++)
            {
                BonusLetterAnimation animation = animationsToPlayWhenSelected[i];

                animation.animator.Play(animation.animation);
            }
        }
        else
        {
            for (int i = 0; i < animationsToPlayWhenDeselected.Length; i++)
            {
                BonusLetterAnimation animation = animationsToPlayWhenDeselected[i];

                animation.animator.Play(animation.animation);
            }
        }
    }

    /// <summary>
    /// A letter in the same column as the centre letter gets the vertical particle, and every other
    /// letter gets the horizontal one. A null list spawns nothing.
    /// </summary>
    public void InstantiateParticlesInCross (Letter letter, GameObject horizontalParticle, GameObject verticalParticle) {
        if (lettersInCross != null) {
            foreach (Letter letterInCross in lettersInCross) {

                GameObject particleToInstantiate = horizontalParticle;

                if (letterInCross.column == letter.column) {
                    particleToInstantiate = verticalParticle;
                }

                // Created at the prefab's own placement, then moved onto the target letter.
                GameObject instance = Instantiate (particleToInstantiate) as GameObject;

                instance.transform.position = letterInCross.transform.position;
            }
        }
    }
}
