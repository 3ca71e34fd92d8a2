/*
 * Parses an XML string by scanning for '<' and '>' pairs and returns every tag in document order
 * as a flat array, with parent and child links set as it goes. Read keeps one current tag and a
 * depth counter. A tag that is not self-closing becomes the current tag, and later tags are added
 * as its children. A closing tag moves current back to its parent.
 */
using System.Collections.Generic;

public class XMLAttribute
{
    public XMLAttribute(string name, string val)
    {
        this.Name = name;
        this.Value = val;
    }

    public string Name { get; private set; }

    public string Value { get; private set; }
}

public class XMLTag
{
    private List<XMLTag> _children;

    public XMLTag(string name, string element, XMLAttribute[] attributes, XMLTag parent, int parentLevel)
    {
        this.Name = name;
        this.Element = element;
        this.Attributes = attributes;
        this.Parent = parent;
        this.ParentLevel = parentLevel;
        _children = new List<XMLTag>();
    }

    public string Name { get; private set; }

    public string Element { get; private set; }

    public XMLAttribute[] Attributes { get; private set; }

    public XMLTag Parent { get; private set; }

    public int ParentLevel { get; private set; }

    /// <summary>
    /// Returns a copy, so changing the returned array does not change the tag; only AddChild adds
    /// children.
    /// </summary>
    public XMLTag[] Children
    {
        get { return _children.ToArray(); }
    }

    public void AddChild(XMLTag child)
    {
        _children.Add(child);
    }
}

public class XMLReader
{
    /// <summary> Reads XML Data. </summary>
    public static XMLTag[] Read(string xmlString)
    {
        List<XMLTag> output = new List<XMLTag>();
        XMLTag current = null;
        int parentLevel = 0;
        int offsetStart = 0;
        int offsetEnd = 0;
        // Each pass resumes at the previous '>', so a start index equal to the length makes
        // IndexOf return -1 and ends the loop.
        for (; offsetStart <= xmlString.Length; offsetStart = offsetEnd)
        {
            bool isParent = true;
            offsetStart = xmlString.IndexOf('<', offsetStart);
            if (offsetStart == -1)
            {
                break;
            }
            offsetStart++;
            offsetEnd = xmlString.IndexOf('>', offsetStart);
            if (offsetEnd == -1)
            {
                break;
            }
            string tag = xmlString.Substring(offsetStart, offsetEnd - offsetStart);
            // Skips declarations such as "<?xml ...?>" without changing depth or the current tag.
            if (tag.StartsWith("?"))
            {
                continue;
            }
            if (tag.StartsWith("/"))
            {
                parentLevel = parentLevel > 0 ? parentLevel - 1 : parentLevel;
                // A closing tag with no open tag leaves current null, so later tags become roots.
                current = current == null || current.Parent == null ? null : current.Parent;
            }
            else
            {
                string element = string.Empty;
                if (!tag.EndsWith("/"))
                {
                    isParent = false;
                    // For "<a>hi </a>" the element becomes "hi". If no later '<' exists, the loop
                    // ends and this tag is dropped.
                    int offsetElement = xmlString.IndexOf('<', offsetEnd);
                    if (offsetElement == -1)
                    {
                        break;
                    }
                    element = xmlString.Substring(offsetEnd + 1, offsetElement - offsetEnd - 1);
                    element = element.Trim(); // remove whitespace.
                }
                else
                {
                    // "<b c='2'/>" gives the tag text "b c='2'" here, so its name is "b".
                    tag = tag.Remove(tag.Length - 1); // remove / char
                }
                string[] tags = tag.Split(' ');
                string tagName = tags[0];
                if (string.IsNullOrEmpty(tagName))
                {
                    continue;
                }
                List<XMLAttribute> attributes = new List<XMLAttribute>();
                for (int i = 1; i < tags.Length; i++)
                {
                    // Splitting at only the first '=' keeps any '=' inside the value.
                    string[] attributeData = tags[i].Split(new[] { '=' }, 2);
                    if (string.IsNullOrEmpty(tags[i]) || attributeData.Length < 2)
                    {
                        continue;
                    }
                    string attributeValue = attributeData[1].Trim();
                    char quote = attributeValue.Length > 0 ? attributeValue[0] : '\0';
                    // title="a b" is split on the space into `title="a` and `b"`. This loop joins
                    // them back into `"a b"` until the closing quote matches the opening one.
                    while ((quote == '"' || quote == '\'') && (attributeValue.Length < 2 || attributeValue[attributeValue.Length - 1] != quote) && i + 1 < tags.Length)
                    {
                        attributeValue += " " + tags[++i];
                    }
                    // Drops the first and last characters, the quotes, so `"a b"` is stored as a
                    // b.
                    attributes.Add(new XMLAttribute(attributeData[0], attributeValue.Substring(1, attributeValue.Length - 2)));
                }
                XMLTag child = new XMLTag(tagName, element, attributes.ToArray(), current, parentLevel);
                if (current != null)
                {
                    current.AddChild(child);
                }
                // isParent stays true only for self-closing tags. All other tags open a new level.
                if (!isParent)
                {
                    parentLevel++;
                    current = child;
                }
                // Nested tags are listed here as well as under their parents. Roots are the tags
                // whose Parent is null.
                output.Add(child);
            }
        }
        return output.ToArray();
    }
}
