using System.Collections.Generic;
using System.IO;
using System.Xml;
using FenteDex;

namespace ZenraLix
{
    /// <summary>
    /// Names of the generic messages, from the message definitions file: XML whose root holds
    /// &lt;branch name="..."&gt; elements with branches and &lt;leaf name="..."/&gt; inside. The name
    /// "GEM:TRANSFORM" is leaf TRANSFORM of branch GEM. On the wire a name is, level by level, the
    /// index of the part among its siblings (in file order) in the fewest bits that hold the
    /// sibling count (0 bits for an only child); the message's fields follow.
    /// </summary>
    public class GenericXmlMsgHeaderManager : Singleton<GenericXmlMsgHeaderManager>
    {
        private class Node
        {
            public string Name;
            public List<Node> Children = new List<Node>();
            public int NbBits;
            public MsgHeaderDelegate Callback;
        }

        private Node _Root = new Node();

        public void init(byte[] fileMsgInfo)
        {
            if (fileMsgInfo == null)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(fileMsgInfo));
            _Root = Build(doc.DocumentElement);
        }

        private static Node Build(XmlElement element)
        {
            Node node = new Node();
            node.Name = element.GetAttribute("name");
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                {
                    node.Children.Add(Build((XmlElement)child));
                }
            }
            while ((1 << node.NbBits) < node.Children.Count)
            {
                ++node.NbBits;
            }
            return node;
        }

        private Node Find(string name, List<int> path)
        {
            Node node = _Root;
            foreach (string part in name.Split(':'))
            {
                int index = node.Children.FindIndex(n => n.Name == part);
                if (index < 0)
                {
                    return null;
                }
                if (path != null)
                {
                    path.Add(index);
                }
                node = node.Children[index];
            }
            return node.Children.Count == 0 ? node : null;
        }

        public bool SetMessageDelegate(string name, MsgHeaderDelegate callback)
        {
            Node leaf = Find(name, null);
            if (leaf == null)
            {
                UnityEngine.Debug.LogWarning("Unknown message " + name);
                return false;
            }
            leaf.Callback = callback;
            return true;
        }

        public bool PushNameToStream(string name, ref BitMemStream stream)
        {
            List<int> path = new List<int>();
            if (Find(name, path) == null)
            {
                UnityEngine.Debug.LogWarning("Unknown message " + name);
                return false;
            }
            Node node = _Root;
            foreach (int index in path)
            {
                uint value = (uint)index;
                stream.Serial(ref value, node.NbBits);
                node = node.Children[index];
            }
            return true;
        }

        /// <summary>
        /// Reads a message's name and gives the rest of the stream to the name's handler.
        /// </summary>
        public void Execute(ref BitMemStream stream)
        {
            Node node = _Root;
            string name = string.Empty;
            while (node.Children.Count > 0)
            {
                uint index = 0;
                stream.Serial(ref index, node.NbBits);
                if (index >= node.Children.Count)
                {
                    UnityEngine.Debug.LogWarning("Bad message header after " + name);
                    return;
                }
                node = node.Children[(int)index];
                name = name.Length == 0 ? node.Name : name + ":" + node.Name;
            }
            if (node.Callback == null)
            {
                UnityEngine.Debug.LogWarning("No handler for message " + name);
                return;
            }
            node.Callback(ref stream);
        }
    }
}
