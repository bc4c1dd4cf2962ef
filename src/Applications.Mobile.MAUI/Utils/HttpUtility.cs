/*
 * Parses URL query strings into dictionaries of decoded name/value pairs. The public overloads
 * handle null, empty and lone "?" input and strip one leading "?", then fill a new
 * HttpQSCollection through the internal parser, which walks the text pair by pair between '&'
 * separators. HttpQSCollection can write its pairs back out as a query string.
 */
namespace Applications.Mobile.MAUI
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;

    /// <summary>
    /// Provides methods for query string parsing
    /// </summary>
    public sealed class HttpUtility
    {

        public static Dictionary<string, string> ParseQueryString(string query)
        {
            return HttpUtility.ParseQueryString(query, Encoding.UTF8);
        }

        public static Dictionary<string, string> ParseQueryString(string query, Encoding encoding)
        {
            if (query == null)
            {
                // A null query yields an empty collection, checked before the encoding, so a null
                // encoding is not rejected here.
                return new HttpQSCollection();
            }

            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            if (query.Length == 0 || (query.Length == 1 && query[0] == '?'))
            {
                return new HttpQSCollection();
            }

            if (query[0] == '?')
            {
                query = query.Substring(1);
            }

            HttpQSCollection result = new HttpQSCollection();
            ParseQueryString(query, encoding, result);
            return result;
        }

        internal static void ParseQueryString(string query, Encoding encoding, Dictionary<string, string> result) // used by ParseQueryString()
        {
            if (query.Length == 0)
            {
                return;
            }

            // HTML entities are decoded before splitting, so "&amp;" becomes a real '&' separator.
            string decoded = WebUtility.HtmlDecode(query);

            int decodedLength = decoded.Length;
            int namePos = 0;
            bool first = true;

            // The <= lets a trailing '&' run one final pass over an empty segment, which has no
            // name and ends the loop.
            while (namePos <= decodedLength)
            {
                int valuePos = -1, valueEnd = -1;
                // Finds the first '=' (value start) and the next '&' (pair end); any later '='
                // stays inside the value.
                for (int q = namePos; q < decodedLength; q++)
                {
                    if (valuePos == -1 && decoded[q] == '=')
                    {
                        valuePos = q + 1;
                    }
                    else if (decoded[q] == '&')
                    {
                        valueEnd = q;
                        break;
                    }
                }

                if (first)
                {
                    first = false;
                    if (decoded[namePos] == '?')
                    {
                        namePos++;
                    }
                }

                string? name;
                // A segment without '=' gets no name and is dropped; "a=1&flag" yields only a=1.
                if (valuePos == -1)
                {
                    name = null;
                    valuePos = namePos;
                }
                else
                {
                    // The name excludes the '='; for "a=1&b=2" the first pass has namePos 0,
                    // valuePos 2 and valueEnd 3, giving "a" and "1".
                    name = WebUtility.UrlDecode(decoded.Substring(namePos, valuePos - namePos - 1));
                }
                if (valueEnd < 0)
                {
                    // With no further '&', namePos -1 marks the last segment and the value runs to
                    // the end.
                    namePos = -1;
                    valueEnd = decoded.Length;
                }
                else
                {
                    namePos = valueEnd + 1;
                }
                string value = WebUtility.UrlDecode(decoded.Substring(valuePos, valueEnd - valuePos));

                if (name != null)
                {
                    // Dictionary.Add throws ArgumentException if a name repeats.
                    result.Add(name, value);
                }
                if (namePos == -1)
                {
                    break;
                }
            }
        }

        internal sealed class HttpQSCollection : Dictionary<string, string>
        {
            public override string ToString()
            {
                if (Count == 0)
                {
                    return "";
                }
                StringBuilder s = new StringBuilder();
                var keys = this.Keys;
                foreach (string key in keys)
                {
                    // Pairs follow the dictionary's enumeration order unencoded; the trailing '&'
                    // is cut afterwards.
                    s.AppendFormat("{0}={1}&", key, this[key]);
                }
                if (s.Length > 0)
                {
                    s.Length--;
                }
                return s.ToString();
            }
        }
    }
}
