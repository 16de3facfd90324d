/*
 * Adds to an XML document the elements that a template document has but it lacks, and returns the
 * result deserialized. Each input is parsed twice after dropping its first md5Hash element: as an
 * XDocument, which is walked into dictionaries keyed by leaf path, and as an XmlDocument, which is
 * edited. The constructor builds both dictionaries through the shared cursor `elmnt` and notes
 * whether their keys match. GetSerialize then imports, for each template key missing from the
 * source, the nearest absent element from the template. It writes the result out and deserializes
 * it, returning null when nothing was added or a step failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace NorbeRex.CommonLib
{
    public class RecoveryXml
    {
        /// <summary>
        /// Keys are element names joined by '&gt;' from below the root, plus "&amp;" and a
        /// three-digit occurrence number, e.g. "Net&gt;Ip&amp;001".
        /// </summary>
        private Dictionary<string, XElement> _schemasDict = new Dictionary<string, XElement>();
        private Dictionary<string, XElement> _sourceDict = new Dictionary<string, XElement>();

        /// <summary>
        /// The XDocument pair is used only to build the keys; the XmlDocument pair, read from the
        /// separate readers, is what GetSerialize edits and outputs.
        /// </summary>
        private XDocument schemas;
        private XDocument source;

        private XmlDocument schemasXml;
        private XmlDocument sourceXml;

        private bool _dictionaryEqual;

        /// <summary>
        /// Cursor shared by GetDictionaryXml and GetAbsentTags; it must point at the root before
        /// each walk starts.
        /// </summary>
        private XElement elmnt;

        public RecoveryXml(Stream xsdPath, Stream xmlPath, StreamReader xsdReader, StreamReader xmlReader)
        {

            try
            {
                schemas = XDocument.Load(xsdPath);
                try
                {
                    // If no md5Hash exists, the selection returns null and Remove throws, which
                    // the empty catch ignores; only the first match is removed.
                    schemas.XPathSelectElement("//md5Hash").Remove();
                }
                catch (Exception)
                {
                }

                source = XDocument.Load(xmlPath);
                try
                {
                    source.XPathSelectElement("//md5Hash").Remove();
                }
                catch (Exception)
                {
                }

                schemasXml = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                schemasXml.XmlResolver = null;
                schemasXml.LoadXml(xsdReader.ReadToEnd());
                if (schemasXml.SelectSingleNode("//md5Hash") != null)
                {
                    var removedNode = schemasXml.SelectSingleNode("//md5Hash");
                    removedNode.ParentNode.RemoveChild(removedNode);
                }

                sourceXml = new XmlDocument();
                sourceXml.XmlResolver = null;
                sourceXml.LoadXml(xmlReader.ReadToEnd());
                if (sourceXml.SelectSingleNode("//md5Hash") != null)
                {
                    var removedNode = sourceXml.SelectSingleNode("//md5Hash");
                    removedNode.ParentNode.RemoveChild(removedNode);
                }

                // FirstNode is cast to XElement, so a leading comment or declaration node throws
                // to the caller, as any load or parse error does.
                elmnt = (XElement)schemas.FirstNode;
                GetDictionaryXml("", _schemasDict);

                elmnt = (XElement)source.FirstNode;
                GetDictionaryXml("", _sourceDict);

                // The key sequences are compared element by element in enumeration order, not as
                // sets.
                _dictionaryEqual = _schemasDict.Keys.SequenceEqual(_sourceDict.Keys);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds the leaf at elmnt under the first free occurrence number. For two &lt;Ip&gt; leaves
        /// under &lt;Net&gt;, the first gets "Net&gt;Ip&amp;001"; the second finds that key taken
        /// and retries with 2, giving "Net&gt;Ip&amp;002".
        /// </summary>
        private void GetAbsentTags(string str, Dictionary<string, XElement> dict, int num)
        {
            var suffix = "&" + num.ToString("D3");
            num++;
            var item = str + elmnt.Name.LocalName + suffix;

            var isKey = dict.ContainsKey(item);
            if (!isKey)
            {
                // The check covers the whole key, path included, so leaves under a parent whose
                // name contains Res00 to Res04 are skipped as well.
                bool isRes00 = item.Contains("Res00");
                bool isRes01 = item.Contains("Res01");
                bool isRes02 = item.Contains("Res02");
                bool isRes03 = item.Contains("Res03");
                bool isRes04 = item.Contains("Res04");
                bool isNotReserved = !isRes00 && !isRes01 && !isRes02 && !isRes03 && !isRes04;
                if (isNotReserved)
                {
                    dict.Add(item, elmnt);
                }
            }
            else
            {
                GetAbsentTags(str, dict, num);
            }
        }

        /// <summary>
        /// Walks the element children of elmnt, moving the cursor to each one in turn. The loop
        /// steps with its own childNode variable, so recursion moving the cursor deeper does not
        /// disturb it.
        /// </summary>
        private void GetDictionaryXml(string str, Dictionary<string, XElement> dict)
        {
            for (var childNode = elmnt.FirstNode; childNode != null; childNode = childNode.NextNode)
            {
                if (childNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                elmnt = (XElement)childNode;

                // Only the last child node decides: an element whose last node is an element is a
                // container and extends the prefix, and anything else is a leaf.
                if (elmnt.LastNode != null && elmnt.LastNode.NodeType == XmlNodeType.Element)
                {
                    var item = str + elmnt.Name.LocalName + ">";
                    GetDictionaryXml(item, dict);
                }
                else
                {
                     XElement el2;
                     dict.TryGetValue((str + elmnt.Name.LocalName), out el2);
                     var seq = 1;

                    // Occurrence numbers start at 1 for every leaf and rise only past keys already
                    // taken.
                    GetAbsentTags(str, dict, seq);
                }
            }
        }

        /// <summary>
        /// Returns null without editing when the key lists matched. Keys that differ only in their
        /// &amp;NNN suffix map to the same path, so a missing second occurrence adds nothing when
        /// the first one exists.
        /// </summary>
        public object GetSerialize(XmlSerializer xmlFormat)
        {
            if (_dictionaryEqual)
            {
                return null;
            }

            // For a root named Config this gives "//Config/", the prefix of every source lookup.
            var srcNodeName = "//" + source.Root.Name + "/";

            int i = 0;
            var str = string.Empty;
            foreach (var pair in _schemasDict)
            {
                if (!_sourceDict.TryGetValue(pair.Key, out var el2))
                {
                    // split[0] is the path without the occurrence suffix.
                    var split = pair.Key.Split('&');
                    try
                    {
                        // A missing second-level element is added as a whole copy of the template's
                        // one; below an existing one, the first missing element on the path is
                        // copied from the template.
                        var pathParts = split[0].Split('>');
                        // A leaf directly under the root is copied whole from the template's root
                        // when the source lacks it.
                        if (pathParts.Length == 1)
                        {
                            if (sourceXml.SelectSingleNode(srcNodeName + pathParts[0]) == null)
                            {
                                var schemaLeaf = schemasXml.DocumentElement.SelectSingleNode(pathParts[0]);
                                sourceXml.DocumentElement.AppendChild(sourceXml.ImportNode(schemaLeaf, true));
                                i++;
                            }
                            continue;
                        }
                        str = "e1";
                        if (sourceXml.SelectSingleNode(srcNodeName + pathParts[0]) == null)
                        {
                            // An absent first-level container is created empty, so the next step
                            // can fill it.
                            sourceXml.DocumentElement.AppendChild(sourceXml.CreateElement(pathParts[0]));
                            str = "e2";
                            i++;
                        }

                        str = "e3";
                        var srcInNode = sourceXml.SelectSingleNode(srcNodeName + pathParts[0] + "/" + pathParts[1]);
                        if (srcInNode == null)
                        {
                            // Takes the first element with this tag anywhere in the template, not
                            // necessarily the one under pathParts[0]. For example, for
                            // "Net>Dns>Primary&001" with no Dns in the source, the first template
                            // Dns, with its children, goes under the source's Net.
                            var schemaInNode = schemasXml.GetElementsByTagName(pathParts[1])[0];
                            str = "e4";
                            var schemaInNodeImported = sourceXml.ImportNode(schemaInNode, true);
                            str = "e5";
                            srcInNode = sourceXml.SelectSingleNode(srcNodeName + pathParts[0]);
                            str = "e6";
                            srcInNode.AppendChild(schemaInNodeImported);
                            i++;
                        }
                        else
                        {
                            // Descends the existing path and copies only the first missing
                            // element, with its subtree, from the template path ending at that
                            // element, e.g. "Net/Ip/Mask".
                            for (var k = 2; k < pathParts.Length; k++)
                            {
                                var srcChild = srcInNode.SelectSingleNode(pathParts[k]);
                                if (srcChild == null)
                                {
                                    var schemaChild = schemasXml.DocumentElement.SelectSingleNode(string.Join("/", pathParts, 0, k + 1));
                                    srcInNode.AppendChild(sourceXml.ImportNode(schemaChild, true));
                                    i++;
                                    break;
                                }
                                srcInNode = srcChild;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure returns null; edits already made stay in sourceXml.
                        return null;
                    }
                }
            }

            // i counts the elements inserted; with none, no deserialization takes place.
            if (i == 0)
            {
                return null;
            }
            object packet = null;
            // The edited document is written to a string and read back through the supplied
            // serializer, so the caller gets that serializer's type.
            using (StringWriter swr = new StringWriter())
            {
                using (XmlTextWriter xtw = new XmlTextWriter(swr))
                {
                    sourceXml.WriteTo(xtw);
                    var xml = swr.ToString();
                    using (var sr = new StringReader(xml))
                    {
                        packet = xmlFormat.Deserialize(sr);
                        return packet;
                    }
                }
            }
        }
    }
}
