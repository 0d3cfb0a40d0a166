/*
 * A pop-up where the player picks extra letters to add to the current word. Start fills the child
 * tiles of lettersParent with the keys of Letter.letterScores in sorted order, skips the space key
 * and hides the unused tiles up to 29. Picking a tile uses a held letter if there is one, or else
 * spends 3 gold. When gold runs short the tile is remembered, and the InsufficientFunds message
 * opens the gold store, whose callback retries the same pick. PowerUpsAdded messages refresh the
 * count on every tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtraLettersPopover : Popover
{
    public GoldStorePopover goldStore;
    public Popover goldContainer;
    public GameObject lettersParent;
    public AudioSource audio;

    public GameObject coconut;

    public override void Start()
    {
        base.Start();

        Messenger.AddListener("InsufficientFunds", OnInsufficientFunds);

        Messenger.AddListener<PowerUpType, int, string>("PowerUpsAdded", OnPowerUpsAdded);


        List<string> letters = new List<string>(Letter.letterScores.Keys);

        // string.CompareTo is culture-sensitive, so the tile order follows the current culture's
        // sorting.
        letters.Sort((x, y) => { return x.CompareTo(y); });

        int letterIndex = 0;

        foreach (string letter in letters)
        {
            if (letter != " " && letterIndex < lettersParent.transform.childCount)
            { 

                ExtraLetter extraLetter = lettersParent.transform.GetChild(letterIndex).GetComponent<ExtraLetter>();
                if (letterIndex < letters.Count)
                {
                    extraLetter.letter = letter.ToUpper();
                }
                else
                {
                    extraLetter.gameObject.SetActive(false);
                }

                extraLetter.Refresh();

                letterIndex++;
            }
        }

        // Exactly 29 filled tiles hides the coconut. The loop below hides the tiles from the first
        // unfilled one through index 28, so lettersParent needs at least 29 children.
        if(letterIndex == 29)
        {
            coconut.SetActive(false);
        }

        for(; letterIndex < 29; letterIndex++)
        {
            ExtraLetter extraLetter = lettersParent.transform.GetChild(letterIndex).GetComponent<ExtraLetter>();
            extraLetter.gameObject.SetActive(false);
        }
    }

    public override void Show()
    {
        base.Show();

        goldContainer.Show();
    }

    public override void Hide()
    {
        base.Hide();

        goldContainer.Hide();


        Messenger.Broadcast<string>("TutorialEvent", "PowerUp2Closed");
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("InsufficientFunds", OnInsufficientFunds);
        Messenger.RemoveListener<PowerUpType, int, string>("PowerUpsAdded", OnPowerUpsAdded);
    }

    public void LetterSelected(GameObject letterObject)
    {
        ExtraLetter sourceExtraLetter = letterObject.GetComponent<ExtraLetter>();

        if (Singleton<PowerUpsManager>.Instance.ExtraLetterAvailable(sourceExtraLetter.letter) > 0)
        {
            // The clone is parked off-screen at x = 6000 before WordsManager takes it. The source
            // tile stays in the grid, and one held letter is used up.
            ExtraLetter newExtraLetter = Instantiate<ExtraLetter>(sourceExtraLetter);
            newExtraLetter.transform.position = new Vector3(6000, 0, 0);

            Singleton<WordsManager>.Instance.LetterSelected(newExtraLetter);

            Singleton<PowerUpsManager>.Instance.AddExtraLetter(sourceExtraLetter.letter, -1, "ingame", "Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
            sourceExtraLetter.Refresh();
        }
        else if (Singleton<GoldManager>.Instance.Spend(3) || TutorialManager.isActive)
        {
            audio.Play();

            ExtraLetter newExtraLetter = Instantiate(sourceExtraLetter);
            newExtraLetter.transform.position = new Vector3(6000, 0, 0);

            Singleton<WordsManager>.Instance.LetterSelected(newExtraLetter);
            sourceExtraLetter.Refresh();

            Messenger.Broadcast<string>("TutorialEvent", "ExtraLetterSelected");
            // The PowerUpsAdded broadcast also reaches OnPowerUpsAdded here, which refreshes every
            // tile.
            Messenger.Broadcast<PowerUpType, int, string>("PowerUpsAdded", PowerUpType.EXTRA_LETTERS, 1, "game_store-" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
            Messenger.Broadcast<int, string, string>("GoldSpent", 3, "powerup", "ExtraLetter");
            Messenger.Broadcast<PowerUpType, int>("PowerUpBought", PowerUpType.EXTRA_LETTERS, 1);
        }
        else
        {
            // Nothing is bought; the tile is kept for the retry from the gold store.
            _gameObjectSelected = letterObject;
        }
    }

    private GameObject _gameObjectSelected;

    private void OnInsufficientFunds()
    {
        // The store opens only while this pop-up is shown and the tutorial is off. Its callback
        // reruns LetterSelected with the remembered tile.
        if (IsShown() && !TutorialManager.isActive)
        {
            goldStore.Show("ExtraLetters", () => { LetterSelected(_gameObjectSelected); });
        }
    }

    private void OnPowerUpsAdded(PowerUpType type, int amount, string sourceAndId)
    {
        for (int k = 0; k < lettersParent.transform.childCount; k++)
        {
            ExtraLetter extraLetter = lettersParent.transform.GetChild(k).GetComponent<ExtraLetter>();
            extraLetter.Refresh();
        }
    }
}
