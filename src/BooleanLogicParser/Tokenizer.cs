/*
 * Scans the text left to right with one index, turning single characters into parenthesis and
 * negation tokens and each run of letters into a word token. Words match case-insensitively, so
 * TRUE and true give the same token, and not gives the same token as !. Whitespace only separates
 * tokens and is dropped.
 */
using System;
using System.Collections.Generic;

namespace BooleanLogicParser {
	/// <summary>
	/// Splits a condition into tokens: True/False, and, or, not or !, and parentheses, any case.
	/// Anything else throws.
	/// </summary>
	public class Tokenizer {
		private readonly string _text;

		public Tokenizer(string text) {
			_text = text;
		}

		public List<Token> Tokenize() {
			List<Token> tokens = new List<Token>();
			int i = 0;
			while (i < _text.Length) {
				char c = _text[i];
				if (char.IsWhiteSpace(c)) {
					i++;
				} else if (c == '(') {
					tokens.Add(new OpenParenthesisToken());
					i++;
				} else if (c == ')') {
					tokens.Add(new ClosedParenthesisToken());
					i++;
				} else if (c == '!') {
					tokens.Add(new NegationToken());
					i++;
				} else if (char.IsLetter(c)) {
					int start = i;
					// A letter run is read greedily, so trueand is one word and throws instead of
					// splitting.
					while (i < _text.Length && char.IsLetter(_text[i])) {
						i++;
					}
					tokens.Add(WordToken(_text.Substring(start, i - start)));
				} else {
					// The message carries the whole condition so the bad character can be located.
					throw new Exception("Unexpected character '" + c + "' in condition: " + _text);
				}
			}
			return tokens;
		}

		private Token WordToken(string word) {
			switch (word.ToLowerInvariant()) {
				case "true": return new TrueToken();
				case "false": return new FalseToken();
				case "and": return new AndToken();
				case "or": return new OrToken();
				case "not": return new NegationToken();
			}
			throw new Exception("Unexpected word '" + word + "' in condition: " + _text);
		}
	}
}
