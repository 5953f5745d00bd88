/*
 * Loads a list of rows from an XML text resource: each element under the root is one row, and
 * its attributes (or child elements) set the row's properties or fields of the same name.
 * Example: <Lucky><Item id="1" itemId="1" count="100" prob="20"/></Lucky>
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

namespace ClientCore
{
    public static class Utils
    {
        public static List<T> LoadXML<T>(string resourcePath) where T : new()
        {
            List<T> list = new List<T>();
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
            {
                Debug.LogError("LoadXML: missing resource " + resourcePath);
                return list;
            }
            XDocument doc = XDocument.Parse(asset.text);
            foreach (XElement element in doc.Root.Elements())
            {
                T row = new T();
                foreach (XAttribute attribute in element.Attributes())
                {
                    SetMember(row, attribute.Name.LocalName, attribute.Value);
                }
                foreach (XElement child in element.Elements())
                {
                    SetMember(row, child.Name.LocalName, child.Value);
                }
                list.Add(row);
            }
            return list;
        }

        private static void SetMember(object row, string name, string value)
        {
            Type type = row.GetType();
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                property.SetValue(row, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
                return;
            }
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(row, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
    }
}
