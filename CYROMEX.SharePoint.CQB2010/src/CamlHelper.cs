/*
 * Reloads an XML or CAML string and writes it back out with attributes in single quotes, indented
 * three spaces when asked; null or empty input returns null.
 */
using System;
using System.Text;

using System.Xml;
using System.IO;

namespace CYROMEX.SharePoint.CQB2010
{
    public class CamlHelper
    {
        public static string FormatCAML(string xmlString, bool mustIndent)
        {
            string returnString = null;
            if (xmlString != null && xmlString.Length > 0)
            {
                XmlDocument tempDoc = new XmlDocument();
                // With no resolver, loading the string does not fetch external resources.
                tempDoc.XmlResolver = null;
                tempDoc.LoadXml(xmlString);
                MemoryStream tempMemory = new MemoryStream();
                XmlTextWriter tempWriter = new XmlTextWriter(tempMemory, Encoding.Unicode);
                StreamReader tempReader = null;

                try
                {
                    // Example: an attribute is written as Name='Title'.
                    tempWriter.QuoteChar = '\'';
                    if (mustIndent)
                    {
                        tempWriter.Formatting = Formatting.Indented;
                        tempWriter.Indentation = 3;
                    }
                    tempDoc.WriteContentTo(tempWriter);
                    tempWriter.Flush();
                    tempMemory.Flush();
                    // The stream is rewound so the reader starts at the beginning of the text just
                    // written.
                    tempMemory.Position = 0;
                    tempReader = new StreamReader(tempMemory);
                    returnString = tempReader.ReadToEnd();
                }
                catch (Exception e)
                {
                    throw (e);
                }
                finally
                {
                    // memory stream
                    tempWriter.Close();
                    tempMemory.Close();
                    tempReader.Close();
                }
            }
            return returnString;
        }
    }
}
