/*
 * Scans a string for '<...>' tags in order, with no handling of attributes or nesting. Each Read
 * moves idx past the next tag and overwrites tagName, isOpeningTag and content, so callers read
 * those fields after each call. Read(endingTag) wraps Read so that a loop can stop at a given
 * closing tag.
 */
using System;
using UnityEngine;

[Serializable]
public class TinyXmlReader
{
    private string xmlString = string.Empty;
    private int idx;
    public string tagName = string.Empty;
    public bool isOpeningTag;
    public string content = string.Empty;

    public TinyXmlReader(string aXmlString)
    {
        this.xmlString = aXmlString;
    }

    public virtual bool Read()
    {
        this.idx = this.xmlString.IndexOf("<", this.idx);
        int tagEnd = 0;
        bool found = false;
        if (this.idx != -1)
        {
            this.idx++;
            tagEnd = this.xmlString.IndexOf(">", this.idx);
            if (tagEnd == -1)
            {
                return found;
            }
            // This is the text between the brackets. For "</lap>" it is "/lap", which the next
            // step turns into tagName "lap" with isOpeningTag false.
            this.tagName = this.xmlString.Substring(this.idx, tagEnd - this.idx);
            this.idx = tagEnd;
            if (this.tagName.StartsWith("/"))
            {
                this.isOpeningTag = false;
                this.tagName = this.tagName.Remove(0, 1);
            }
            else
            {
                this.isOpeningTag = true;
            }
            // Only opening tags set content, which is the trimmed text up to the next '<'. A
            // closing tag leaves content as it was.
            if (this.isOpeningTag)
            {
                int startIndex = this.idx + 1;
                int contentLength = this.xmlString.IndexOf("<", startIndex) - startIndex;
                this.content = this.xmlString.Substring(startIndex, contentLength);
                this.content = this.content.Trim();
            }
            found = true;
        }
        return found;
    }

    /// <summary>
    /// Returns false when the tag just read is the closing form of endingTag, so while
    /// (reader.Read("x")) ends at "&lt;/x&gt;".
    /// </summary>
    public virtual bool Read(string endingTag)
    {
        bool found = this.Read();
        if ((this.tagName == endingTag) && !this.isOpeningTag)
        {
            found = false;
        }
        return found;
    }
}
