/*
 * Parses JSON-like text into the same Hashtable tree that CJson writes: objects become Hashtable,
 * arrays become ArrayList, and scalars become string, int, float, bool or null. getData_sai takes
 * the text between the first '{' and the last '}'. get_word_list cuts that into top-level member
 * strings, and getHash_ChangeData splits each member at its colon and converts the value, calling
 * getData_sai again for nested objects. All splitting is done by character scans that track quote
 * state and brace or bracket depth, with is_escaped deciding whether a quote counts. Bad input
 * shows up as null when braces are missing, or as exceptions from Substring, int.Parse or
 * float.Parse.
 */
using UnityEngine;
using System.Collections;
using System;

public class CJsonmap {

    /// <summary>
    /// Returns null when the text has no '{' or no '}'.
    /// </summary>
    public static Hashtable getData(string scheme)
    {
        scheme.Replace("\t", string.Empty);

        Hashtable ht = getData_sai(scheme);
        return ht;
    }

    /// <summary>
    /// A character counts as escaped when an odd number of backslashes directly precede it. In \"
    /// the quote is escaped (one backslash); in \\" it is not (two), so that quote still opens or
    /// closes a string.
    /// </summary>
    static bool is_escaped(string s, int i)
    {
        int n = 0;
        while (i - n - 1 >= 0 && s[i - n - 1] == '\\') { n++; }
        return n % 2 == 1;
    }

    /// <summary>
    /// Anything before the first '{' or after the last '}' is dropped.
    /// </summary>
    static Hashtable getData_sai(string scheme)
    {
        int first = scheme.IndexOf("{");
        int end = scheme.LastIndexOf("}");

        if (first == -1 || end == -1) { 
		    return null;
        }

        string word = scheme.Substring(first+1, end - first-1);
        string[] word_list = get_word_list(word);

        Hashtable ht = getHash_ChangeData(word_list);

        return ht;
    }

    /// <summary>
    /// Takes members one at a time with get_word and removes each one plus a single trailing ',' or
    /// '.'. Take the inside of {\n"a":1,\n"b":2\n}: the first word is \n"a":1, and the remainder
    /// ,\n"b":2\n loses its comma. The second word is that whole remainder, nothing is left, and
    /// the loop ends with two members.
    /// </summary>
    static string[] get_word_list(string com)
    {
        ArrayList arry = new ArrayList();

        while (true)
        {
            string ss = get_word(com);
            int size = ss.Length;

            if (ss.Length > 0)
            {
                arry.Add(ss);
            }

            // The size != 0 test ends the loop on an empty word, which would otherwise never
            // shorten com.
            if (com.Length - size > 0 && size!=0)
            {
                com = com.Substring(size, com.Length - size);

                if (com[0] == ',')
                {
                    com = com.Substring(1, com.Length - 1);
                }
                else if (com[0] == '.')
                {
                    com = com.Substring(1, com.Length - 1);
                }
            }
            else
            {
                break;
            }
        }

        string[] word_list = new string[arry.Count];

        for (int i = 0; i < arry.Count; i++)
        {
            word_list[i] = (string)arry[i];
        }

        return word_list;
    }


    /// <summary>
    /// Finds the first '{', '[' or ',' outside a string. seatch_isword then cuts the member at the
    /// matching '}' or ']', or at that comma, so an object or array value is taken whole together
    /// with its inner commas.
    /// </summary>
    static string get_word(string com)
    {
        string str = string.Empty;
        int i = 0;
        int use_code_flug = 0;

        for (i = 0; i < com.Length; i++ )
        {
            char c = com[i];
            // use_code_flug is 1 inside a string and 0 outside; only unescaped quotes flip it.
            if(c == '\"' && !is_escaped(com, i))
            {
                if(use_code_flug >0)
                {
                    use_code_flug--;
                }
                else
                {
                    use_code_flug++;
                }
            }

            if (use_code_flug <= 0)
            {
                if (c == '{')
                {
                    return seatch_isword(com, "{");
                }

                if (c == '[')
                {
                    return seatch_isword(com, "[");
                }

                if (c == ',')
                {
                    return seatch_isword(com, ",");
                }
            }

        }

        // When no delimiter is found, the rest of the text is taken. Text with no quote and no
        // colon, such as trailing whitespace, is not a member, and the empty string returned here
        // ends get_word_list.
        str = seatch_isword(com, ",");
        if(str.IndexOf("\"") == -1 && str.IndexOf(":") == -1)
        {
            return string.Empty;
      	}
    

        return str;
    }

    /*
     {}検索
     */
    static string seatch_isword(string word, string seatch_word)
    {
        // In "{" or "[" mode, nesting of that bracket kind is counted from the start, and the
        // prefix up to the closer that brings the count back to zero is returned. So
        // "a":{"b":{}},... gives "a":{"b":{}}. In any other mode only the first character of
        // seatch_word is compared.
        int s_num = 0;
        int ss = 0;

        for (int i = 0; i < word.Length; i++)
        {
            char c = word[i];

            if (string.Compare(seatch_word, "{") == 0)
            {
                if (c == '{')
                {
                    s_num++;
                }
                else if (c == '}')
                {
                    s_num--;

                    if (s_num <= 0)
                    {
                        string s1 = word.Substring(0, i + 1);
                        return s1;
                    }
                }
            }
            else if (string.Compare(seatch_word, "[") == 0)
            {
                if (c == '[')
                {
                    s_num++;
                }
                else if (c == ']')
                {
                    s_num--;

                    if (s_num <= 0)
                    {
                        string s1 = word.Substring(0, i + 1);
                        return s1;
                    }
                }
            }
            else
            {
                // In this mode s_num is the inside-string flag and ss is the square-bracket depth.
                // Quotes are ignored inside brackets and brackets inside strings, so a comma in
                // "x,y" or in [1,2] does not end the member.
                if ( ss == 0 && c == '\"' && !is_escaped(word, i)) { 
			        if (s_num > 0) {
				        s_num--;
			        }
			        else {
				        s_num++;
			        }
		        }

                if (s_num == 0)
                {
                    if (c == '[') { ss++; }
                    if (c == ']') { ss--; }
                }


                if (s_num <= 0 && ss <= 0)
                {
                    if (c == seatch_word[0])
                    {
                        string s1 = word.Substring(0, i);
                        return s1;
                    }
                    else if (i == word.Length - 1)
                    {
                        // Reaching the last character at top level returns the whole text.
                        string s1 = word.Substring(0, i + 1);
                        return s1;
                    }
                }
            }
        }

        return word;
    }

    /// <summary>
    /// Each value's kind is chosen by whichever of '{', '[' or '"' comes first in it. A missing
    /// character is set to 99999 so it loses every comparison; if none is present the value is a
    /// bare scalar. For example, in [{"x":"y"}] the '[' is at 0, '{' at 1 and '"' at 2, so the
    /// value is an array. Hashtable.Add throws ArgumentException on a repeated key.
    /// </summary>
    static Hashtable getHash_ChangeData(string[] com)
    {

        Hashtable ht = new Hashtable();

        for (int i = 0; i < com.Length; i++)
        {
            string[] key_data = getKeyValue(com[i]);

            int s1 = -1;
            int ss = -1;
            int sss = -1;

            s1 = key_data[1].IndexOf("{");
            ss = key_data[1].IndexOf("[");
            sss = key_data[1].IndexOf("\"");

            if (s1 < 0)
            {
                s1 = 99999;
            }

            if (ss < 0)
            {
                ss = 99999;
            }

            if (sss < 0)
            {
                sss = 99999;
            }

            if (s1 < ss && s1 < sss)
            {
                Hashtable t_hash = getData_sai(key_data[1]);
                // If a nested object's braces cannot be found the result is null, and the key is
                // left out.
                if (t_hash != null)
                {
                    ht.Add(key_data[0], t_hash);
                }
            }
            else if (ss < s1 && ss < sss)
            {
                ArrayList t_arry = new ArrayList();
                string[] t_word_array = getArrayList(key_data[1]);

                // An array that splits into no elements, such as [], adds nothing for the key,
                // because ht.Add below runs only inside this test.
                if (t_word_array.Length > 0)
                {
                    int s_1 = t_word_array[0].IndexOf("{");
                    int s_2 = t_word_array[0].IndexOf("\"");

                    if( s_1 == -1) {s_1 = 999999;}
                    if( s_2 == -1) {s_2 = 999999;}


                    // The first element decides the element kind. A '{' before any quote means a
                    // list of objects; each one is cut from its first '{' to its last '}' and
                    // parsed with getData_sai.
                    if (s_1 < s_2)
                    {
                        for (int j = 0; j < t_word_array.Length; j++)
                        {
                            s_1 = t_word_array[j].ToString().IndexOf("{");
                            int s_2_end = t_word_array[j].ToString().LastIndexOf("}") + 1;
                            string komoji = t_word_array[j].ToString().Substring(s_1, s_2_end - s_1);

                            Hashtable th = getData_sai(komoji);

                            if (th != null) { t_arry.Add(th); }
                        }
                    }
                    else if (s_2 != 999999)
                    {

                        for (int j = 0; j < t_word_array.Length; j++) {
                            s_1 = t_word_array[j].ToString().IndexOf("\"") + 1;
                            int s_2_end = t_word_array[j].ToString().LastIndexOf("\"");
                            string komoji = t_word_array[j].ToString().Substring(s_1, s_2_end - s_1);
                            komoji = komoji.Replace("\\/", "/");
                            komoji = komoji.Replace("\\n", "\n");
                            komoji = komoji.Replace("\\t", "\t");
                            komoji = komoji.Replace("\\\"", "\"");
                            while (true)
                            {
                                int num = komoji.IndexOf("\\u");
                                if (num == -1) { break; }
                                string aa1 = komoji.Substring(0, num);
                                string num_code = komoji.Substring(num + 2, 4);
                                string aa2 = komoji.Substring(num + 6);
                                komoji = aa1 + (char)(int.Parse(num_code, System.Globalization.NumberStyles.HexNumber)) + aa2;
                            }
                            komoji = komoji.Replace("\\\\", "\\");

                            t_arry.Add(komoji);
                        }
                      }
                    else {
                              // For bare scalars, whitespace is removed from every element and the
                              // first element picks the branch.
                              for (int a = 0; a < t_word_array.Length; a++) {
                                        t_word_array[a] = t_word_array[a].Replace(" ", string.Empty);
                                        t_word_array[a] = t_word_array[a].Replace("\n", string.Empty);
                                        t_word_array[a] = t_word_array[a].Replace("\r", string.Empty);
                                        t_word_array[a] = t_word_array[a].Replace("\t", string.Empty);
                                }

                        string first_str = t_word_array[0];

                        // If the first element is null, every element becomes null whatever the
                        // others hold.
                        if (first_str == ("null"))
                        {
                            for (int n = 0; n < t_word_array.Length; n++)
                            {
                                t_arry.Add(null);
                            }

                        }
                        else if (first_str == ("true") || first_str == ("false"))
                        {

                            // Elements other than true or false are skipped, so the list can come
                            // out shorter than the array.
                            for (int n = 0; n < t_word_array.Length; n++)
                            {
                                if (t_word_array[n] == ("true"))
                                {
                                    bool test_bool = true;
                                    t_arry.Add(test_bool);
                                }
                                else if (t_word_array[n] == ("false"))
                                {
                                    bool test_bool = false;
                                    t_arry.Add(test_bool);
                                }
                            }
                        }
                        else if (Array.Exists(t_word_array, w => w.IndexOf(".") >= 0 || w.IndexOf("e") >= 0 || w.IndexOf("E") >= 0))
                        {
                            // If any element contains '.', 'e' or 'E', all elements are parsed as
                            // float with the invariant culture. So [1, 2.5] gives the floats 1 and
                            // 2.5.
                            for (int n = 0; n < t_word_array.Length; n++)
                            {
                                t_arry.Add(float.Parse(t_word_array[n], System.Globalization.CultureInfo.InvariantCulture));
                            }

                        }
                        else
                        {
                            for (int k = 0; k < t_word_array.Length; k++)
                            {
                                // Empty elements are skipped; any other non-integer text makes
                                // int.Parse throw.
                                if (t_word_array[k].ToString().Length > 0)
                                {
                                    t_arry.Add(int.Parse(t_word_array[k]));
                                }
                            }
                        }
                    }

                    ht.Add(key_data[0], t_arry);
                }
            }
            else if (sss < ss && sss < s1)
            {

                int s_1 = key_data[1].ToString().IndexOf("\"") + 1;
                int s_2_end = key_data[1].ToString().LastIndexOf("\"");
                key_data[1] = key_data[1].ToString().Substring(s_1, s_2_end - s_1);
                key_data[1] = key_data[1].Replace("\\\"", "\"");
                key_data[1] = key_data[1].Replace("\\/", "/");
                key_data[1] = key_data[1].Replace("\\b", string.Empty);
                key_data[1] = key_data[1].Replace("\\f", string.Empty);
                key_data[1] = key_data[1].Replace("\\r", string.Empty);
                key_data[1] = key_data[1].Replace("\\t", ("\t"));
                key_data[1] = key_data[1].Replace("\\n", "\n");

                while (true)
                {
                    int num = key_data[1].IndexOf("\\u");
                    if (num == -1) { break; }

                    string aa1 = key_data[1].Substring(0, num);
                    string num_code = key_data[1].Substring(num + 2, 4);
                    string aa2 = key_data[1].Substring(num + 6);

                    key_data[1] = aa1;
                    key_data[1] += (char)(int.Parse(num_code, System.Globalization.NumberStyles.HexNumber));
                    key_data[1] += aa2;
                }
                key_data[1] = key_data[1].Replace("\\\\", "\\");

                ht.Add(key_data[0], key_data[1]);
            }
            else
            {
                // A bare scalar loses all whitespace. null, true and false must match exactly, a
                // '.' selects an invariant-culture float, and anything else goes to int.Parse,
                // which throws on a value such as 1e5.
                key_data[1] = key_data[1].Replace(" ", string.Empty);
                key_data[1] = key_data[1].Replace("\n", string.Empty);
                key_data[1] = key_data[1].Replace("\r", string.Empty);
                key_data[1] = key_data[1].Replace("\t", string.Empty);

                string first_str = key_data[1];

                if (first_str == ("null"))
                {
                    ht.Add(key_data[0], null);
                }
                else if (first_str == ("true"))
                {
                    bool test_bool = true;
                    ht.Add(key_data[0], test_bool);
                }
                else if (first_str == ("false"))
                {
                    bool test_bool = false;
                    ht.Add(key_data[0], test_bool);
                }
                else if (first_str.IndexOf((".")) >= 0)
                {
                    ht.Add(key_data[0], float.Parse(key_data[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    ht.Add(key_data[0], int.Parse(key_data[1]));
                }

            }
        }

        return ht;
    }

    static void Debugp(Hashtable ht, int count)
    {
        if (ht != null)
        {
            foreach (DictionaryEntry key0 in ht)
            {
                if (key0.Value == null)
                {

                }
                else if (key0.Value.GetType() == typeof(Hashtable))
                {
                    Debugp((Hashtable)key0.Value, count + 1);
                }
                else if (key0.Value.GetType() == typeof(ArrayList))
                {
                    ArrayList value_ = (ArrayList)key0.Value;
                    for (int i = 0; i < value_.Count; i++)
                    {
                        if (value_[i].GetType() == typeof(Hashtable))
                        {
                            Debugp((Hashtable)value_[i], count + 1);
                        }
                        else
                        {
                        }
                    }
                }
                else
                {
                }
            }
        }
    }

    /// <summary>
    /// Returns {key, value}. The key is the text between the first and last quote before the colon,
    /// so \n"a" becomes a.
    /// </summary>
    static string[] getKeyValue(string str)
    {
        string[] ss = getKeyValue_(str);
        string mae = ss[0].ToString();

        int s = mae.IndexOf("\"") + 1;
        int e = mae.LastIndexOf("\"");
        ss[0] = mae.Substring(s, e - s);

        return ss;
    }

    /// <summary>
    /// Splits at the first ':' outside both quotes and braces, so a colon inside the quoted key is
    /// skipped. If no such colon exists, acao stays 0: the key is empty and the value is everything
    /// after the first character.
    /// </summary>
    static string[] getKeyValue_(string str)
    {
        int ss = 0;
        int s1 = 0;
        int acao = 0;

        for (int i = 0; i < str.Length; i++)
        {
            char c = str[i];

            if (ss == 0)
            {
                if (c == '{')
                {
                    s1++;
                }
                if (c == '}')
                {
                    s1--;
                }
            }

            if (s1 == 0)
            {
                if (c == '\"') {
                    if (ss > 0) {
                        ss--;
                    }
                    else {
                        ss++;
                    }
                }
            }

            if (s1 == 0 && ss == 0)
            {
                if (c == (':'))
                {
                    acao = i;
                    break;
                }
            }

        }

        string[] one = new string[2];
        one[0] = str.Substring(0, acao);
        acao++;
        one[1] = str.Substring(acao, str.Length - acao);

        return one;
    }


    /// <summary>
    /// Splits text such as name(args) into the name and the text between the first '(' and the last
    /// ')'. It returns null if either parenthesis is missing, and an empty second part for name().
    /// </summary>
    static string[] getSeparationString(string str)
    {
        string[] order_dich = new string[2];

        int first = str.IndexOf("(");
        int end = str.LastIndexOf(")");

        if (first == -1 || end == -1) { 
            return null;
        }

        order_dich[0] = str.Substring(0, first);

        if (first + 1 == end)
        {
            order_dich[1] = string.Empty;
            return order_dich;
        }

        order_dich[1] = str.Substring(first + 1, end - (first + 1));


        return order_dich;
    }

    /// <summary>
    /// Splits the inside of the outermost [...] at commas that are outside quotes and braces.
    /// Elements keep their spaces, so [1, 2] yields "1" and " 2", and callers strip the spaces
    /// later.
    /// </summary>
    static string[] getArrayList(string str)
    {
        int first = str.IndexOf("[")+1;
        int end = str.LastIndexOf("]");

        str = str.Substring(first, end - first);

        ArrayList t_arry = new ArrayList();
        string sai = string.Empty;

        while (str.Length > 0)
        {

            int sss = 0;//{
            int ss = 0;//"
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];

                if (ss == 0)
                {
                    if (c == '{')
                    {
                        sss++;
                    }
                    else if (c == '}')
                    {
                        sss--;
                    }
                }

                if (sss == 0)
                {
                    if (c == '\"' && !is_escaped(str, i))
                    {
                        if (ss > 0)
                        {
                            ss--;
                        }
                        else
                        {
                            ss++;
                        }
                    }
                }


                if (sss == 0 && ss == 0)
                {
                    // Because of the i > 0 test, a one-character remainder is taken by the else
                    // branch, so [5] yields "5".
                    if (i > 0) {
                                if (c == ',' || i == str.Length - 1)
                                {
                                    if (i == str.Length - 1)
                                    {
                                        sai = str.Substring(0, i + 1);
                                    }else{
                                        sai = str.Substring(0, i);
                                    }

                                    break;
                                }
                            }
                    else if(i == str.Length - 1){
                                sai = str.Substring(0, i + 1);
                                break;
                    }
                }
            }

            t_arry.Add(sai);

            // Removes the element and, if text remains, the comma after it.
            str = str.Substring(sai.Length, str.Length - sai.Length);

            if (str.Length > 0)
            {
                str = str.Substring(1, str.Length - 1);
            }

        }

        string[] word_list = new string[t_arry.Count];
        for (int i = 0; i < t_arry.Count; i++)
        {
            word_list[i] = t_arry[i].ToString();
        }

        return word_list;

    }
}
