/*
 * Loads an XML settings file and reads or edits settings kept as elements with a value attribute,
 * found by name at any depth. Open must run first, or GetValue returns defaults and SetValue and
 * DeleteValue do nothing. Edits mark the document dirty, and Save writes the file only then.
 */
using System;
using System.Xml;

namespace CYMENEX.mv2System
{
  class SystemSettings
  {
    private string _path;
    private bool _dirty;
    private XmlDocument _xmlDoc;

    public SystemSettings(string path)
    {
      this._path = path;
    }

    public bool Open()
    {
      if (_path == null)
      {
        return false;
      }

      _xmlDoc = new XmlDocument();
      // With no resolver, loading does not fetch external DTDs or entities.
      _xmlDoc.XmlResolver = null;
      try
      {
        _xmlDoc.Load(_path);
      }
      catch (Exception)
      {
        // A missing or unreadable file becomes an empty settings document, so Open still returns
        // true and every lookup returns its default.
        _xmlDoc.LoadXml("<?xml version=\"1.0\"?><settings/>");
      }

      this._dirty = false;
      return true;
    }

    public bool Save()
    {
      if (!_dirty)
      {
        return true;
      }

      try
      {
        _xmlDoc.Save(_path);
        _dirty = false;
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public string GetValue(string paramName, string defaultValue)
    {
      if (_xmlDoc == null)
      {
        return defaultValue;
      }

      // The // query takes the first element with this name anywhere in the document.
      XmlNode node = _xmlDoc.SelectSingleNode("//" + paramName);
      if (node == null)
      {
        return defaultValue;
      }

      XmlAttribute attr = node.Attributes["value"];
      if (attr == null)
      {
        return defaultValue;
      }

      return attr.Value.ToString();
    }

    public void SetValue(string paramName, string setTo)
    {
      if (_xmlDoc == null)
      {
        return;
      }

      // Marked dirty before the lookup, so every call here makes the next Save write.
      _dirty = true;

      XmlAttribute attr = null;
      XmlNode node = _xmlDoc.SelectSingleNode("//" + paramName);
      if (node != null)
      {
        attr = node.Attributes["value"];
        if (attr != null)
        {
          attr.Value = setTo;
          return;
        }
        attr = _xmlDoc.CreateAttribute("value");
        attr.Value = setTo;
        node.Attributes.Append(attr);
        return;
      }

      XmlElement element = _xmlDoc.CreateElement(paramName);
      attr = _xmlDoc.CreateAttribute("value");
      attr.Value = setTo;
      element.Attributes.Append(attr);
      // A new setting is added as a child of the root element.
      _xmlDoc.DocumentElement.AppendChild(element);
    }

    public void DeleteValue(string paramName)
    {
      if (_xmlDoc == null)
      {
        return;
      }

      XmlNode node = _xmlDoc.SelectSingleNode("//" + paramName);
      if (node == null)
      {
        return;
      }

      _dirty = true;

      node.ParentNode.RemoveChild(node);
    }
  }
}
