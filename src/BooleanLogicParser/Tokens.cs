/*
 * Token kinds for the boolean condition parser: and/or operators, true/false values, open and
 * closed parentheses, and negation. They carry no data; the class alone identifies each token.
 */
namespace BooleanLogicParser {
	public abstract class Token
	{
	}
	/// <summary>
	/// Shared base for the two binary operators.
	/// </summary>
	public class OperandToken : Token {
	}
	public class OrToken : OperandToken {
	}
	public class AndToken : OperandToken {
	}
	public class BooleanValueToken : Token {
	}
	public class FalseToken : BooleanValueToken {
	}
	public class TrueToken : BooleanValueToken {
	}
	public class ParenthesisToken : Token {
	}
	public class ClosedParenthesisToken : ParenthesisToken {
	}
	public class OpenParenthesisToken : ParenthesisToken {
	}
	public class NegationToken : Token {
	}
}
