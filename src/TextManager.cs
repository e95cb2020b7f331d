using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// <summary>The game's texts by key, read from the embedded Strings.txt (key=value lines).</summary>
public static class TextManager
{
    private static Dictionary<string, string> texts;

    /// <summary>The text for key, or the key itself when there is none.</summary>
    public static string Get(string key)
    {
        if (texts == null)
        {
            texts = Load();
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    private static Dictionary<string, string> Load()
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        Assembly assembly = typeof(TextManager).Assembly;
        // The resource name is the assembly name plus the file's folders, which the build may mangle.
        foreach (string name in assembly.GetManifestResourceNames())
        {
            if (!name.EndsWith(".Strings.txt"))
            {
                continue;
            }
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }
        return result;
    }
}
