/*
 * String helpers for parsing integers and for handling file paths and extensions.
 */
using UnityEngine;


namespace LocalExt
{
public static class StringExt {

	public static int ToInt(this string s) {
		return int.Parse(s);
	} 

	public static bool IsExt(this string s, string ext) {
		// The match ignores case, so "a.PNG" with "png" is true.
		return s.ToLower().EndsWith("."+ext.ToLower());
	}

	public static string NameRemovedExt(this string s) {
		//拡張子が見つからなかったらそのまま返す
		if(!s.Contains(".")) return s;

		// Cuts at the last dot, so "a.b.c" becomes "a.b".
		return s.Substring(0, s.LastIndexOf('.'));
	}
	
	public static string AddPath(this string s, string path) {
		// The string must be non-empty. "dir" plus "f" gives "dir/f", and a trailing slash is not
		// doubled.
		if(s[s.Length-1]!='/')
			s += "/";
		return s + path;
	}

	public static string ReplaceExt(this string s, string newExt) {
		if(newExt[0] != '.')
			newExt = '.'+newExt;

		return s.NameRemovedExt() + newExt;
	}

	public static string ToFileProtocol(this string s) {
		if(s.StartsWith("file://"))
			return s;

		return "file://"+s;
	}
}
}
