/*
 * Turns a flat translation table back into nested JSON. It splits each key on dots and builds
 * ExpandoObject layers, which System.Text.Json serializes as objects.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.Json;
using garlenex.I18n.Contracts;

namespace garlenex.I18n.Json
{
    public class TranslationTableToJsonConverter
    {
        public string Convert(ITranslationTable translationTable)
        {
            var translations = translationTable.ToList();
            dynamic jsonObject = new ExpandoObject();

            foreach (var translation in translations)
            {
                var keys = translation.Key.Split('.');
                dynamic currentLayer = jsonObject;

                // All parts except the last name nested objects, created on first use and shared
                // by keys with the same prefix, so "menu.open" and "menu.close" both go under one
                // "menu" object.
                foreach (var key in keys.Take(keys.Count() - 1))
                {
                    IDictionary<string, object> dictionary = (IDictionary<string, object>)currentLayer;
                    if(!dictionary.ContainsKey(key))
                        dictionary.Add(key, new ExpandoObject());

                    currentLayer = dictionary[key];
                }

                if (currentLayer != null)
                    ((IDictionary<string, object>)currentLayer)[keys.Last()] = translation.Value;
            }

            return JsonSerializer.Serialize(jsonObject);
        }
    }
}
