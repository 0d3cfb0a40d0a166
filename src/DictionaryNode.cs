/*
 * A trie node whose available flag, when cleared, is cleared for its whole subtree, along with the
 * word counts. Setting the flag to true affects only this node.
 */
using System.Collections.Generic;

public class DictionaryNode
{
	public char letter;

	public bool isWord;

	public int potentialWords;

	public int availableWords;

	private bool _available;

	public Dictionary<char, DictionaryNode> children;

	public bool available
	{
		get
		{
			return _available;
		}
		set
		{
			_available = value;
			if (!value)
			{
				availableWords = 0;
				foreach (DictionaryNode child in children.Values)
				{
					child.available = false;
				}
			}
		}
	}

	public DictionaryNode()
	{
		children = new Dictionary<char, DictionaryNode>();
	}
}
