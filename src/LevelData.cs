/*
 * Holds one level's settings and the player's progress on it, reads and writes them as one
 * comma-separated line, and gives the localized texts for the level's type. Deserialize fills
 * fields by token position and Serialize writes them back in the same order. Serialize then adds
 * stars and maxScore at the end, which DeserializeOldData reads back from the last two tokens.
 * Per-cell difficulties live in a private dictionary filled by ParseDifficulties and queried by
 * GetDifficultyForCell. Progress is kept in MultiUserPlayerPrefs under keys built from the level
 * number, with a separate set of keys for the current event.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;

public class LevelData{
	public int number, scoreGoal, scoreSecondStar, scoreThirdStar, wordsLimit, timeLimit, gridSize, numGrids;
	public LevelType type;
	public Vector2 position;
	public RescueConfig rescueConfig;
	public RescueSprite rescue1Sprite, rescue2Sprite;
	public List<SpecialLetter> specialLetters;
	public List<CoverData> covers;
	public Dictionary<LetterType, bool> typesAvailable;
	public int stars;
	public int maxScore;
	public Treasure treasure;
	public bool isHardLevel;
	public CollectiblesConfig collectiblesConfig;
	public GoldenLettersConfig goldenLettersConfig;

	/// <summary>
	/// Difficulty for any cell without its own entry; set from token 16.
	/// </summary>
	public int defaultDifficulty = 1;
	/// <summary>
	/// Keys are "row,column" for one cell, or a column number alone for a whole column. Stays null
	/// until ParseDifficulties runs.
	/// </summary>
	Dictionary<string, int> _difficulties;
	public bool isEvent;

	public static LevelData Deserialize(string serializedString){
		// Tokens 0 to 17 are required. Tokens 18 to 20 are read only when present, so a line with
		// just 18 tokens still loads.
		string[] tokens = serializedString.Split(",".ToCharArray());
		LevelData data = new LevelData();
		// A parse failure or missing token is reported through the BugDetected message. The fields
		// set up to that point stay in the returned object.
		try{
			data.number = int.Parse(tokens[0]);
			// The position is written with a '.' decimal point whatever the device's language.
			float x = float.Parse(tokens[1], CultureInfo.InvariantCulture);
			float y = float.Parse(tokens[2], CultureInfo.InvariantCulture);
			data.position = new Vector2(x, y);
			data.type = (LevelType)int.Parse(tokens[3]);
			data.scoreGoal = int.Parse(tokens[4]);
			data.scoreSecondStar = int.Parse(tokens[5]);
			data.scoreThirdStar = int.Parse(tokens[6]);
			data.wordsLimit = int.Parse(tokens[7]);
			data.timeLimit = int.Parse(tokens[8]);
			data.rescueConfig = RescueConfig.CreateRescueConfig(tokens[9]);

			data.specialLetters = new List<SpecialLetter>();
			// "0" means no special letters. Otherwise entries are split on ';', and empty ones,
			// such as after a trailing ';', are skipped.
			if(tokens[10] != "0"){
				string[] specialLetterTokens = tokens[10].Split(";".ToCharArray());
				for(int i = 0; i < specialLetterTokens.Length; i++){
					if(!string.IsNullOrEmpty(specialLetterTokens[i])){
						data.specialLetters.Add(SpecialLetter.CreateSpecialLetter(specialLetterTokens[i]));
					}
				}
			}
			data.covers = new List<CoverData>();
			// Covers use the same "0"-or-';'-list form, but here every entry, empty or not, goes
			// to CreateCover.
			if(tokens[11] != "0"){
				string[] coverTokens = tokens[11].Split(";".ToCharArray());
				for(int i = 0; i < coverTokens.Length; i++){
					data.covers.Add(CoverData.CreateCover(coverTokens[i]));
				}
			}
			data.typesAvailable = new Dictionary<LetterType, bool>();
			// Each '-' part's position is the LetterType value. "1-0-1" marks types 0 and 2
			// available and type 1 not; anything but "0" counts as available.
			string[] types = tokens[12].Split("-".ToCharArray());
			for(int i = 0; i < types.Length; i++){
                data.typesAvailable[(LetterType)i] = (types[i] == "0" ? false : true);
			}
			data.gridSize = int.Parse(tokens[13]);
			data.numGrids = int.Parse(tokens[14]);
            data.treasure = Treasure.Deserialize(tokens[15]);
			data.ParseDifficulties(tokens[16]);
			// Any value other than "0" marks a hard level.
			data.isHardLevel = tokens[17] == "0" ? false : true;
			if(tokens.Length > 18 && tokens[18] != "0"){
				RescueConfig.GetSprites(tokens[18], ref data.rescue1Sprite, ref data.rescue2Sprite);
			}
			// Unlike tokens 18 and 20, token 19 is passed on even when it is "0".
			if(tokens.Length > 19){
				data.collectiblesConfig = CollectiblesConfig.Deserialize(tokens[19]);
			}	
			if(tokens.Length > 20 && tokens[20] != "0"){
				data.goldenLettersConfig = GoldenLettersConfig.Deserialize(tokens[20]);
			}
        }catch(Exception e){
			string message = "[LevelData] Deserialize: " + serializedString + ", Stacktrace: " + e.ToString();
            Messenger.Broadcast<string>("BugDetected", message);
        }

        return data;
	}

	public static string Serialize(LevelData data){
		// Fields go out in the order Deserialize reads them, so a new field needs both methods
		// changed together. Stars and maxScore follow at positions 21 and 22, which Deserialize
		// does not read.
		string serializedString = string.Empty + data.number;
		serializedString += "," + data.position.x.ToString(CultureInfo.InvariantCulture);
		serializedString += "," + data.position.y.ToString(CultureInfo.InvariantCulture);
		serializedString += "," + (int)data.type;
		serializedString += "," + data.scoreGoal;
		serializedString += "," + data.scoreSecondStar;
		serializedString += "," + data.scoreThirdStar;
		serializedString += "," + data.wordsLimit;
		serializedString += "," + data.timeLimit;
		serializedString += "," + (data.rescueConfig == null ? "0" : data.rescueConfig.Serialize());

		serializedString += "," + SpecialLetter.Serialize(data.specialLetters);
		serializedString += "," + CoverData.Serialize(data.covers);
		serializedString += "," + SerializeTypesAvailable(data.typesAvailable);

		serializedString += "," + data.gridSize;
		serializedString += "," + data.numGrids;
		serializedString += "," + (data.treasure == null ? "0" : data.treasure.Serialize());
		serializedString += "," + data.SerializeDifficulties();
		serializedString += "," + (data.isHardLevel ? "1" : "0");
		// With no rescue config this writes "0", which Deserialize takes as no rescue sprites.
		serializedString += "," + (data.rescueConfig == null ? "0" : data.rescueConfig.SerializeRescueSprites(data.rescue1Sprite, data.rescue2Sprite));
		serializedString += "," + (data.collectiblesConfig == null ? "0" : CollectiblesConfig.Serialize(data.collectiblesConfig));
		serializedString += "," + (data.goldenLettersConfig == null ? "0" : GoldenLettersConfig.Serialize(data.goldenLettersConfig));
		serializedString += "," + data.stars;
		serializedString += "," + data.maxScore;
		return serializedString;
	}

	/// <summary>
	/// Writes one "1" or "0" per entry, joined by '-', in the dictionary's enumeration order. An
	/// empty dictionary gives an empty string.
	/// </summary>
	public static string SerializeTypesAvailable(Dictionary<LetterType, bool> availableTypes){
		string serializedData = string.Empty;
		foreach(LetterType type in availableTypes.Keys) {
			serializedData += availableTypes[type] ? "1" : "0";
			serializedData += "-";
		}
		// Drops the '-' left after the last entry.
		if(serializedData.Length > 0){
			serializedData = serializedData.Substring(0, serializedData.Length - 1);
		}
		return serializedData;
	}

	/// <summary>
	/// Looks up a cell's difficulty: a "row,column" entry wins over a column entry, which wins over
	/// defaultDifficulty. For non-event levels a value above 1 is then eased toward 1 by this level
	/// number's factor. Difficulty 3 with factor 0.5 gives Lerp(3, 1, 0.5) = 2.
	/// </summary>
	public int GetDifficultyForCell(int row, int column){
		int difficultyFounded = defaultDifficulty;
		if(_difficulties != null){
			if(_difficulties.ContainsKey(row + "," + column)){
				difficultyFounded = _difficulties[row + "," + column];
			}else if(_difficulties.ContainsKey(column.ToString())){
				difficultyFounded = _difficulties[column.ToString()];
			}
		}
		// A difficulty of 1 or less is returned as found. Mathf.Lerp clamps the factor to 0..1, so
		// the result stays between 1 and the found value.
		if(difficultyFounded > 1 && !isEvent){
			float difficultyFactor = DifficultyManager.Instance.GetDifficultyFactor(number);
			difficultyFounded = Mathf.RoundToInt(Mathf.Lerp(difficultyFounded, 1, difficultyFactor));
		}
		return difficultyFounded;
	}

	// A play's own copy: what the play changes (a continue's words) is not kept for the next play of the level.
	public LevelData Copy(){
		// MemberwiseClone copies each field. Numbers and flags are separate, while lists,
		// dictionaries and config objects are the same instances the original holds.
		return (LevelData)MemberwiseClone();
	}

	public void UpdateWithLocalData(){
		// A missing key gives 0, so a level never played reads as no stars and no score.
		stars = MultiUserPlayerPrefs.HasKey("LevelStars_" + number) ?  MultiUserPlayerPrefs.GetInt("LevelStars_" + number) : 0;
		maxScore = MultiUserPlayerPrefs.HasKey("LevelMaxScore_" + number) ?  MultiUserPlayerPrefs.GetInt("LevelMaxScore_" + number) : 0;
	}

	public void UpdateWithLocalDataEvent(){
        // Keys carry the current event's id as a prefix, so each event keeps its own progress.
        // With no current event the fields are left as they were.
        if (!string.IsNullOrEmpty(FacebookManager.Instance.getCurrentEvent))
        {
            stars = MultiUserPlayerPrefs.HasKey(FacebookManager.Instance.getCurrentEvent + "_EventLevelStars_" + number) ? MultiUserPlayerPrefs.GetInt(FacebookManager.Instance.getCurrentEvent + "_EventLevelStars_" + number) : 0;
            maxScore = MultiUserPlayerPrefs.HasKey(FacebookManager.Instance.getCurrentEvent + "_EventLevelMaxScore_" + number) ? MultiUserPlayerPrefs.GetInt(FacebookManager.Instance.getCurrentEvent + "_EventLevelMaxScore_" + number) : 0;
        }
	}

	public void SaveLocally(){
		MultiUserPlayerPrefs.SetInt("LevelStars_" + number, stars);
		MultiUserPlayerPrefs.SetInt("LevelMaxScore_" + number, maxScore);
	}

	public void SaveLocallyEvent(){
        // With no current event nothing is written.
        if (!string.IsNullOrEmpty(FacebookManager.Instance.getCurrentEvent))
        {
            MultiUserPlayerPrefs.SetInt(FacebookManager.Instance.getCurrentEvent + "_EventLevelStars_" + number, stars);
            MultiUserPlayerPrefs.SetInt(FacebookManager.Instance.getCurrentEvent + "_EventLevelMaxScore_" + number, maxScore);
        }
	}

	public string GetDescription(){
		string description = string.Empty;
		// Score and Countdown texts are filled with the goal and the word or time limit. A type
		// not listed here returns an empty string.
		switch(type){
			case LevelType.Score:{
				description = LocalizationManager.Instance.GetFormattedText("LEVEL_DESCRIPTION_SCORE", new object[]{scoreGoal, wordsLimit});
				break;
			}
			case LevelType.Countdown:{
				description =LocalizationManager.Instance.GetFormattedText("LEVEL_DESCRIPTION_COUNTDOWN", new object[]{scoreGoal, timeLimit});
				break;
			}
			case LevelType.Breaker:{
				description = LocalizationManager.Instance.GetFormattedText("LEVEL_DESCRIPTION_BREAKER", new object[]{wordsLimit});
				break;
			}
			case LevelType.Ink:{
				description = LocalizationManager.Instance.GetText("LEVEL_DESCRIPTION_INK");
				break;
			}
			case LevelType.Rescue:{
				description = LocalizationManager.Instance.GetText("LEVEL_DESCRIPTION_RESCUE");
				break;
			}
			case LevelType.Bottle:{
				description = LocalizationManager.Instance.GetText("LEVEL_DESCRIPTION_BOTTLE");
				break;
			}
			case LevelType.Ice:{
				description = LocalizationManager.Instance.GetFormattedText("LEVEL_DESCRIPTION_ICE", new object[]{wordsLimit});
				break;
			}
			case LevelType.Collectibles:{
				description = LocalizationManager.Instance.GetFormattedText("LEVEL_DESCRIPTION_COLLECTIBLES", new object[]{wordsLimit});
				break;
			}
			case LevelType.GoldenLetters:{
				description = LocalizationManager.Instance.GetText("LEVEL_DESCRIPTION_GOLDEN");
				break;
			}
		}
		return description;
	}

	/// <summary>
	/// Returns an empty string for any type not listed.
	/// </summary>
	public string GetTypeDescription(){
		string description = string.Empty;
		switch(type){
			case LevelType.Score:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_SCORE");
				break;
			}
			case LevelType.Countdown:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_COUNTDOWN");
				break;
			}
			case LevelType.Breaker:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_BREAKER");
				break;
			}
			case LevelType.Ink:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_INK");
				break;
			}
			case LevelType.Rescue:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_RESCUE");
				break;
			}
			case LevelType.Bottle:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_BOTTLE");
				break;
			}
			case LevelType.Ice:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_ICE");
				break;
			}
			case LevelType.Collectibles:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_COLLECTIBLES");
				break;
			}
			case LevelType.GoldenLetters:{
				description = LocalizationManager.Instance.GetText("LEVEL_TYPE_GOLDEN");
				break;
			}
		}
		return description;
	}

	public string GetFailDescription(){
		string description = string.Empty;
		switch(type){
			case LevelType.Score:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_SCORE");
				break;
			}
			case LevelType.Countdown:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_COUNTDOWN");
				break;
			}
			case LevelType.Breaker:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_BREAKER");
				break;
			}
			case LevelType.Ink:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_INK");
				break;
			}
			case LevelType.Rescue:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_RESCUE");
				break;
			}
			case LevelType.Bottle:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_BOTTLE");
				break;
			}
			case LevelType.Ice:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_ICE");
				break;
			}
			case LevelType.Collectibles:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_COLLECTIBLES");
				break;
			}
			case LevelType.GoldenLetters:{
				description = LocalizationManager.Instance.GetText("LEVEL_FAILED_DESCRIPTION_GOLDEN");
				break;
			}
		}
		return description;
	}

	public string GetWinDescription(){
		string description = string.Empty;
		switch(type){
			case LevelType.Score:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_SCORE");
				break;
			}
			case LevelType.Countdown:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_COUNTDOWN");
				break;
			}
			case LevelType.Breaker:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_BREAKER");
				break;
			}
			case LevelType.Ink:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_INK");
				break;
			}
			case LevelType.Rescue:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_RESCUE");
				break;
			}
			case LevelType.Bottle:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_BOTTLE");
				break;
			}
			case LevelType.Ice:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_ICE");
				break;
			}
			case LevelType.Collectibles:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_COLLECTIBLES");
				break;
			}
			case LevelType.GoldenLetters:{
				description = LocalizationManager.Instance.GetText("LEVEL_WON_DESCRIPTION_GOLDEN");
				break;
			}
		}
		return description;
	}

	/// <summary>
	/// Reads only stars and maxScore, from the last two tokens, which is where Serialize puts them.
	/// A line with fewer than two tokens gives null, and parse errors are not caught here.
	/// </summary>
	public static LevelData DeserializeOldData(string serializedString){
		LevelData data = null;
		string[] tokens = serializedString.Split(",".ToCharArray());
		if(tokens.Length > 1){
			data = new LevelData();
			data.stars = int.Parse(tokens[tokens.Length - 2]);
			data.maxScore = int.Parse(tokens[tokens.Length - 1]);
		}
		return data;
	}

	/// <summary>
	/// A value with ';' is a list of '-' parts: one part sets the default, two set a column, three
	/// set one cell. For "2;3-4;1-5-3" the default is 2, column 3 gets 4 and cell 1,5 gets 3. A
	/// value without ';' is just the default.
	/// </summary>
	void ParseDifficulties(string serializedDifficulties){
		_difficulties = new Dictionary<string, int>();
		if(serializedDifficulties.Contains(";")){
			string[] tokensDifficulties = serializedDifficulties.Split(";".ToCharArray());
			foreach(string tokenDifficulty in tokensDifficulties){
				string[] tokensD = tokenDifficulty.Split("-".ToCharArray());
				if(tokensD.Length == 1){
					defaultDifficulty = int.Parse(tokensD[0]);
				}else if(tokensD.Length == 2){
					// Dictionary.Add throws on a repeated key; inside Deserialize that ends
					// parsing and reports BugDetected.
					_difficulties.Add(tokensD[0], int.Parse(tokensD[1]));
				}else if(tokensD.Length == 3){
					_difficulties.Add(tokensD[0] + "," + tokensD[1], int.Parse(tokensD[2]));
				}
			}
		}else{
			defaultDifficulty = int.Parse(serializedDifficulties);
		}
	}

	/// <summary>
	/// Writes the default first, then each entry as ";key-value" with the cell's comma turned back
	/// into '-', the form ParseDifficulties reads. Expects _difficulties to have been built by
	/// ParseDifficulties.
	/// </summary>
	string SerializeDifficulties(){
		string serializedDifficulties = defaultDifficulty.ToString();
		foreach(KeyValuePair<string, int> pair in _difficulties){
			string key = pair.Key;
			if(key.Contains(",")){
				serializedDifficulties += ";" + key.Replace(",", "-") + "-" + pair.Value.ToString();
			}else{
				serializedDifficulties += ";" + key + "-" + pair.Value.ToString();
			}
		}
		return serializedDifficulties;
	}
}
