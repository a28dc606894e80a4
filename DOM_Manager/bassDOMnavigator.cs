using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;

using BASS_Interfaces;

namespace DOM_Manager
{
    /// <summary>
    /// used to retrieve and manipulate sections of a BASS_DOM.
    /// </summary>
    public class bassDOMnavigator
    {
        // The document to be tracked, for each navigator
        private XmlDocument doc;

        private System.Xml.XPath.XPathNavigator navigator;
        private XmlNode singleNode;
        private XmlNodeList nodelist;
        private ArrayList includeChain = new ArrayList();

        /// <summary>
        /// CONSTRUCTOR
        /// creates a navigator for the specified document
        /// 
        /// </summary>
        /// <param name="xmlDoc">
        /// The XmlDocument we're navigating
        /// </param>
        public bassDOMnavigator(XmlDocument xmlDoc)
        {
            doc = xmlDoc;
        }

        /// <summary>
        /// returns whether the specified xpath exists within the XmlDocument doc.
        /// </summary>
        /// <param name="xpathString">
        /// The xpath to search for within our document
        /// </param>
        public bool nodeExists (string xpathString)
        {
            // if we don't have a document...
            if (doc == null)
                return false;

            // temporary placeholders
            XmlNode target = null;

            // no xpath?
            if (xpathString == String.Empty)
                return false;

            // do the search
            try
            {
                target = doc.SelectSingleNode(xpathString, bassDOMmanager.getNSManager()); 
            }
            catch (System.Xml.XPath.XPathException)
            {
                // xpath didn't compile
                return false;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }

            // returns whether we found anything
            if (target == null)
                return false;
            else
                return true;
        }


        /// <summary>
        /// getNodeAsDoc, returns a document that contains the node that
        /// matches xpath at the base of the fragment. The fragment element itself
        /// will be in the default bass namespace. If the node searched for is the root
        /// (bass:bass) node, then its prefix will not be "bass".
        /// </summary>
        /// <param name="xpathString"></param>
        /// <returns></returns>
        public XmlDocument getNodeAsDoc (string xpathString)
        {
            XmlDocument newdoc = new XmlDocument();
            XmlElement root;
            XmlNode singleNodeImport;
            // The search is relative to the document element, and the found node is wrapped in a
            // new bass:fragment root element.
            singleNode = doc.DocumentElement.SelectSingleNode(xpathString, bassDOMmanager.getNSManager());
            if (singleNode != null)
            {
                // The fragment root uses the namespace bound to the bass prefix in the shared
                // namespace manager.
                string ns = bassDOMmanager.getNSManager().LookupNamespace(bassDOMmanager.bassPrefix);
                root = newdoc.CreateElement(bassDOMmanager.bassPrefix, "fragment", ns);
                newdoc.AppendChild(root);
                singleNodeImport = newdoc.ImportNode(singleNode, true);
                newdoc.FirstChild.AppendChild(singleNodeImport);
            }
            else
                return null;
            return newdoc;
        }

        /// <summary>
        /// getAllNodesAsDoc, like getNodeAsDoc, only returns a document containing
        /// all of the nodes matching the provided xpath.
        /// </summary>
        /// <param name="xpathString"></param>
        /// <returns></returns>
        public XmlDocument getAllNodesAsDoc (string xpathString)
        {
            try
            {
                XmlDocument newdoc = new XmlDocument();
                XmlElement root;
                XmlNode singleNodeImport;
                XmlNodeList nodes = doc.DocumentElement.SelectNodes(xpathString, bassDOMmanager.getNSManager());
                // SelectNodes returns an empty list rather than null, so no match gives a fragment
                // with no children, not null.
                if (nodes != null)
                {
                    string ns = bassDOMmanager.getNSManager().LookupNamespace(bassDOMmanager.bassPrefix);
                    root = newdoc.CreateElement(bassDOMmanager.bassPrefix, "fragment", ns);
                    newdoc.AppendChild(root);
                    foreach (XmlNode node in nodes)
                    {
                        singleNodeImport = newdoc.ImportNode(node, true);
                        root.AppendChild(singleNodeImport);
                    }
                    
                }
                else return null;
                return newdoc;

            }
            catch (NullReferenceException)
            {
                return null;
            }
            

        }

        /// <summary>
        /// getFileAsDoc: retrieves a base-level file (chemicalExposure, community, etc) 
        /// and formats it so it can be opened in a new window.
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public XmlDocument getFileAsDoc(dataPath xpath)
        {
            XmlDocument newdoc = new XmlDocument();
            XmlElement root;
            XmlNode singleNodeImport;
            singleNode = doc.DocumentElement.SelectSingleNode(xpath.getXPath(), bassDOMmanager.getNSManager());
            if (singleNode != null)
            {
                string ns = bassDOMmanager.getNSManager().LookupNamespace(bassDOMmanager.bassPrefix);
                root = newdoc.CreateElement(bassDOMmanager.bassPrefix, "fragment", ns);
                newdoc.AppendChild(root);
                singleNodeImport = newdoc.ImportNode(singleNode, true);
                newdoc.FirstChild.AppendChild(singleNodeImport);
            }
            else
                return null;
            return newdoc;
        }

        public XmlDocument getFileElementsAsDoc(dataPath xpath)
        {
            XmlDocument newdoc = new XmlDocument();
            XmlElement root;
            XmlNode singleNodeImport;
            string ns = bassDOMmanager.getNSManager().LookupNamespace(bassDOMmanager.bassPrefix);
            root = newdoc.CreateElement(bassDOMmanager.bassPrefix, "fragment", ns);
            newdoc.AppendChild(root);

            // nodelist iterator
            XmlNodeList nodes = doc.SelectNodes("/bass:fragment/*/*", bassDOMmanager.getNSManager());
            foreach (XmlNode node in nodes)
            {
                singleNodeImport = newdoc.ImportNode(node, node.LocalName.Equals("references"));
                newdoc.FirstChild.AppendChild(singleNodeImport);
            }

            return newdoc;
        }


        public bool removeMissingElements(XmlDocument newOrders)
        {
               if (doc == null)
                return false;

            bool removals = false;

            if (newOrders == null || !newOrders.DocumentElement.HasChildNodes)
                return false;

            // step 1: remove [old] children that don't match [new] children
            foreach (XmlElement match in doc.DocumentElement.FirstChild.ChildNodes)
            {
                string searchString = "//" +dataPath.XMLPREFIX + ":" +match.LocalName + "[@"+dataPath.XMLPREFIX +":order='" +
                    match.GetAttribute("order", dataPath.XMLNAMESPACE) + "']";

                XmlElement hit = (XmlElement) newOrders.SelectSingleNode(searchString, bassDOMmanager.getNSManager());

                // if no match is found and this isn't one of the status or reference elements... remove it.
                if (hit == null && !match.LocalName.Equals("status") && !match.LocalName.Equals("references"))
                {
                    removals = true;
                    // Elements are only flagged during this loop and removed afterwards, because
                    // removing a child from ChildNodes while enumerating it would disturb the live
                    // node list.
                    match.SetAttribute("removeMe", "true");
                }
            }

            // step 1a: if we found things to remove, iterate our doc and remove them.
            if (removals)
            {
                // The search covers the whole document, so any element that carries a removeMe
                // attribute is removed, not only the ones flagged above.
                XmlNodeList removeThese = doc.SelectNodes("//*[@removeMe]", bassDOMmanager.getNSManager());

                foreach (XmlNode remove in removeThese)
                {
                    remove.ParentNode.RemoveChild(remove);
                }
            }

            // The result is true whether or not anything was removed; false means only a missing
            // document or an empty newOrders.
            return true;
        }

        public bool insertNewElements(XmlDocument newOrders, XmlDocument blanks)
        {
                        if (doc == null) 
                return false;

            if (newOrders == null || !newOrders.DocumentElement.HasChildNodes)
                return false;

            // find where order = 0
            string searchString = "//*[@" + dataPath.XMLPREFIX + ":order='0']";

            XmlNodeList inserts = newOrders.SelectNodes(searchString, bassDOMmanager.getNSManager());
            if (inserts != null)
            {
                foreach (XmlElement insert in inserts)
                {
                    // so the situation is that we have an element with a null order; 
                    // we need to add an arbitrary amount of these to the document, IN THE ORDER OF THEIR NEWORDERS
                    // to do this, we need to create copies of the element, wherever it exists in the doc, with an 
                    // order of (neworder). then, we'll insert it.

                    XmlElement blank = (XmlElement)
                        blanks.SelectSingleNode("//" + dataPath.XMLPREFIX + ":" + insert.LocalName, bassDOMmanager.getNSManager());

                    // If any name has no blank, the method stops with false, and inserts already
                    // made for earlier entries stay in the document.
                    if (blank == null)
                        return false;

                    // The same blank element is reused for every insert of that name. It is given
                    // the neworder value and then deep-imported by insertCommandNode, so each
                    // inserted copy keeps the order it was given at that moment.
                    blank.SetAttribute("order", dataPath.XMLNAMESPACE, insert.GetAttribute("neworder", dataPath.XMLNAMESPACE));

                    if (!insertCommandNode(blank))
                        return false;
                }
            }            

            return true;

        }

        public bool reorderElements(XmlDocument newOrders)
        {
            if (doc == null)
                return false;

            if (newOrders == null || !newOrders.DocumentElement.HasChildNodes)
                return false;

            string searchString;
            XmlElement hit;
            foreach (XmlElement match in newOrders.DocumentElement.ChildNodes)
            {
                // find a match in the old documents, set it's order to "-" + neworder
                searchString = "//" +match.Name + "[@bass:order='" + 
                    match.GetAttribute("order", dataPath.XMLNAMESPACE) + "']";

                hit = (XmlElement) doc.SelectSingleNode(searchString, bassDOMmanager.getNSManager());
                if (hit != null)
                    hit.SetAttribute("order", dataPath.XMLNAMESPACE, "-" + match.GetAttribute("neworder", dataPath.XMLNAMESPACE));
            }

            // okay. we've found all new nodes. now, re-order them to their new positions.
            string value;
            // Only direct children of the first child of the root take part in reordering; an
            // element stays with a "-" order only if it is nested deeper than that.
            foreach (XmlElement elem in doc.DocumentElement.FirstChild.ChildNodes)
            {
                value = elem.GetAttribute("order", dataPath.XMLNAMESPACE);
                if ( value.StartsWith("-"))
                {
                    // Stripping the leading "-" restores a positive order, so "-3" becomes "3".
                    // Orders that never started with "-" are left as they are.
                    elem.SetAttribute("order", dataPath.XMLNAMESPACE,value.Substring(1));
                }
            }

            return true;


        }

        /// <summary>
        /// replaceNode:
        /// given a document containing a FRAGMENT, and a path to an file, replace the 
        /// existing file at the given path with the new file in the document containing the fragment.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public bool replaceNode(XmlDocument node, dataPath xpath)
        {
            if (doc == null)
                return false;

            // old node
            XmlNode oldNode = doc.SelectSingleNode(xpath.getXPathFromFile(), bassDOMmanager.getNSManager());
            if (oldNode == null)
                return false;

            // parent node
            XmlNode parent = oldNode.ParentNode;

            // The replacement is the first child of the given fragment document, and that document
            // must have a fragment root.
            XmlNode replacementNode = doc.ImportNode(node.DocumentElement.FirstChild, true);
            parent.ReplaceChild(replacementNode, oldNode);
            return true;
        }

        // returns a deep copy of a given node, for cloning/adding/replacing.
        public XmlNode cloneNode(string xpath)
        {
            if (doc == null)
                return null;

            // old node
            XmlNode oldNode = doc.SelectSingleNode(xpath, bassDOMmanager.getNSManager());
            if (oldNode == null)
                return null;

            // parent node
            XmlNode parent = oldNode.ParentNode;

            // The deep copy is appended to the same parent, so it becomes the parent's last child
            // instead of sitting next to the source.
            XmlNode exposure = oldNode.CloneNode(true);
            return parent.AppendChild(exposure);
        }

        public XmlElement addElementAt(string xpath, XmlElement elem)
        {
            if (doc == null)
                return null;

            XmlNode node = doc.ImportNode(elem, true);

            XmlNode parent = doc.SelectSingleNode(xpath, bassDOMmanager.getNSManager());

            if (node == null || parent == null)
                return null;

            return (XmlElement)parent.AppendChild(node);
           
        }
        
        public XmlElement createDir(string xpath)
        {
            if (doc == null)
                return null;

            XmlElement dir = doc.CreateElement(dataPath.XMLPREFIX, "directory", dataPath.XMLNAMESPACE);
            XmlNode parent = doc.SelectSingleNode(xpath, bassDOMmanager.getNSManager());
            if (dir == null || parent == null)
                return null;
            // Setting the name with an empty namespace keeps it as a plain attribute, which
            // matches the check in setFileOrDirectoryName.
            dir.SetAttribute("name", "", "new_project");


            return (XmlElement)parent.AppendChild(dir);

        }

        /// <summary>
        /// removes a node using a dataPath object.
        /// </summary>
        /// <param name="xpath"></param>
        public void removeNode(dataPath xpath)
        {
            removeNode(xpath.getXPathFromFile());
        }

        /// <summary>
        /// removes a node using a string containing a fully-specified xpath to file.
        /// </summary>
        /// <param name="xpathStr"></param>
        public void removeNode(string xpathStr)
        {
            if (doc == null)
                return;

            // get the node
            XmlNode oldNode = doc.SelectSingleNode(xpathStr, bassDOMmanager.getNSManager());
            if (oldNode == null)
                return;

            // get the parent
            XmlNode parent = oldNode.ParentNode;
            parent.RemoveChild(oldNode);
      }

        /// <summary>
        /// replace node using xpath string
        /// </summary>
        /// <param name="node"></param>
        /// <param name="xpathString"></param>
        /// <returns></returns>
        public bool replaceFile(XmlDocument node, string xpathString)
        {
            // is document null? if so, we have to stop. but don't throw an exception. 
            // just return false.
            if (doc == null)
                return false;

            // if no node was provided, erase the node at the provided path.
            if (node == null)
            {
                // Passing a null document removes the node, and this reports true even when
                // nothing was found at the path.
                removeNode(xpathString);
                return true;
            }


            // old node
            XmlNode oldNode = doc.SelectSingleNode(xpathString, bassDOMmanager.getNSManager());
            if (oldNode == null)
                return false;

            // parent node
            XmlNode parent = oldNode.ParentNode;

            XmlNode replacementNode = doc.ImportNode(node.DocumentElement.FirstChild, true);
            parent.ReplaceChild(replacementNode, oldNode);
            return true;
        }

        /// <summary>
        /// copies a file, stores it in the (global) clipboard.
        /// </summary>
        /// <param name="sourceNodeXpath"></param>
        /// <returns></returns>
        public XmlNode copyFile(string sourceNodeXpath)
        {
            // is document null? if so, we have to stop. but don't throw an exception. 
            // just return null.
            if (doc == null)
                return null;

            XmlNode source = doc.SelectSingleNode(sourceNodeXpath, bassDOMmanager.getNSManager());

            // The clipboard holds a live reference to the source node, not a copy. A null result
            // is stored as well.
            bassStaticCommon.clipboard.Contents = source;

            return(source);
        }

        /// <summary>
        /// pastes a file, retrieving it from the clipboard.
        /// </summary>
        /// <param name="destNodeXpath"></param>
        /// <returns></returns>
        public XmlElement pasteFile(string destNodeXpath)
        {
           XmlNode destParent = doc.SelectSingleNode(destNodeXpath, bassDOMmanager.getNSManager());
            if (destParent == null)
                return null;

            // create the copy. must import it

            XmlNode newNode = doc.ImportNode(bassStaticCommon.clipboard.Contents, true);

            return (XmlElement)destParent.AppendChild(newNode);

           }

        public void setFileOrDirectoryName(string xpath, string name)
        {
            if (doc == null)
                return;

            setFileOrDirectoryName((XmlElement)doc.SelectSingleNode(xpath, bassDOMmanager.getNSManager()), name);

        }

        public void setFileOrDirectoryName(XmlElement elem, string name)
        {
            // Only an element that already has a plain name attribute is renamed. Other elements
            // are left unchanged.
            if(elem != null && elem.HasAttribute("name", String.Empty)){
                elem.SetAttribute("name", name);
            }
        }

        /// <summary>
        /// insertCommandNode:
        /// attaches any command node to the tree.
        /// </summary>
        /// <param name="cmdNode"></param>
        /// <returns>
        /// boolean. true if insert was a success, else false. 
        /// </returns>
        public bool insertCommandNode(XmlDocument cmdNode)
        {
            return insertCommandNode(cmdNode.DocumentElement.FirstChild);
        }
        public bool insertCommandNode(XmlNode cmdNode)
        {
            if (doc == null) return false;

            // import node from the other doc
            XmlNode newNode = doc.ImportNode(cmdNode, true);
            
            // comments go after the references element; includes after the last comment; everything else at the end of the file.
            if (newNode.LocalName.Equals("commentBlock"))
            {
                // insert comment just AFTER the referencesElement at top of file
                XmlNode refNode = doc.SelectSingleNode("//bass:references", bassDOMmanager.getNSManager());
                // A references element must exist for this insert; otherwise refNode is null and
                // this line throws.
                refNode.ParentNode.InsertAfter(newNode, refNode);
            }
            // if the new node is an "include," we want to be sure that it gets placed after
            // the last comment.
            else if (newNode.LocalName.Equals("include"))
            {
                // try to find existing comments
                XmlNode cBlock = doc.SelectSingleNode("//bass:commentBlock", bassDOMmanager.getNSManager());
                if (cBlock != null)
                {
                    // move the cBlock cursor to the last consecutive comment
                    while (cBlock.NextSibling != null && cBlock.NextSibling.LocalName == "commentBlock")
                        cBlock = cBlock.NextSibling;
                    cBlock.ParentNode.InsertAfter(newNode, cBlock);
                }

                // no comments: add after ref node...
                else
                {
                    XmlNode refNode = doc.SelectSingleNode("//bass:references", bassDOMmanager.getNSManager());
                    refNode.ParentNode.InsertAfter(newNode, refNode);
                }
            }
            // anything else: put it at the end of the file.
            else
                doc.DocumentElement.FirstChild.AppendChild(newNode);

            return true;
        }

        /// <summary>
        /// returns the nearest include file name before a specified element.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public string getNearestIncludeFileName(dataPath target)
        {
            string filename = String.Empty;
            if (doc == null)
                return filename;

            // get the order of the target element; then iterate over the includes beside it, 
            // keeping track of the include with the greatest order that is still less than the target's.

            // that's how you know who the last file was :)
            int cutoff = target.fileOrder;
            // This tries the plain xpath first and falls back to the file-relative form when the
            // plain one finds nothing.
            XmlNode model = doc.SelectSingleNode(target.getXPath(), bassDOMmanager.getNSManager());
            if (model == null)
                model = doc.SelectSingleNode(target.getXPathFromFile(), bassDOMmanager.getNSManager());

            if (model == null)
                return filename;

            // get its parent
            model = model.ParentNode;

            // get all of the "include" nodes within that parent:
            XmlNodeList includes = model.SelectNodes("./bass:include", bassDOMmanager.getNSManager());


            // if the answer is none, there is no previous include, return an empty file name...
            if (includes.Count == 0)
                return filename;

            // otherwise, iterate over them, finding the include with the greatest order(but still less than the child's order)...
            // [most recent in the series of includes that precede this one]
            int hit = Int32.MaxValue;
            // This keeps the include whose order is closest below the cutoff. For example, with a
            // cutoff of 7 and includes ordered 2, 5 and 9, it picks 5, because 7 - 5 = 2 is the
            // smallest gap.
            foreach (XmlElement included in includes)
            {
                int order = 0;
                string temp = included.GetAttribute("order", dataPath.XMLNAMESPACE);
                // Convert.ToInt32 throws FormatException on a non-numeric order. A missing
                // attribute gives an empty string and also throws.
                order = Convert.ToInt32(temp);

                // Orders of 0 or less, and orders at or after the target, are never candidates.
                if (order > 0 && (order < cutoff))
                {
                    int test = cutoff - order;
                    if (test < hit)
                    {
                        hit = cutoff - order;
                        // The include's text is its file name.
                        filename = included.InnerText;
                    }
                }
            }

            // that done, ought to have found our include...
            return filename;
        }

        /// <summary>
        /// 
        /// finds nodes referenced by includes. follows includes to try to search
        /// missing directories.
        /// 
        /// </summary>
        /// <param name="projXpath">
        /// the xpath of the file whose includes we begin our search with.
        /// </param>
        /// <returns>
        /// a list of the search results as strings.
        /// </returns>
        public ArrayList getIncludesFound(string projXpath)
        {
            ArrayList includes = new ArrayList();

            // begin recursive search...
            recursivelyFindIncludes(projXpath, null, includes, "");

            return includes;
        }

        private string getProjectOrCanonicalFilePath(string curFile, bool project, string projDirPath)
        {
            // get the extension
            string ext = curFile.Substring(curFile.Length - 3);
                // at this point, get the project directory path. we want that IN ONLY IF the search is flagged as project xpath...
            string path = String.Empty;
            // With project set, the file is looked up directly beneath projDirPath. Otherwise
            // community, property and fish files are looked up in a named directory under a
            // truncated root path.
            if (project)
            {
                path = projDirPath;
                switch (ext)
                {
                    /* community */
                    case "cmm":
                        curFile = path + "/bass:community[@name=" + literal(curFile) + "]";
                        break;

                    /* chemicalProperty */
                    case "prp":
                        curFile = path + "/bass:chemicalProperty[@name=" + literal(curFile) + "]";
                        break;

                    /* chemicalExposure */
                    case "chm":
                        curFile = projDirPath + "/bass:chemicalExposure[@name=" + literal(curFile) + "]";
                        break;

                    /* fish */
                    case "fsh":
                        curFile = path + "/bass:fish[@name=" + literal(curFile) + "]";
                        break;

                    /* datFile */
                    case "dat":
                    case "wat":
                    case "hsi":
                        curFile = projDirPath + "/bass:datFile[@name=" + literal(curFile) + "]";
                        break;

                    // An unrecognised extension returns curFile unchanged, so the caller receives
                    // the bare file name as its xpath.
                    default:
                        break;
                }
            }
            else
            {
                // get the first subdirectory only from the path, for which all of non-project included files are
                // restricted if bassProject is not found...
                int search = 2;
                int index = 0;
                foreach (char c in projDirPath.ToCharArray())
                {
                    path = path + c;
                    if (c == '/')
                    {
                        index++;
                        if (index == search)
                            break;
                    }
                }

                switch (ext)
                {
                    /* community */
                    case "cmm":
                        path += "bass:directory[@name='community']";
                        curFile = path + "/bass:community[@name=" + literal(curFile) + "]";
                        break;

                    /* chemicalProperty */
                    case "prp":
                        path += "bass:directory[@name='property']";
                        curFile = path + "/bass:chemicalProperty[@name=" + literal(curFile) + "]";
                        break;

                    /* chemicalExposure */
                    case "chm":
                        // chemicalExposure and datFile names are always resolved under projDirPath
                        // in both branches. Only cmm, prp and fsh use the canonical directory.
                        curFile = projDirPath + "/bass:chemicalExposure[@name=" + literal(curFile) + "]";
                        break;

                    /* fish */
                    case "fsh":
                        path += "bass:directory[@name='fish']";
                        curFile = path + "/bass:fish[@name=" + literal(curFile) + "]";
                        break;

                    /* datFile */
                    case "dat":
                    case "wat":
                    case "hsi":
                        curFile = projDirPath + "/bass:datFile[@name=" + literal(curFile) + "]";
                        break;

                    default:
                        break;
                }
            }
            
            return curFile;
        }

        protected void recursivelyFindIncludes(string curFile, string projDirPath, ArrayList hits, string dashes)
        {
            // add a dash to the string...
            dashes += "-";

            // keep the original curFile
            string backup = curFile;

            // find the file; a bare file name that is no XPath finds nothing here
            XmlNode model = null;
            try
            {
                model = doc.SelectSingleNode(curFile, bassDOMmanager.getNSManager());
            }
            catch (XPathException) { }
            // The search tries three places in turn: curFile as a literal xpath, then the project
            // location, then the canonical location.
            bool project = true;
            string searchXPath = getProjectOrCanonicalFilePath(curFile, project, projDirPath);
                
            if (model == null)
            {
                model = doc.SelectSingleNode(searchXPath, bassDOMmanager.getNSManager());
                if (model == null)
                {
                    project = false;
                    searchXPath = getProjectOrCanonicalFilePath(curFile, project, projDirPath);
                    model = doc.SelectSingleNode(searchXPath, bassDOMmanager.getNSManager());
                }
            }

            // base case
            if (model == null)
            {
                // first entry is the missing file's name preceded by the length of dashes required to show recursion level.
                hits.Add(dashes + backup + " (missing)\nNOXPATH\nNOXPATH");
                return;
            }

            // get all includes beneath this file.
            XmlNodeList includes = model.SelectNodes(".//bass:include", bassDOMmanager.getNSManager());

            string filePath, target;
            foreach (XmlElement include in includes)
            {
                filePath = include.InnerText;

                target = filePath;

                // projDirPath is null only on the first iteration.
                if (projDirPath == null && !searchXPath.Equals(String.Empty))
                    projDirPath = searchXPath.Substring(0, searchXPath.LastIndexOf("/"));

                // first, find path to target element in the project:
                searchXPath = getProjectOrCanonicalFilePath(target, true, projDirPath);
                model = doc.SelectSingleNode(searchXPath, bassDOMmanager.getNSManager());

                // if not found in the project, find the file in canonical directories
                // and mark it as non-project so it does not have to be prefixed with bass:directory.
                if (model == null)
                {
                    // similarly, cannot set the canonical "search path" to an empty string, that
                    // will cause *terrible* error. Must be given an include somewhere. If 
                    // we got one for which the project couldn't find a file, just remember it.
                    if (projDirPath == null || projDirPath.Equals(String.Empty))
                        projDirPath = curFile.Substring(0, curFile.LastIndexOf("/"));

                    searchXPath = getProjectOrCanonicalFilePath(target, false, projDirPath);
                    model = doc.SelectSingleNode(searchXPath, bassDOMmanager.getNSManager());
                    project = false;
                }
                // found it in the project.
                else
                    project = true;

                if (model == null && projDirPath != null)
                {
                    project = false;
                    searchXPath = getProjectOrCanonicalFilePath(searchXPath, project, projDirPath);
                }

                // new hit on our includes.
                if (project)
                    hits.Add(dashes + include.InnerText + "\n" + getProjectOrCanonicalFilePath(target,project, projDirPath) + "\n" + include.InnerText);
                else
                    hits.Add(dashes +(getFolderForFileExtension(include.InnerText)) + include.InnerText 
                        + "\n" + getProjectOrCanonicalFilePath(target, project, projDirPath) + "\n" + include.InnerText);

                // recurse
                if (projDirPath == null || projDirPath.Equals(String.Empty)) // would make some sense.
                    projDirPath = curFile.Substring(0, curFile.LastIndexOf("/"));

                // A file already in the chain of includes above is listed but not searched again,
                // so an include cycle ends.
                if (includeChain.Contains(target))
                    continue;
                includeChain.Add(target);
                recursivelyFindIncludes(target, projDirPath, hits, "  " + dashes);
                includeChain.Remove(target);
            }
        }

        // getFolderForFileExtension:
        // a helper for getIncludesFound, which adds sub directory names to the xpath returned to the
        // user when working with file types that may be Reuseable Files...

        private string getFolderForFileExtension(string filename)
        {
            // "text" returned so the user can see the file type of includes: is it a community? 
            // a species? They may want to insert it at a different location because the
            // iteration found an instance of it in a different directory with the same name...

            // get the file's extension
            string ext = filename.Substring(filename.Length - 3);

            string returnValue = string.Empty;
            switch (ext)
            {
                /* community */
                case "cmm":
                    returnValue = "community/";
                    break;

                /* chemicalProperty */
                case "prp":
                    returnValue = "property/";
                    break;

                /* fish */
                case "fsh":
                    returnValue = "fish/";
                    break;

                default:
                    break;
            }
            return returnValue;
        }

        public void removeAllReferences()
        {
            if (doc == null)
                return;

            // find all reference elements:
            nodelist = doc.SelectNodes("//bass:references", bassDOMmanager.getNSManager());

            // kablamo
            foreach (XmlElement elem in nodelist)
                elem.RemoveAll();
        }

        public void rebuildRefs()
        {
            // no doc? bail.
            if (doc == null)
                return;

            // vars
            XPathNavigator file;
            XmlDocument fragment = new XmlDocument();
            // This fragment is a template whose inner bass:reference element is cloned for each
            // include, so the reference element is always in the bass namespace.
            fragment.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE + "\" xmlns:bass=\"" + dataPath.XMLNAMESPACE + "\"  ><bass:reference/></fragment>");

            // get rid of all of the refs
            removeAllReferences();

            navigator = doc.CreateNavigator();
            System.Xml.XPath.XPathExpression expr;
            System.Xml.XPath.XPathNodeIterator iterator;

            expr = navigator.Compile("//bass:include");
            expr.SetContext(bassDOMmanager.getNSManager());

            iterator = navigator.Select(expr);

            while (iterator.MoveNext())
            {
                // The current node is cloned because findFileFromInclude moves its own navigators,
                // and iterator.Current must stay on the include.
                file = findFileFromInclude(iterator.Current.Clone());
                if (file != null)
                    addReference(file, iterator.Current, fragment.Clone());
            }
        }

        public void rebuildRefs(string fileName)
        {
            // no doc? bail.
            if (doc == null)
                return;

            // vars
            XPathNavigator file;
            XmlDocument fragment = new XmlDocument();
            fragment.LoadXml("<fragment xmlns=\"" + dataPath.XMLNAMESPACE + "\" xmlns:bass=\"" + dataPath.XMLNAMESPACE + "\"  ><bass:reference/></fragment>");

            // get rid of the refs of this file only
            foreach (XmlElement elem in doc.SelectNodes("//*[@name=" + literal(fileName) + "]/bass:references", bassDOMmanager.getNSManager()))
                elem.RemoveAll();

            navigator = doc.CreateNavigator();
            System.Xml.XPath.XPathExpression expr;
            System.Xml.XPath.XPathNodeIterator iterator;

            // select the include elements naming this file.
            expr = navigator.Compile("//bass:include[child::text()=" + literal(fileName) + "]" );

            expr.SetContext(bassDOMmanager.getNSManager());
            iterator = navigator.Select(expr);

            // navigate to properties/parameters/communities and add the path of
            // this include to the properties references...
            while (iterator.MoveNext())
            {
                
                file = findFileFromInclude(iterator.Current.Clone());
                if (file != null)
                    addReference(file, iterator.Current, fragment.Clone());
            }

        }

        
        /// <summary>
        /// given an include element (the interior text is the filename), returns
        /// a navigator referencing the eponymous file (returns null if no
        /// eponymous file is present.
        /// </summary>
        /// <param name="incNode"></param>
        /// <returns></returns>
        protected XPathNavigator findFileFromInclude (XPathNavigator incNode)
        {
            // no doc? bail.
            if (doc == null)
                return null;

          // navigator used in search
            XPathNavigator file = null;
            if (!incNode.LocalName.Equals("include"))
                return null;

            string target = incNode.Value;

            navigator = doc.CreateNavigator();

            System.Xml.XPath.XPathExpression expr;
            System.Xml.XPath.XPathNodeIterator iterator;

            // select any and all elements with a "name" attribute...
            expr = navigator.Compile("//*[@name=" + literal(target) + "]");
            expr.SetContext(bassDOMmanager.getNSManager());
            iterator = navigator.Select(expr);

            if (iterator.Count == 0)
                file = null;
            // if there was ONLY one element matching that name, it's our match.
            // note that name refs are not required to be enforced.
            else if (iterator.Count == 1)
            {
                iterator.MoveNext();
                file = iterator.Current;
            }
                // if there's more than one element in the file, we want to search for
                // just children of an element (but not itself) because of the case
                // folder/child1/1 and folder/child2/1, where we want child2's 1.
            else
            {
                // When several elements share the name, the first one is preferred if its parent
                // also contains the include. For example, folder/child2/1 is chosen for an include
                // that sits inside child2.
                while (iterator.MoveNext())
                {
                    // need to move to parent
                    XPathNavigator parCheck = iterator.Current.Clone();
                    parCheck.MoveToParent();

                    // is the include beneath the parent of this match?
                    if (parCheck.IsDescendant(incNode))
                    {
                        file = iterator.Current.Clone();
                        break;
                    }
                }

                if (file == null)
                {
                    // The fallback only considers entries two levels below the bass:bass root, and
                    // it succeeds only when exactly one of them matches.
                    expr = navigator.Compile("/bass:bass/*/*[@name=" + literal(target) + "]");
                    expr.SetContext(bassDOMmanager.getNSManager());
                    iterator = navigator.Select(expr);

                    if (iterator.Count != 1)
                        return null;

                    iterator.MoveNext();
                    file = iterator.Current;
                }
            }
            return file;
        }

        protected void addReference(XPathNavigator file, XPathNavigator incRef, XmlNode emptyRef)
        {
            if (doc == null)
            {
                return;
            }
            else
            {
                /* get the "references" node: */
                XmlNode n = null;

                try
                {
                    // The cast works only for navigators created from an XmlDocument. Any other
                    // navigator silently adds no reference.
                    n = ((System.Xml.IHasXmlNode)file).GetNode();
                }
                catch (System.InvalidCastException)
                {
                    return;
                }
                // The file element must have a bass:references child directly beneath it;
                // otherwise elem is null and AppendChild throws.
                XmlElement elem = (XmlElement)n.SelectSingleNode("bass:references", bassDOMmanager.getNSManager());
                /* get the skeleton "empty" reference element: */
                XmlElement include = (XmlElement)emptyRef.FirstChild.FirstChild;
                include.InnerText = getXPathTo(incRef);

                /* admit a new child: */
                elem.AppendChild(doc.ImportNode(include, true));
            }
        }

        // getXPathTo:
        // finds the xpath to the "thisNode", an XPathNavigator already positioned
        // in the xml document.
        // from (nodename)[(@nodeAttName)] to the root. 
        protected string getXPathTo(XPathNavigator thisNode)
        {
            string lastNode = "";
            string namePred = "";

            // prefix for each step
            string pref = dataPath.XMLPREFIX + ":";


            // to begin at the top of the tree at this point, we'll have to get the
            // last child here.
            if (thisNode.HasAttributes)
            {
                thisNode.MoveToFirstAttribute();

                // The empty loop body only advances through the attributes until it reaches name
                // or runs out of attributes.
                do
                {

                }
                while (!thisNode.LocalName.Equals("name") && thisNode.MoveToNextAttribute());

                if (thisNode.LocalName.Equals("name"))
                    namePred = "[@name=" + literal(thisNode.Value) + "]";
                else
                    namePred = "";

                // From an attribute, MoveToParent returns to the owning element, so the step is
                // built from that element's local name.
                thisNode.MoveToParent();
                lastNode = "/" + pref + thisNode.LocalName + namePred;

            }
            else if (thisNode.NodeType == XPathNodeType.Element)
                lastNode = "/" + pref + thisNode.LocalName;

            // break out of recursion when there are no more parents.
            if (thisNode.MoveToParent())
                return getXPathTo(thisNode) + lastNode;
            else
                return lastNode;
            }


        public XmlDocument getDocument()
        {
            return doc;
        }

        // An XPath string literal for a name; a name holding an apostrophe goes in double quotes.
        private static string literal(string name)
        {
            return name.IndexOf("'") < 0 ? "'" + name + "'" : "\"" + name + "\"";
        }
    }
         
}
