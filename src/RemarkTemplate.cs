/*
 * Holds a fixed table of five remarks, keyed "1" to "5", each pairing a grade from 0 to 4 with a
 * string key such as @Remark_0 that StringsTemplate holds. Dic fills the static table on its first
 * call, and Lis and Tem both call Dic before reading, so any of them can be called first. Tem
 * joins its keys with colons for an exact lookup, while Lis matches by prefix.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The remarks shown after a draw: the grade (Star) each is for and the string key of its text.
/// </summary>
public class RemarkTemplate
{
	public string key;
	public int Star;
	public string StringTempKey;

	/// <summary>
	/// Example: Lis(1) builds the prefix "1:", which matches key "1" only, because each stored key
	/// also gets a trailing colon before comparing, so "1" could never match a key like "10". With
	/// no keys the prefix is empty and every entry is returned.
	/// </summary>
	public static List<RemarkTemplate> Lis(params object[] keys)
	{
		Dic();
		string _key = string.Empty;
		foreach (var key in keys)
		{
			_key += key.ToString() + ":";
		}

		List<RemarkTemplate> _list = new List<RemarkTemplate>();
		foreach (var _tem in msData)
		{
			if ((_tem.Key.ToString() + ":").StartsWith(_key))
			{
				_list.Add(_tem.Value);
			}
		}

		return _list;
	}

	public static Dictionary<string, RemarkTemplate> Dic()
	{
		// The flag is set before the adds, so the shared static table is built once per run.
		if (!msIsInit)
		{
			msIsInit = true;
			RemarkTemplate _tem;
			_tem = new RemarkTemplate();
			_tem.key = "1";
			_tem.Star = 0;
			_tem.StringTempKey = "@Remark_0";
			msData.Add(_tem.key, _tem);
			_tem = new RemarkTemplate();
			_tem.key = "2";
			_tem.Star = 1;
			_tem.StringTempKey = "@Remark_1";
			msData.Add(_tem.key, _tem);
			_tem = new RemarkTemplate();
			_tem.key = "3";
			_tem.Star = 2;
			_tem.StringTempKey = "@Remark_2";
			msData.Add(_tem.key, _tem);
			_tem = new RemarkTemplate();
			_tem.key = "4";
			_tem.Star = 3;
			_tem.StringTempKey = "@Remark_3";
			msData.Add(_tem.key, _tem);
			_tem = new RemarkTemplate();
			_tem.key = "5";
			_tem.Star = 4;
			_tem.StringTempKey = "@Remark_4";
			msData.Add(_tem.key, _tem);
		}

		return msData;
	}

	public static RemarkTemplate Tem(params object[] keys)
	{
		Dic();
		// keys[0] is read unconditionally, so Tem with no keys throws IndexOutOfRangeException;
		// Tem(2) looks up "2" and gives the grade 1 remark.
		StringBuilder _key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				_key.Append(":").Append(keys[i].ToString());
			}
		}

		RemarkTemplate temItem;
		if (msData.TryGetValue(_key.ToString(), out temItem))
		{
			return temItem;
		}

		return null;
	}

	protected static Dictionary<string, RemarkTemplate> msData = new Dictionary<string, RemarkTemplate>();
	protected static bool msIsInit = false;
}
