// Does the platform host's part: creates the dictionary service from its type name and prints one
// dictionary, looked up by GUID key or by domain and alias, as a tree.
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Ioc;
using VALRELIO.Services.Dictionary;

public static class Program
{
    public static int Main(string[] args)
    {
        List<string> keys = new List<string>(args);
        // Pulls the optional "--lang NAME" pair out wherever it appears, so the count that remains
        // picks the lookup: "--lang en-US COLOR" leaves one key and looks up by GUID key.
        int lang = keys.IndexOf("--lang");
        if (lang >= 0 && lang + 1 < keys.Count)
        {
            DictionaryFactory.SetDictUserPreferenceLanguageID(keys[lang + 1]);
            keys.RemoveRange(lang, 2);
        }
        if (keys.Count < 1 || keys.Count > 2)
        {
            Console.Error.WriteLine("usage: example [--lang NAME] KEY | DOMAIN ALIAS");
            return 2;
        }

        // Because throwOnError is true, a missing assembly or type throws here instead of giving
        // null to the cast below.
        Type type = Type.GetType("VALRELIO.Services.Dictionary.Interface.DictionaryServiceImpl, VALRELIO.Services.Dictionary", true);
        IDictionaryService service = (IDictionaryService)Activator.CreateInstance(type);
        IDictionary dict = keys.Count == 1 ? service.GetDictionary(keys[0]) : service.GetDictionary(keys[0], keys[1]);
        // A dictionary with an empty GuidKey counts as not found, the same as null.
        if (dict == null || string.IsNullOrEmpty(dict.GuidKey))
        {
            Console.WriteLine("No such dictionary: " + string.Join(" ", keys));
            return 1;
        }
        Console.WriteLine(dict.Name);
        Print(dict.RootDataItems);
        return 0;
    }

    private static void Print(List<IDictionaryDataItem> items)
    {
        foreach (IDictionaryDataItem item in items)
        {
            // Indents by ItemLevel, not by recursion depth: a level-0 item gets two spaces and a
            // level-1 child four, under the unindented name.
            Console.WriteLine(new string(' ', 2 * (item.ItemLevel + 1)) + item.ItemKey + " " + item.ItemValue);
            Print(item.ChildDataItems);
        }
    }
}
