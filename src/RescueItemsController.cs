/*
 * Keeps an ordered, numbered list of rescue item rows cloned from a template row, which stays
 * first in the list. Add and SetConfig create rows, and each row's removal event deletes it.
 * UpdateOrders renumbers all rows from 1 after each change.
 */
using UnityEngine;
using System.Collections.Generic;

public class RescueItemsController : MonoBehaviour {
	public RescueItemController firstItem;

	List<RescueItemController> _items;

	void Start(){
		_items = new List<RescueItemController>();
		_items.Add(firstItem);

		firstItem.gameObject.SetActive(false);
	}

	void OnDestroy(){
		foreach(RescueItemController item in _items){
			item.OnRescueItemRemoved -= OnRescueItemRemoved;
		}
	}

	public void Add(){
		// The first Add only reveals the hidden template; later calls clone it.
		if(!firstItem.gameObject.activeSelf){
			firstItem.gameObject.SetActive(true);
		}else{
			InstantiateItem();
			UpdateOrders();
		}
	}

	public void SetConfig(RescueConfig config){
		Clean();

		// Sorts the config's own list in place, ascending by words needed, so rows appear in that
		// order.
		config.rescueItems.Sort((RescueItem x, RescueItem y) => {
			return x.numWordsNeeded.CompareTo(y.numWordsNeeded);
		});
		
		for(int i = 0; i < config.rescueItems.Count; i++){
			RescueItem rescueItem = config.rescueItems[i];
			RescueItemController newItem = InstantiateItem();
			newItem.button.SetRescueSprite(rescueItem.spriteAssociated);
			newItem.movesInputField.text = rescueItem.numWordsNeeded.ToString();
		}

		UpdateOrders();
	}

	void Clean(){
		Transform itemsHolder = firstItem.transform.parent;
		// Destroys every child of the holder except the first. Unity's Destroy takes effect at
		// frame end, so childCount does not shrink during the loop.
		for (int i = 1; i < itemsHolder.childCount; i++) {
			Destroy(itemsHolder.GetChild(i).gameObject);
		}
		if(_items != null && _items.Count > 1){
			_items.RemoveRange(1, _items.Count - 1);
		}
	}

	RescueItemController InstantiateItem(){
		GameObject itemGO = Instantiate(firstItem.gameObject);
		itemGO.transform.SetParent(firstItem.transform.parent);
		// The sibling index equals the row count before adding, which places the clone right after
		// the existing rows.
		itemGO.transform.SetSiblingIndex(_items.Count);
		// The template is hidden until the first Add; its copies are shown.
		itemGO.SetActive(true);
		RescueItemController item = itemGO.GetComponent<RescueItemController>();
		item.OnRescueItemRemoved += OnRescueItemRemoved;
		_items.Add(item);
		return item;
	}

	void OnRescueItemRemoved(RescueItemController rescueItem){
		_items.Remove(rescueItem);
		rescueItem.OnRescueItemRemoved -= OnRescueItemRemoved;
		Destroy(rescueItem.gameObject);
		UpdateOrders();
	}

	void UpdateOrders(){
		int counter = 1;
		foreach(RescueItemController item in _items){
			item.orderText.text = counter.ToString();
			counter++;
		}
	}
}
