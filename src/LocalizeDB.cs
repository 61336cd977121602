/*
 * Maps each eLang language to the translated string for one word.
 */
using System.Collections.Generic;

public class LocalizeDB
{
	public Dictionary<eLang, string> Word = new Dictionary<eLang, string>();
} // class LocalizeDB
