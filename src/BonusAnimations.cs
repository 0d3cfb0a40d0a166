/*
 * Turns letter events broadcast through Messenger into visual effects. It subscribes in Start and
 * unsubscribes in OnDestroy, so it only reacts while the component is alive. When a letter changes
 * type or is removed, it spawns particle prefabs at the letter's x and y with z forced to 0. It
 * also reparents the letter's bonusLetter object under sceneParent and asks its BonusLetter
 * component to play. Some removal cases rebroadcast "BonusAnimationPlayed" with the same letter,
 * and star events send a travelling star toward one of three target transforms.
 */
using UnityEngine;

public class BonusAnimations : MonoBehaviour
{
    public GameObject x2;
    public GameObject x3;
    public GameObject ink;
    public GameObject doubleWord;
    public GameObject jellyParticlesHorizontal, jellyParticlesVertical;

    public GameObject particles;
    public GameObject scoreParticles;
    public GameObject iceParticles;
    public Transform scoreParticlesDestination;
    public Transform rescueParticlesDestination;

    public GameObject starObtained;

    public Transform star1, star2, star3;

    public Transform sceneParent;
    /// <summary>
    /// Y position the rescue bonus object is moved to on Bottle levels; its x and z are kept.
    /// </summary>
    public float bottleY = 9.22f;
    
    private void Start()
    {
        Messenger.AddListener<Letter>("LetterRemoved", OnLetterRemoved);
        Messenger.AddListener<Letter, LetterType>("LetterChangedType", OnLetterChangedType);
        Messenger.AddListener<int>("StarObtained", OnStarObtained);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Letter>("LetterRemoved", OnLetterRemoved);
        Messenger.RemoveListener<Letter, LetterType>("LetterChangedType", OnLetterChangedType);
        Messenger.RemoveListener<int>("StarObtained", OnStarObtained);
    }

    void Update()
    {
	
    }

    /// <summary>
    /// Acts on the type the letter had before the change. Ice and broken ice spawn ice particles
    /// and play only the per-type animations matching that previous type. Double ink detaches the
    /// bonus object and plays its full animation set, and plain ink spawns an ink splash. Any other
    /// previous type does nothing.
    /// </summary>
    void OnLetterChangedType(Letter letter, LetterType previousType) {
		if (previousType == LetterType.ICE || previousType == LetterType.ICE_BROKEN) {
			Vector3 iceParticlePosition = new Vector3 (letter.transform.position.x, letter.transform.position.y, 0);
			Instantiate (iceParticles, iceParticlePosition, Quaternion.identity);
            letter.bonusLetter.GetComponent<BonusLetter>().PlayBonusAnimation(previousType);
		} else if (previousType == LetterType.DOUBLE_INK) {
			// Reparenting makes the bonus object a child of sceneParent instead of the letter, so
			// it follows the scene rather than the letter while it animates.
			letter.bonusLetter.transform.parent = sceneParent;
			letter.bonusLetter.GetComponent<BonusLetter> ().PlayBonusAnimation ();
		} else if (previousType == LetterType.INK) {
			Vector3 inkParticlePosition = new Vector3 (letter.transform.position.x, letter.transform.position.y, 0);
			Instantiate (ink, inkParticlePosition, Quaternion.identity);
		}
	}

	/// <summary>
	/// Every removal ends with the generic particles at the letter's position, and the switch adds
	/// type-specific effects before that. Types not listed get only the generic particles.
	/// </summary>
	void OnLetterRemoved(Letter letter) {
		Vector3 particlePosition = new Vector3 (letter.transform.position.x, letter.transform.position.y, 0);

		// Stays null when the letter has no bonus object or that object has no TravelParticle; the
		// rescue cases check it before use.
		TravelParticle travelParticle = null;

		if (letter.bonusLetter != null) {
			travelParticle = letter.bonusLetter.GetComponent<TravelParticle> ();
		}

        switch (letter.type)
        {
            case LetterType.DOUBLE:
                Instantiate(x2, particlePosition, Quaternion.identity);
                break;
            case LetterType.TRIPLE:
                Instantiate(x3, particlePosition, Quaternion.identity);
                break;
            case LetterType.DOUBLEWORD:
                // Spawned at the prefab's own position, not at the letter.
                Instantiate(doubleWord);
                letter.bonusLetter.transform.parent = sceneParent;
                letter.bonusLetter.GetComponent<BonusLetter>().PlayBonusAnimation();
                break;
            case LetterType.CROSS:
                letter.bonusLetter.transform.parent = sceneParent;
                BonusLetter crossBonusLetter = letter.bonusLetter.GetComponent<BonusLetter>();

                crossBonusLetter.PlayBonusAnimation();
				// Spawns a horizontal or vertical jelly effect on each letter the bonus object has
				// recorded for its cross.
				crossBonusLetter.InstantiateParticlesInCross (letter, jellyParticlesHorizontal, jellyParticlesVertical);

                // Only the cross, vertical and bomb cases broadcast this; the double word, life
                // preserver and rescue cases do not.
                Messenger.Broadcast<Letter>("BonusAnimationPlayed",letter);
                break;
            case LetterType.VERTICAL:
                letter.bonusLetter.transform.parent = sceneParent;
                letter.bonusLetter.GetComponent<BonusLetter>().PlayBonusAnimation();
                Messenger.Broadcast<Letter>("BonusAnimationPlayed", letter);
                break;
            case LetterType.LIFE_PRESERVER:
                letter.bonusLetter.transform.parent = sceneParent;
                letter.bonusLetter.GetComponent<BonusLetter>().PlayBonusAnimation();
                break;
            case LetterType.BOMB:
                letter.bonusLetter.transform.parent = sceneParent;
                letter.bonusLetter.GetComponent<BonusLetter>().PlayBonusAnimation();
                Messenger.Broadcast<Letter>("BonusAnimationPlayed", letter);
                break;
            case LetterType.RESCUE1:
                letter.bonusLetter.transform.parent = sceneParent;
                letter.bonusLetter.GetComponent<BonusLetter>().PlayBonusAnimation();
                // Points the bonus object's travel at the rescue destination.
                if (travelParticle != null) travelParticle.destination = rescueParticlesDestination;
                // On Bottle levels the object is first snapped vertically to bottleY, keeping its
                // x and z.
                if (LevelsManager.Instance.selectedLevel.type == LevelType.Bottle) {
                    Vector3 letterPos = letter.bonusLetter.transform.position;
                    letter.bonusLetter.transform.position = new Vector3(letterPos.x, bottleY, letterPos.z);
                }
                break;
            case LetterType.RESCUE2:
                letter.bonusLetter.transform.parent = sceneParent;
                letter.bonusLetter.GetComponent<BonusLetter>().PlayBonusAnimation();
                if (travelParticle != null) travelParticle.destination = rescueParticlesDestination;
                if (LevelsManager.Instance.selectedLevel.type == LevelType.Bottle) {
                    Vector3 letterPos = letter.bonusLetter.transform.position;
                    letter.bonusLetter.transform.position = new Vector3(letterPos.x, bottleY, letterPos.z);
                }
                break;
        }
        Instantiate(particles, particlePosition, Quaternion.identity);
    }

    void OnStarObtained(int star) {
        // 1 maps to star1 and 2 to star2; any other value, including 0 or 4, maps to star3.
        Transform destination = star == 1 ? star1 : star == 2 ? star2 : star3;
        GameObject instance = Instantiate(starObtained);
        // Expects the starObtained prefab to carry a TravelParticle, which then flies to the
        // chosen star.
        instance.GetComponent<TravelParticle>().destination = destination;
    }
}
