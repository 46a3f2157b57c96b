/*
 * Turns a Hashtable tree into JSON text and checks whether keys are present in such tables.
 * getString walks the entries once and picks a writer for each value by its exact runtime type:
 * Hashtable, string, int, float, bool, ArrayList, or anything else as a quoted ToString. It
 * recurses into nested tables and lists of tables, passing count one level deeper each time.
 * String output is escaped by get_json_string. Key order in the output follows Hashtable
 * enumeration, so it is not fixed.
 */
using UnityEngine;
using System.Collections;
using System;

public class CJson {

	/// <summary>
	/// Returns true only when every name in key is present. An empty key array gives true and a
	/// null table gives false.
	/// </summary>
	static public bool ContainsKey(Hashtable jt, String[] key, bool all){
		if(jt == null){return false;}

		foreach( string d in key){
			if(jt.ContainsKey(d) == true){
			}
			else{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Top-level call; the depth count starts at 1.
	/// </summary>
	static public string getString(Hashtable jt){
		return getString(jt, 1);
	}

    static string get_json_string(string _s)
    {
        string r = _s;
        // Backslashes are doubled first so the backslashes added by the later replacements are not
        // doubled again. For example, a"b becomes a\"b and a/b becomes a\/b.
        r = r.Replace("\\", "\\\\");
        r = r.Replace("\"", "\\\"");
        r = r.Replace("\r", "\\r");
        r = r.Replace("\t", "\\t");
        r = r.Replace("\n", "\\n");
        r = r.Replace("/", "\\/");
        return r;
    }

    static public string getString(Hashtable jt, int count)
    {
        // A null table yields null instead of any JSON text.
        if (jt == null) { return null; }
        string ss = string.Empty;

        ss += "{";
        // Separators go before entries: "\n" before the first, ",\n" before the rest, and "\n}"
        // closes. So a table holding a=1 becomes {\n"a":1\n} and an empty table becomes {\n}.
        bool bFirst = true;
        foreach ( DictionaryEntry key0 in jt )
        {
            if(bFirst)
            {
                bFirst = false;
                ss += "\n";
            }
            else
            {
                ss += ",\n";
            }

            if( jt[key0.Key.ToString()]!=null)
            {
                // Types are matched exactly, so long, double or a subclass falls through to the
                // last branch and is written as a quoted string.
                if (key0.Value.GetType() == typeof(Hashtable))
                {
                    Hashtable t_hash = (Hashtable)key0.Value;
                    ss += "\"" + key0.Key.ToString() + "\":";
                    ss += getString(t_hash, count + 1);
                }
                else if (key0.Value.GetType() == typeof(string))
                {
                    string value_str = jt[key0.Key.ToString()].ToString();
                    ss += "\"" + key0.Key.ToString() + "\":" + "\"" + get_json_string(value_str) + "\"";
                }
                else if (key0.Value.GetType() == typeof(int))
                {
                    int value_int = (int)jt[key0.Key.ToString()];
                    ss += "\"" + key0.Key.ToString() + "\":" + value_int;
                }
                else if (key0.Value.GetType() == typeof(float))
                {
                    float value_f = (float)jt[key0.Key.ToString()];
                    // Uses the default float.ToString, so the digits follow the current culture's
                    // number format.
                    ss += "\"" + key0.Key.ToString() + "\":" + value_f;
                }
                else if (key0.Value.GetType() == typeof(bool))
                {
                    bool value_b = (bool)jt[key0.Key.ToString()];
                    if (value_b)
                    {
                        ss += "\"" + key0.Key.ToString() + ("\":true");
                    }
                    else
                    {
                        ss += "\"" + key0.Key.ToString() + ("\":false");
                    }
                }
                else if (key0.Value.GetType() == typeof(ArrayList))
                {
                    ArrayList t_arry = (ArrayList)key0.Value;
                    ss += "\"" + key0.Key.ToString() + "\":";
                    ss += "[";
                    bool firstArray = true;
                    if (t_arry.Count > 0)
                    {
                        // The first element alone decides how the whole list is written. An empty
                        // list is written as [].
                        if (t_arry[0].GetType() == typeof(float))
                        {
                            for (int n = 0; n < t_arry.Count; n++)
                            {
                                if (firstArray) { firstArray = false; }
                                else { ss += ","; }
                                // The "F" format writes a fixed number of decimals, so 1.5 comes
                                // out as 1.50 where the culture uses two.
                                ss += ((float)t_arry[n]).ToString("F");
                            }
                        }
                        else if (t_arry[0].GetType() == typeof(int))
                        {
                            for (int n = 0; n < t_arry.Count; n++)
                            {
                                if (firstArray) { firstArray = false; }
                                else { ss += ","; }
                                ss += (int)t_arry[n];
                            }
                        }
                        else if (t_arry[0].GetType() == typeof(string))
                        {
                            for (int n = 0; n < t_arry.Count; n++)
                            {
                                if (firstArray) { firstArray = false; }
                                else { ss += ","; }
                                ss += "\"" + get_json_string((string)t_arry[n]) + "\"";
                            }
                        }
                        else
                        {
                            // Any other first-element type lands here. Every element is cast to
                            // Hashtable, and the cast throws InvalidCastException for an element
                            // that is not one.
                            for (int n = 0; n < t_arry.Count; n++)
                            {
                                if (firstArray) { firstArray = false; }
                                else { ss += ","; }
                                ss += getString((Hashtable)t_arry[n], count + 1);
                            }
                        }
                    }
                    ss += "]";
                }
                else
                {
                    ss += "\"" + key0.Key.ToString() + "\":" + "\"" + get_json_string(key0.Value.ToString()) + "\"";
                }
            }
            else
            {
                // A null value is written as the JSON literal null.
                ss += "\"" + key0.Key.ToString() + "\":null";
            }
        }

        ss += "\n";
        ss += "}";

        return ss;
    }

    /// <summary>
    /// Scans every key and compares its ToString form with key, so an int key 5 matches "5". A null
    /// table gives false.
    /// </summary>
    static public bool ContainsKey(Hashtable jt, string key, bool all)
    {
        if (jt != null)
        {

            foreach (DictionaryEntry key0 in jt)
            {
                if (key0.Key.ToString().CompareTo(key) == 0)
                {
                    return true;
                }
            }

            return false;
        }
        else
        {
            return false;
        }
    }
}
