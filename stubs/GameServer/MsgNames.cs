// Stands in for the game's server (game server): keeps the generic message names of msg.xml, as the client loads them, and their headers.
using System.Collections.Generic;
using System.Xml;

namespace GameServer
{
    /// <summary>
    /// A name "BRANCH:LEAF" travels as its index at each level, in the fewest bits that hold that
    /// level's count (0 bits for one).
    /// </summary>
    public class MsgNames
    {
        private class Node
        {
            public string Name;
            public List<Node> Children = new List<Node>();
            public int NbBits;
        }

        private readonly Node mRoot;

        public MsgNames(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            mRoot = Build(doc.DocumentElement);
        }

        private static Node Build(XmlElement element)
        {
            Node node = new Node { Name = element.GetAttribute("name") };
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement e)
                    node.Children.Add(Build(e));
            }
            while ((1 << node.NbBits) < node.Children.Count)
                ++node.NbBits;
            return node;
        }

        public bool Has(string name)
        {
            return Write(null, name);
        }

        /// <summary>Writes the name's header (to w when not null); false when msg.xml has no such leaf.</summary>
        public bool Write(BitWriter w, string name)
        {
            Node node = mRoot;
            foreach (string part in name.Split(':'))
            {
                int index = node.Children.FindIndex(n => n.Name == part);
                if (index < 0)
                    return false;
                w?.Bits((uint)index, node.NbBits);
                node = node.Children[index];
            }
            return node.Children.Count == 0;
        }

        /// <summary>Reads a header: the leaf's name, or null when an index is out of range.</summary>
        public string Read(BitReader r)
        {
            Node node = mRoot;
            string name = null;
            while (node.Children.Count > 0)
            {
                int index = (int)r.Bits(node.NbBits);
                if (index >= node.Children.Count)
                    return null;
                node = node.Children[index];
                name = name == null ? node.Name : name + ":" + node.Name;
            }
            return name;
        }
    }
}
