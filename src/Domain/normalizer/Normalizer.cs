/*
 * Generic helper that, by reflection on property names, replaces a string property of each item
 * with a small integer key. It gathers the distinct strings into a GenericoVO list, and later
 * writes the strings back from that list. Both methods walk the collection held since
 * construction, so it must contain the same items when Denormalize runs.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Constants.VO;

namespace Domain.normalizer
{
    public class Normalizer<T>
    {
        private readonly IEnumerable<T> collection;

        public Normalizer(IEnumerable<T> collection)
        {
            this.collection = collection;
        }

        public List<GenericoVO> Normalize(string dataPropertyName, string keyPropertyName)
        {
            Dictionary<string, GenericoVO> normalizedObjects = new Dictionary<string, GenericoVO>();

            var type = typeof(T);
            var dataProperty = type.GetProperty(dataPropertyName);
            var keyProperty = type.GetProperty(keyPropertyName);

            // Keys count up from 1 in order of first appearance. For example, the values "A", "B",
            // "A" get keys 1, 2, 1, and the list holds two entries.
            int id = 0;
            foreach (T item in collection)
            {
                // The cast requires the data property to be of type string.
                var fieldValue = (string)dataProperty.GetValue(item,null);
                // Items with null text are skipped and their key property is left untouched.
                if(fieldValue != null)
                {
                    GenericoVO normalizedObject;

                    if (normalizedObjects.ContainsKey(fieldValue))
                    {
                        normalizedObject = normalizedObjects[fieldValue];
                    }
                    else
                    {
                        normalizedObject = new GenericoVO(++id, (string)fieldValue);
                        normalizedObjects.Add(fieldValue, normalizedObject);
                    }

                    // The key property must accept an int value.
                    keyProperty.SetValue(item, normalizedObject.Id, null);
                }
            }

            return normalizedObjects.Values.ToList();
        }

        public void Denormalize(List<GenericoVO> valueObjects, string dataPropertyName, string keyPropertyName)
        {
            // Duplicate ids in the list make ToDictionary throw.
            Dictionary<int, GenericoVO> normalizedObjects = valueObjects.ToDictionary(o => o.Id);

            var type = typeof(T);
            var dataProperty = type.GetProperty(dataPropertyName);
            var keyProperty = type.GetProperty(keyPropertyName);

            foreach (T item in collection)
            {
                // The key property must be int or int?. A key of 0 or null means no value, and a
                // key absent from the list leaves the text unchanged.
                var fieldValue = (int?)keyProperty.GetValue(item,null);
                if (fieldValue != null && fieldValue != 0  && normalizedObjects.ContainsKey((int)fieldValue))
                {
                    GenericoVO normalizedObject = normalizedObjects[(int)fieldValue];
                    dataProperty.SetValue(item, normalizedObject.Nome, null);
                }
            }
        }
    }
}
