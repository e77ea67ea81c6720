/*
 * Holds a one-entry static table mapping the key NoAds to its in-app purchase id, built on first
 * use by Dic. Lis and Tem both call Dic first; Tem looks up the colon-joined keys exactly and
 * gives null when absent, while Lis gives each entry whose key plus a colon starts with the joined
 * keys.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The store's products: the in-app purchase id of each.
/// </summary>
public class StoreTemplate
{
	public string key;
	public string IapId;

	public static List<StoreTemplate> Lis(params object[] keys)
	{
		Dic();
		// Lis() with no keys leaves the prefix empty and returns the whole table, here the NoAds
		// entry.
		string _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}

		List<StoreTemplate> _list = new List<StoreTemplate>();
		foreach (var _tem in msData)
		{
			if ((_tem.Key.ToString() + ":").StartsWith(_key))
			{
				_list.Add(_tem.Value);
			}
		}

		return _list;
	}

	public static Dictionary<string, StoreTemplate> Dic()
	{
		if (!msIsInit)
		{
			msIsInit = true;
			StoreTemplate _tem;
			_tem = new StoreTemplate();
			_tem.key = "NoAds";
			_tem.IapId = "com.example.drawgame.noads";
			msData.Add(_tem.key, _tem);
		}

		return msData;
	}

	public static StoreTemplate Tem(params object[] keys)
	{
		Dic();
		// Tem() with no arguments throws at keys[0]; Tem("NoAds") returns the entry.
		StringBuilder _key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				_key.Append(":").Append(keys[i].ToString());
			}
		}

		StoreTemplate temItem;
		if (msData.TryGetValue(_key.ToString(), out temItem))
		{
			return temItem;
		}

		return null;
	}

	protected static Dictionary<string, StoreTemplate> msData = new Dictionary<string, StoreTemplate>();
	protected static bool msIsInit = false;
}
