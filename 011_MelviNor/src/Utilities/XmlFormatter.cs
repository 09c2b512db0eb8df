/*
 * Wraps a sequence of items in one XElement with the given name, converting each item with a
 * caller-supplied function. The string overloads return the element's ToString output. The params
 * variants append extra content objects, such as XAttribute, after the item content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MelviNor.Utilities
{
    public class XmlFormatter
    {
        public string FormatString<T>(IEnumerable<T> items, string collectionName, Func<T, object> getItemElement)
        {
            return FormatItems(items, collectionName, getItemElement).ToString();
        }

        public XElement FormatItems<T>(IEnumerable<T> items, string collectionName, Func<T, object> getItemElement)
        {
            // Casting to object lets the results go in as one content sequence. XElement flattens
            // enumerable content and skips null results.
            var itemElements = from item in items
                               select (object)getItemElement(item);
            return new XElement(collectionName, itemElements);
        }

        public string FormatString<T>(IEnumerable<T> items, string collectionName, Func<T, object> getItemElement, params object[] currentCollectionAttributes)
        {
            return FormatItems(items, collectionName, getItemElement, currentCollectionAttributes).ToString();
        }

        public XElement FormatItems<T>(IEnumerable<T> items, string collectionName, Func<T, object> getItemElement, params object[] currentCollectionAttributes)
        {
            // ToList is needed so the extra attributes can be appended to the same content list.
            var itemElements = (from item in items
                                select (object)getItemElement(item)).ToList();

            // Content order does not matter here, because XElement places XAttribute objects among
            // its attributes wherever they appear.
            foreach (object attribute in currentCollectionAttributes)
                itemElements.Add(attribute);

            return new XElement(collectionName, itemElements);
        }

    }
}
