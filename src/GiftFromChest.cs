/*
 * Shows what a level's chest contains. Show picks a layout from the number of contents, turns on
 * the preset visual for each content item and enables this object. Each content type has one fixed
 * visual, so a type that appears twice reuses the same object.
 */
using UnityEngine;
using System.Collections.Generic;
public class GiftFromChest : MonoBehaviour
{
    public VisualTreasureContent powerUp1;
    public VisualTreasureContent powerUp2;
    public VisualTreasureContent powerUp3;
    public VisualTreasureContent gold;
    public VisualTreasureContent rankVisual;

    public List<Transform> placeHoldersX3;
    public List<Transform> placeHoldersX2;

    public GameObject background;

    public TMPro.TextMeshPro subT;

    public SpriteChanger[] spriteChangers;

    public TMPro.TextMeshPro bannerText;

    public void Show(LevelData data)
    {
        // Without a treasure nothing is shown, and the object stays in its current state.
        if(data.treasure != null)
        {
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapEvent")
            {
                this.background.SetActive(true);
            }
           
            List<Transform> placeHolders = null;
            int contentCount = data.treasure.contents.Count;
            // Two or three items pick a placeholder list. A single item goes to the else branch
            // below and keeps its visual where it already is.
            if(contentCount == 2)
            {
                placeHolders = placeHoldersX2;
            }
            else if(contentCount == 3)
            {
                placeHolders = placeHoldersX3;
            }

            TreasureContent content = null; 
            if(contentCount > 1)
            {
                for(int i = 0; i < contentCount; i++)
                { 
                    content = data.treasure.contents[i];
                    activateVisualContent(content.type, content.amount, data.number, placeHolders[i]);
                }
            }
            else
            {
                content = data.treasure.contents[0];
                activateVisualContent(content.type, content.amount, data.number);
            }

            // Moves the parent to the world origin before the popup is shown.
            this.transform.parent.transform.position = Vector3.zero;

            this.gameObject.SetActive(true);
        }
    }

    void activateVisualContent(TreasureType type, int amount, int levelNumber, Transform parent = null)
    {
        VisualTreasureContent result = null;
        // Each type maps to its preset visual. RANK_UP also sets the rank sprite that matches the
        // level number.
        switch(type)
        {
            case TreasureType.UNLOCK_POWERUP_1: result = powerUp1; break;
            case TreasureType.UNLOCK_POWERUP_2: result = powerUp2; break;
            case TreasureType.UNLOCK_POWERUP_3: result = powerUp3; break;
            case TreasureType.GOLD: result = gold; break;

            case TreasureType.RANK_UP:
            {
                result = rankVisual;
                this.setRankSprite(levelNumber);
                break;
            }
        }

        // In multi-item layouts the visual is reparented and centred on its placeholder.
        if(parent != null)
        {
            result.transform.SetParent(parent);
            result.transform.localPosition = Vector3.zero;
        }

        // For example, 50 gold shows "+50". An amount of zero or less does not hide the label; the
        // label keeps whatever state it already had.
        if(amount > 0)
        {
            result.amountContainer.SetActive(true);
            result.amountText.text = "+" + amount;
        }

        result.gameObject.SetActive(true);
    }

    void setRankSprite(int levelNumber)
    {
        // The first rank whose minLevel equals the level number is used. If no rank matches, the
        // sprite is left unchanged.
        foreach(UserProfileRank rank in UserProfileRanks.Instance.ranks)
        {
            if(rank.minLevel == levelNumber)
            {
                this.rankVisual.rankSprite.sprite = rank.image;
                break;
            }
        }
    }

    public void Hide()
    {
        this.GetComponent<Animator>().Play("Hide");
        // The background turns off at once, while the Hide animation plays.
        this.background.SetActive(false);
    }

    public void RenameDescription(string _subTitle){

        // A null or empty subtitle hides the text. A non-empty one sets the text but does not turn
        // the object back on.
        if(string.IsNullOrEmpty(_subTitle))
        {
            subT.gameObject.SetActive(false);
        }
        else
        {
            subT.text = _subTitle;  
        }
    }

    public void FindAndChangeSprites()
    {
        foreach(SpriteChanger s in this.spriteChangers)
        {
            s.ChangeSprite();
        }
    }
}
