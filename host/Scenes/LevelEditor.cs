// The "LevelEditor" scene: the level's type, moves, grids, star scores and grid size, the rescue sprites and items, the grid's cells;
// all built before the editor, so they start before it fills them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void LevelEditor()
		{
			// Started on its own, without Home's start-up: the save store the levels' progress is read from, and the texts of its captions.
			MultiUserPlayerPrefs.Init();
			Singleton<LocalizationManager>.Instance.Init();
			Transform t = Build.Obj("LevelEditor").transform;
			LevelTypeButton type = Build.Add<LevelTypeButton>(Icon("TypeButton", t));
			type.icon = type.GetComponent<Image>();
			// One configuration per LevelType value, each paired with a 1x1 placeholder sprite
			// named after that value.
			type.configurations = Values<LevelType>().Select(v => new LevelTypeButtonConfiguration { type = v, sprite = Placeholder(v.ToString()) }).ToArray();
			// The order of this array matters: index 0 is given to the editor as moves, 1 as
			// grids, and 2 to 4 as the three star scores.
			InputField[] fields = new[] { "Moves", "Grids", "Star1Score", "Star2Score", "Star3Score" }.Select(name => Build.Add<InputField>(Build.Obj(name, t))).ToArray();
			// Index 0, 1 and 2 become the editor's 4x4, 5x5 and 6x6 toggles, so these names and
			// those assignments must keep the same order.
			Toggle[] sizes = new[] { "Toggle4x4", "Toggle5x5", "Toggle6x6" }.Select(name => Build.Add<Toggle>(Build.Obj(name, t))).ToArray();
			RescueSpriteButton[] sprites = new[] { "RescueSprite1", "RescueSprite2" }.Select(name => RescueSpriteIcon(name, t)).ToArray();

			RescueItemsController items = Build.Add<RescueItemsController>(Build.Obj("RescueItems", t));
			// Only this one item row is built, under an "Items" child, while the Add button below
			// is placed directly on the RescueItems object.
			RescueItemController item = items.firstItem = Build.Add<RescueItemController>(Build.Obj("Item", Build.Obj("Items", items.transform).transform));
			item.orderText = Build.Label("Order", "", item.transform);
			item.button = RescueSpriteIcon("Sprite", item.transform);
			item.movesInputField = Build.Add<InputField>(Build.Obj("Moves", item.transform));
			Build.UIButton("RemoveButton", "REMOVE_BUTTON", item.transform, item.Remove);
			Build.UIButton("AddButton", "ADD_BUTTON", items.transform, items.Add);

			GridEditorController grid = Build.Add<GridEditorController>(Build.Obj("Grid", t));
			grid.grid = Build.Obj("Cells", grid.transform).transform;
			grid.editingLetters = true;
			// The inspector's editingLetters box: on, cells cycle special letters; off, covers.
			Toggle letters = Build.Add<Toggle>(Build.Obj("EditingLetters", grid.transform));
			// Set on to agree with editingLetters above; the listener then copies each later
			// change of the toggle into the grid controller.
			letters.isOn = true;
			letters.onValueChanged.AddListener(on => grid.editingLetters = on);
			// These two arrays are built once, and the same instances are given to all 36 cells.
			GridLetterButtonConfiguration[] letterTypes = Values<LetterType>().Select(v => new GridLetterButtonConfiguration { type = v, sprite = Placeholder(v.ToString()) }).ToArray();
			GridLetterButtonCoverConfiguration[] coverTypes = Values<LetterCoverType>().Select(v => new GridLetterButtonCoverConfiguration { type = v, sprite = Placeholder(v.ToString()) }).ToArray();
			// 36 cells cover a 6x6 grid, the largest size the toggles offer; i / 6 gives the row
			// and i % 6 the column, so i = 14 is row 2, column 2.
			for (int i = 0; i < 36; i++)
			{
				// Division and modulo bind tighter than +, so the integers are computed before
				// concatenation: i = 14 gives the name "Cell_2_2".
				GridLetterButton cell = Build.Add<GridLetterButton>(Icon("Cell_" + i / 6 + "_" + i % 6, grid.grid));
				cell.row = i / 6;
				cell.column = i % 6;
				cell.controller = grid;
				cell.icon = cell.GetComponent<Image>();
				cell.coverIcon = Build.Add<Image>(Build.Obj("Cover", cell.transform));
				cell.letterConfigurations = letterTypes;
				cell.coverConfigurations = coverTypes;
			}

			LevelEditorController editor = Build.Add<LevelEditorController>(Build.Obj("Editor", t));
			editor.levelText = Build.Label("Level", "", editor.transform);
			editor.typeButton = type;
			editor.movesInputField = fields[0];
			editor.gridsInputField = fields[1];
			editor.star1ScoreInputField = fields[2];
			editor.star2ScoreInputField = fields[3];
			editor.star3ScoreInputField = fields[4];
			editor.toggle4x4 = sizes[0];
			editor.toggle5x5 = sizes[1];
			editor.toggle6x6 = sizes[2];
			editor.firstRescueSpriteButton = sprites[0];
			editor.secondRescueSpriteButton = sprites[1];
			editor.rescueItemsController = items;
		}

		/// <summary>
		/// Builds an icon button with one configuration per RescueSprite value; it serves both of
		/// the editor's sprite buttons and the item row's sprite.
		/// </summary>
		static RescueSpriteButton RescueSpriteIcon(string name, Transform parent)
		{
			RescueSpriteButton button = Build.Add<RescueSpriteButton>(Icon(name, parent));
			button.icon = button.GetComponent<Image>();
			button.configurations = Values<RescueSprite>().Select(v => new RescueSpriteButtonConfiguration { type = v, sprite = Placeholder(v.ToString()) }).ToArray();
			return button;
		}

		// A UI button showing its icon.
		static GameObject Icon(string name, Transform parent)
		{
			GameObject go = Build.Obj(name, parent);
			Build.Add<Image>(go);
			Build.Add<Button>(go);
			return go;
		}

		/// <summary>
		/// Enum.GetValues returns the members sorted by their underlying value, and each call
		/// builds a new array.
		/// </summary>
		static T[] Values<T>()
		{
			return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
		}
	}
}
