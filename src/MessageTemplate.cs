/*
 * Keeps a static table of three notification texts, keyed by key and filled on the first call to
 * Dic. Lis returns every entry whose key plus ":" starts with the joined prefix, and Tem joins its
 * keys with ":" for an exact lookup, returning null on a miss.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The texts of the local notifications, set when the game goes into the background.
/// </summary>
public class MessageTemplate
{
	public string key;
	public string Text;

	public static List<MessageTemplate> Lis(params object[] keys)
	{
		Dic();
		string _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}

		List<MessageTemplate> _list = new List<MessageTemplate>();
		foreach (var _tem in msData)
		{
			// Lis("notify") uses prefix "notify:" and returns all three entries, while
			// Lis("notify","nextday") matches only "notify:nextday".
			if ((_tem.Key.ToString() + ":").StartsWith(_key))
			{
				_list.Add(_tem.Value);
			}
		}

		return _list;
	}

	public static Dictionary<string, MessageTemplate> Dic()
	{
		if (!msIsInit)
		{
			msIsInit = true;
			MessageTemplate _tem;
			_tem = new MessageTemplate();
			_tem.key = "notify:nextday";
			_tem.Text = "Your shapes are waiting. Come back and draw!";
			msData.Add(_tem.key, _tem);
			_tem = new MessageTemplate();
			_tem.key = "notify:thirdday";
			_tem.Text = "A steady hand wins the crown. Try a new map today!";
			msData.Add(_tem.key, _tem);
			_tem = new MessageTemplate();
			_tem.key = "notify:fourthday";
			_tem.Text = "New pictures are ready to be pieced together.";
			msData.Add(_tem.key, _tem);
		}

		return msData;
	}

	public static MessageTemplate Tem(params object[] keys)
	{
		Dic();
		// Tem("notify","thirdday") looks up "notify:thirdday". Calling Tem with no keys throws
		// IndexOutOfRangeException at keys[0].
		StringBuilder _key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				_key.Append(":").Append(keys[i].ToString());
			}
		}

		MessageTemplate temItem;
		if (msData.TryGetValue(_key.ToString(), out temItem))
		{
			return temItem;
		}

		return null;
	}

	protected static Dictionary<string, MessageTemplate> msData = new Dictionary<string, MessageTemplate>();
	protected static bool msIsInit = false;
}
