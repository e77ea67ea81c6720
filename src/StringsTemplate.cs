/*
 * Holds the game's text table: keys beginning with @ map to display strings, a few of them format
 * patterns with a {0} slot. Dic builds the shared static dictionary on its first call, and Tem and
 * Lis both call it before reading, so no separate setup is needed. Tem looks up an exact
 * colon-joined key and gives null for an unknown one; Lis matches whole colon-separated parts as a
 * prefix.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The game's texts by key; keys given to UGUIAtlas.GetSprite or Common_Locality hold asset names.
/// </summary>
public class StringsTemplate
{
	public string key;
	public string text;

	public static List<StringsTemplate> Lis(params object[] keys)
	{
		Dic();
		string _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}

		List<StringsTemplate> _list = new List<StringsTemplate>();
		foreach (var _tem in msData)
		{
			if ((_tem.Key.ToString() + ":").StartsWith(_key))
			{
				_list.Add(_tem.Value);
			}
		}

		return _list;
	}

	public static Dictionary<string, StringsTemplate> Dic()
	{
		if (!msIsInit)
		{
			// Setting the flag first keeps later calls from adding again; Dictionary.Add throws
			// ArgumentException on a duplicate key, so each key below must stay unique.
			msIsInit = true;
			StringsTemplate _tem;
			_tem = new StringsTemplate();
			_tem.key = "@1018";
			_tem.text = "Can you draw the perfect line? Try it!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1057";
			_tem.text = "Btn_NoAds";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1059";
			_tem.text = "PerfectLine";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1071";
			// The trailing space lets a number follow directly: "Level " plus 3 reads "Level 3".
			_tem.text = "Level ";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1073";
			_tem.text = "So close! Can you finish this picture?";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1079";
			_tem.text = "Result_Low";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			// The three @Jigasw keys end in the same piece count that their text names, 3, 4 or 5.
			_tem.key = "@Jigasw_3";
			_tem.text = "All 3 pieces placed";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Jigasw_4";
			_tem.text = "All 4 pieces placed";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Jigasw_5";
			_tem.text = "All 5 pieces placed";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1019";
			_tem.text = "Too long! The line went past the end.";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1044";
			_tem.text = "Result_Defeated";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1045";
			_tem.text = "Result_Victory";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1046";
			_tem.text = "Result_Perfect";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1052";
			_tem.text = "The video is not ready yet. Please try again later.";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1074";
			_tem.text = "Pass 20 levels to open endless mode!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Classify_1";
			_tem.text = "Classic";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Classify_2";
			_tem.text = "Regular";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Classify_3";
			_tem.text = "Sprint";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			// @Remark_0 to @Remark_4 are the keys that RemarkTemplate's StringTempKey values name,
			// for grades 0 through 4.
			_tem.key = "@Remark_0";
			_tem.text = "Not quite. Try again!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Remark_1";
			_tem.text = "A good start!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Remark_2";
			_tem.text = "Nice line!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Remark_3";
			_tem.text = "Great! Nearly perfect!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@Remark_4";
			_tem.text = "Perfect!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1033";
			// {0} is a String.Format slot, so formatting "Best: {0}" with 57 gives "Best: 57";
			// shown unformatted, the braces appear as written.
			_tem.text = "Best: {0}";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1034";
			_tem.text = "Score: {0}";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1043";
			_tem.text = "New best!";
			msData.Add(_tem.key, _tem);
			_tem = new StringsTemplate();
			_tem.key = "@1047";
			_tem.text = "Continue_bg";
			msData.Add(_tem.key, _tem);
		}

		return msData;
	}

	public static StringsTemplate Tem(params object[] keys)
	{
		Dic();
		// Tem() with no keys throws; Tem("@1034") gives the score text, but Tem("@1034", 1) looks
		// for "@1034:1" and gives null.
		StringBuilder _key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				_key.Append(":").Append(keys[i].ToString());
			}
		}

		StringsTemplate temItem;
		if (msData.TryGetValue(_key.ToString(), out temItem))
		{
			return temItem;
		}

		return null;
	}

	protected static Dictionary<string, StringsTemplate> msData = new Dictionary<string, StringsTemplate>();
	protected static bool msIsInit = false;
}
