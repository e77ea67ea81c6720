/*
 * Keeps a static table of three categories, keyed by key and filled on the first call to Dic. Lis
 * and Tem both call Dic first, so callers need no setup step. Lis joins its keys into a
 * colon-ended prefix and returns every entry whose key plus ":" starts with it; with no keys the
 * prefix is empty and all entries match. Tem joins its keys with ":" and returns the exact match,
 * or null.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The categories of the classic maps: each holds the map sequences in its comma list Sequence, and
/// its button shows the string StringTempKey names.
/// </summary>
public class ClassifyTemplate
{
	public string key;
	public string GroupNum;
	public string Sequence;
	public string StringTempKey;
	public bool IsNull;

	/// <summary>
	/// The trailing colon on both sides stops partial matches: Lis("1") uses prefix "1:", which
	/// matches key "1" but would not match a key "10", since "10:" does not start with "1:".
	/// </summary>
	public static List<ClassifyTemplate> Lis(params object[] keys)
	{
		Dic();
		string _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}

		List<ClassifyTemplate> _list = new List<ClassifyTemplate>();
		foreach (var _tem in msData)
		{
			if ((_tem.Key.ToString() + ":").StartsWith(_key))
			{
				_list.Add(_tem.Value);
			}
		}

		return _list;
	}

	public static Dictionary<string, ClassifyTemplate> Dic()
	{
		if (!msIsInit)
		{
			// The flag is set before filling, and once set no later call adds entries again.
			msIsInit = true;
			ClassifyTemplate _tem;
			_tem = new ClassifyTemplate();
			_tem.key = "1";
			_tem.GroupNum = "1";
			_tem.Sequence = "0,1";
			_tem.StringTempKey = "@Classify_1";
			_tem.IsNull = false;
			msData.Add(_tem.key, _tem);
			_tem = new ClassifyTemplate();
			_tem.key = "2";
			_tem.GroupNum = "2";
			_tem.Sequence = "2,3";
			_tem.StringTempKey = "@Classify_2";
			_tem.IsNull = false;
			msData.Add(_tem.key, _tem);
			_tem = new ClassifyTemplate();
			_tem.key = "3";
			_tem.GroupNum = "3";
			_tem.Sequence = "4";
			_tem.StringTempKey = "@Classify_3";
			_tem.IsNull = false;
			msData.Add(_tem.key, _tem);
		}

		return msData;
	}

	/// <summary>
	/// keys[0] is read unconditionally, so calling Tem with no arguments throws
	/// IndexOutOfRangeException. Tem("1") looks up "1" and returns that category.
	/// </summary>
	public static ClassifyTemplate Tem(params object[] keys)
	{
		Dic();
		StringBuilder _key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				_key.Append(":").Append(keys[i].ToString());
			}
		}

		ClassifyTemplate temItem;
		if (msData.TryGetValue(_key.ToString(), out temItem))
		{
			return temItem;
		}

		return null;
	}

	protected static Dictionary<string, ClassifyTemplate> msData = new Dictionary<string, ClassifyTemplate>();
	protected static bool msIsInit = false;
}
