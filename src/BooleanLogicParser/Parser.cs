/*
 * Evaluates a token list by recursive descent: ParseOr calls ParseAnd, which calls ParseNot, which
 * falls to ParsePrimary, and an open parenthesis sends ParsePrimary back into ParseOr. All of them
 * share _position, the index of the next unread token. Parse resets it, so a list can be evaluated
 * again, and rejects leftover tokens. For example, not true or false and true reads as (!true) ||
 * (false && true), which is false.
 */
using System;
using System.Collections.Generic;

namespace BooleanLogicParser {
	/// <summary>
	/// Evaluates the tokens of a condition: not binds tighter than and, and tighter than or;
	/// parentheses group. Malformed input throws.
	/// </summary>
	public class Parser {
		private readonly List<Token> _tokens;
		private int _position;

		public Parser(List<Token> tokens) {
			_tokens = tokens;
		}

		public bool Parse() {
			_position = 0;
			bool result = ParseOr();
			// Leftover tokens mean the input was not one expression, as in true true, which throws
			// on the second TrueToken.
			if (_position != _tokens.Count) {
				throw new Exception("Unexpected token " + _tokens[_position].GetType().Name);
			}
			return result;
		}

		private bool ParseOr() {
			bool result = ParseAnd();
			while (Peek() is OrToken) {
				_position++;
				// The right side is parsed before combining, never short-circuited, because its
				// tokens must be consumed even when the result is already known.
				bool right = ParseAnd();
				result = result || right;
			}
			return result;
		}

		private bool ParseAnd() {
			bool result = ParseNot();
			while (Peek() is AndToken) {
				_position++;
				bool right = ParseNot();
				result = result && right;
			}
			return result;
		}

		private bool ParseNot() {
			if (Peek() is NegationToken) {
				_position++;
				// Negations stack by recursion: not not false is false negated twice, which is
				// false.
				return !ParseNot();
			}
			return ParsePrimary();
		}

		private bool ParsePrimary() {
			Token token = Peek();
			// The token is passed before it is checked; an empty list or a dangling operator
			// reaches the end-of-condition throw through a null token.
			_position++;
			if (token is TrueToken) {
				return true;
			}
			if (token is FalseToken) {
				return false;
			}
			if (token is OpenParenthesisToken) {
				bool result = ParseOr();
				if (!(Peek() is ClosedParenthesisToken)) {
					throw new Exception("Missing closing parenthesis");
				}
				_position++;
				return result;
			}
			throw new Exception(token == null ? "Unexpected end of condition" : "Unexpected token " + token.GetType().Name);
		}

		private Token Peek() {
			return _position < _tokens.Count ? _tokens[_position] : null;
		}
	}
}
