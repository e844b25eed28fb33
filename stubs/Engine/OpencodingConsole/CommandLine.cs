// Stand-in for the Opencoding console plug-in's shared helpers (namespace Opencoding.Shared):
// splitting a typed command line into words.
using System.Collections.Generic;
using System.Text;

namespace Opencoding.Shared
{
    public static class CommandLine
    {
        // Words separated by white space; a "double quoted" part is one word without its quotes.
        public static string[] Split(string line)
        {
            List<string> words = new List<string>();
            if (line == null)
                return words.ToArray();
            StringBuilder word = new StringBuilder();
            bool quoted = false, inWord = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (inWord)
                        words.Add(word.ToString());
                    word.Clear();
                    inWord = false;
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }
            if (inWord)
                words.Add(word.ToString());
            return words.ToArray();
        }
    }
}
