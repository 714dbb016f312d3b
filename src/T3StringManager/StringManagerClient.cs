/*
 * Caches strings the server sends by numeric id and builds dynamic strings from a format id plus
 * parameters. getString answers from the cache, or else asks the server once and returns false;
 * receiveString then fills the cache. receiveDynString stores a dynamic string's raw ids, and
 * getDynString expands them, returning false while any needed string is still missing, so callers
 * must ask again later. Reset wipes all three tables, so ids are requested afresh afterwards.
 */
using System.Collections.Generic;
using System.Text;

namespace T3StringManager
{
    /// <summary>
    /// Strings the server names by id. A string not yet known is asked for once
    /// (STRING_MANAGER:STRING_RQ) and the getter answers false until STRING_RESP brings it.
    /// A dynamic string (PHRASE_SEND) is a format string id with parameters; each "%s" of the
    /// format takes a string id parameter, "%i" an int and "%u" a uint.
    /// </summary>
    public class StringManagerClient
    {
        static StringManagerClient mInstance = new StringManagerClient();
        public static StringManagerClient instance() { return mInstance; }

        class DynString
        {
            public uint StringId;
            public uint[] Params;
            public string Text;
        }

        Dictionary<uint, string> mStrings = new Dictionary<uint, string>();
        /// <summary>
        /// Ids already requested but not yet answered, which keeps each id to a single request.
        /// </summary>
        HashSet<uint> mWaiting = new HashSet<uint>();
        Dictionary<uint, DynString> mDynStrings = new Dictionary<uint, DynString>();

        public void Reset()
        {
            mStrings.Clear();
            mWaiting.Clear();
            mDynStrings.Clear();
        }

        public bool getString(uint stringId, ref string result)
        {
            // Id 0 always means the empty string and is never requested.
            if (stringId == 0)
            {
                result = string.Empty;
                return true;
            }
            if (mStrings.TryGetValue(stringId, out result))
            {
                return true;
            }
            result = string.Empty;
            // Add fails for an id that is already waiting, so repeated calls send no duplicate
            // request.
            if (mWaiting.Add(stringId))
            {
                T3MsgHandle.MsgString.GetStringC2S(stringId);
            }
            return false;
        }

        public void receiveString(uint stringId, string str)
        {
            // A later answer for the same id replaces the earlier text, and an id that was never
            // requested is cached too.
            mWaiting.Remove(stringId);
            mStrings[stringId] = str;
        }

        /// <summary>
        /// Reads the dynamic string id, the format string id, the parameter count and the
        /// parameters (uint each).
        /// </summary>
        public void receiveDynString(ZenraLix.BitMemStream impulse)
        {
            uint dynId = 0;
            DynString dyn = new DynString();
            uint count = 0;
            // The read order must match the sender: dynamic id, format id, count, then that many
            // parameters.
            impulse.Serial(ref dynId);
            impulse.Serial(ref dyn.StringId);
            impulse.Serial(ref count);
            dyn.Params = new uint[count];
            for (int i = 0; i < count; i++)
            {
                impulse.Serial(ref dyn.Params[i]);
            }
            // A repeated dynamic id replaces the old entry, dropping its cached text.
            mDynStrings[dynId] = dyn;
        }

        public bool getDynString(uint dynId, ref string result)
        {
            DynString dyn;
            if (!mDynStrings.TryGetValue(dynId, out dyn))
            {
                result = string.Empty;
                return false;
            }
            // Text is only set once a whole expansion has succeeded, so a cached result is always
            // complete.
            if (dyn.Text != null)
            {
                result = dyn.Text;
                return true;
            }
            string format = string.Empty;
            // If the format has not arrived yet, ready is false and the loop never runs.
            bool ready = getString(dyn.StringId, ref format);
            StringBuilder sb = new StringBuilder();
            int param = 0;
            for (int i = 0; ready && i < format.Length; i++)
            {
                char c = format[i];
                // A '%' as the last character is copied as it is.
                if (c != '%' || i + 1 >= format.Length)
                {
                    sb.Append(c);
                    continue;
                }
                char kind = format[++i];
                // A missing parameter reads as 0, which for %s gives the empty string.
                uint value = param < dyn.Params.Length ? dyn.Params[param] : 0;
                if (kind == 's')
                {
                    string str = string.Empty;
                    // The loop stops after the first missing parameter string, so only that one is
                    // requested now; later ones are requested on a later call. For example, format
                    // "%s hit %i" with params 42 and 0xFFFFFFFE, where string 42 is "Bob", gives
                    // "Bob hit -2".
                    ready = getString(value, ref str);
                    sb.Append(str);
                    param++;
                }
                else if (kind == 'i')
                {
                    // %i reinterprets the bits as signed, so 0xFFFFFFFE prints -2, whereas %u
                    // prints 4294967294.
                    sb.Append((int)value);
                    param++;
                }
                else if (kind == 'u')
                {
                    sb.Append(value);
                    param++;
                }
                else
                {
                    // Any other code, such as "%%", prints its second character and uses no
                    // parameter.
                    sb.Append(kind);
                }
            }
            if (!ready)
            {
                result = string.Empty;
                return false;
            }
            dyn.Text = sb.ToString();
            result = dyn.Text;
            return true;
        }
    }
}
