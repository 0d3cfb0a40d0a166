/*
 * Serialized settings that pair an event type number with its button and popup sprites.
 */
using System;
using UnityEngine;

[Serializable]
public class EventTypeConfig
{
	public int eventType;

	public Sprite buttonSprite;

	public Sprite popUpSprite;
}
