/*
 * Stores the server database as two flat lists of nodes, one for branches and one for leaves, and
 * the list indexes serve as the handles. Clear reserves index 0 in each list to mean none and
 * makes branch 1 the root; Init then rebuilds the tree from the XML document. Paths are names
 * separated by colons, resolved one dictionary step at a time from a starting branch. SetValue
 * saves the old value and, when the value changes, queues the observers of the leaf and of every
 * branch above it. FlushObserversCalls then calls each queued observer once with the node's
 * handle.
 */
using System.Collections.Generic;
using System.Xml;
using FenteDex;

namespace ZenraLix
{
    /// <summary>
    /// The player's server database: a tree of branches and leaves built from the database file
    /// (&lt;branch name="X"&gt; and &lt;leaf name="Y"/&gt;; a branch with count="n" stands for n
    /// branches named X0..X(n-1)). The server fills the leaves ("DB:UPDATE"); observers hear of
    /// the changes at FlushObserversCalls. Branches and leaves are named by handles; 0 is none.
    /// </summary>
    public class DBRoot : RSingleton<DBRoot>
    {
        /// <summary>
        /// One node class serves both kinds. Branches use Branches and Leaves as name-to-handle
        /// maps of their children, leaves use Value and OldValue, and Parent holds the handle of
        /// the enclosing branch.
        /// </summary>
        private class Node
        {
            public int Parent;
            public Dictionary<string, int> Branches = new Dictionary<string, int>();
            public Dictionary<string, int> Leaves = new Dictionary<string, int>();
            public long Value;
            public long OldValue;
            public List<IPropertyObserver> Observers = new List<IPropertyObserver>();
        }

        private List<Node> _Branches = new List<Node>();
        private List<Node> _Leaves = new List<Node>();
        /// <summary>
        /// Pending observer calls, stored as pairs of observer and node handle. Notify adds them
        /// and FlushObserversCalls drains them, and each pair appears at most once.
        /// </summary>
        private List<KeyValuePair<IPropertyObserver, int>> _Calls = new List<KeyValuePair<IPropertyObserver, int>>();

        public static bool CheckBranchNode(int branch)
        {
            // This only checks the sign; callers that index the lists also compare the handle
            // against the list count.
            return branch > 0;
        }

        public static bool CheckLeafNode(int leaf)
        {
            return leaf > 0;
        }

        /// <summary>
        /// Builds the tree from the loaded database file; the old tree and its observers go.
        /// </summary>
        public void Init()
        {
            Clear();
            XmlDocument doc = RealSingleton<DBXMLManager>.GetInstance().Document;
            if (doc != null)
            {
                // The children of the document element are placed under branch 1, the root that
                // Clear created.
                Build(doc.DocumentElement, 1);
            }
        }

        private void Build(XmlElement element, int branch)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                XmlElement e = child as XmlElement;
                if (e == null)
                {
                    continue;
                }
                string name = e.GetAttribute("name");
                if (e.Name == "leaf")
                {
                    _Leaves.Add(new Node { Parent = branch });
                    // If two leaves under one branch share a name, the later one overwrites the
                    // map entry, so only it can be found by name, though the earlier node stays in
                    // the list.
                    _Branches[branch].Leaves[name] = _Leaves.Count - 1;
                    continue;
                }
                int count = 0;
                // A count that does not parse gives a single branch with the plain name, and a
                // count of 0 or less gives no branch at all.
                bool array = int.TryParse(e.GetAttribute("count"), out count);
                for (int i = 0; i < (array ? count : 1); ++i)
                {
                    _Branches.Add(new Node { Parent = branch });
                    _Branches[branch].Branches[array ? name + i : name] = _Branches.Count - 1;
                    // Recursing once per copy gives every numbered branch its own leaf nodes, so
                    // their values are independent of each other.
                    Build(e, _Branches.Count - 1);
                }
            }
        }

        /// <summary>
        /// Drops the tree and clears every observer.
        /// </summary>
        public void Clear()
        {
            foreach (Node node in _Branches)
            {
                // Observers are cleared while they can still be reached, before the lists are
                // emptied.
                if (node != null) node.Observers.ForEach(o => o.Clear());
            }
            foreach (Node node in _Leaves)
            {
                if (node != null) node.Observers.ForEach(o => o.Clear());
            }
            _Branches.Clear();
            _Leaves.Clear();
            _Calls.Clear();
            // Index 0 of each list is null so that handle 0 means none. Branch 1 is a fresh root,
            // giving Build and path lookups a place to start.
            _Branches.Add(null);
            _Branches.Add(new Node());
            _Leaves.Add(null);
        }

        /// <summary>
        /// Sets every value of the bank back to 0.
        /// </summary>
        public void ClearBranch(DBBranch branch)
        {
            // Zeroes every leaf from index 1, skipping the null entry at 0, and drops any queued
            // calls, so observers are not told about the reset.
            for (int i = 1; i < _Leaves.Count; ++i)
            {
                _Leaves[i].Value = 0;
                _Leaves[i].OldValue = 0;
            }
            _Calls.Clear();
        }

        private int Resolve(int branch, string path, bool leaf)
        {
            if (!CheckBranchNode(branch) || branch >= _Branches.Count || path == null)
            {
                return 0;
            }
            // Leading colons are trimmed, so ":SHEET" and "SHEET" match the same node. A path such
            // as "A:B" steps into branch A and then looks up B.
            string[] parts = path.TrimStart(':').Split(':');
            for (int i = 0; i < parts.Length; ++i)
            {
                Node node = _Branches[branch];
                // When a leaf is wanted, only the last segment is looked up among the leaves;
                // every earlier segment must name a branch.
                Dictionary<string, int> map = (leaf && i == parts.Length - 1) ? node.Leaves : node.Branches;
                // TryGetValue writes the child's handle into branch, which becomes both the start
                // of the next step and the final result.
                if (!map.TryGetValue(parts[i], out branch))
                {
                    return 0;
                }
            }
            return branch;
        }

        /// <summary>
        /// A branch by its path from the root, as "CHARACTER_INFO:SPECIALPROPERTY".
        /// </summary>
        public int GetServerDBBranch(string path)
        {
            return Resolve(1, path, false);
        }

        public int GetBranch(int branch, string name)
        {
            return Resolve(branch, name, false);
        }

        /// <summary>
        /// A leaf below a branch; the path may start with ':' as ":SHEET".
        /// </summary>
        public int GetLeaf(int branch, string name)
        {
            return Resolve(branch, name, true);
        }

        public int FindLeaf(int branch, string name)
        {
            // Resolves a name exactly as GetLeaf does.
            return Resolve(branch, name, true);
        }

        private Node Leaf(int leaf)
        {
            // A handle of 0, a negative handle or one past the end of the list gives null, which
            // the getters turn into 0.
            return (CheckLeafNode(leaf) && leaf < _Leaves.Count) ? _Leaves[leaf] : null;
        }

        public long GetValue64(int leaf)
        {
            Node node = Leaf(leaf);
            return node != null ? node.Value : 0;
        }

        public long GetOldValue64(int leaf)
        {
            Node node = Leaf(leaf);
            return node != null ? node.OldValue : 0;
        }

        public int GetValue32(int leaf)
        {
            // The narrower getters cut the 64-bit value down. For example, 0x100000005 read with
            // GetValue32 gives 5.
            return (int)GetValue64(leaf);
        }

        public int GetOldValue32(int leaf)
        {
            return (int)GetOldValue64(leaf);
        }

        public short GetValue16(int leaf)
        {
            return (short)GetValue64(leaf);
        }

        public sbyte GetValue8(int leaf)
        {
            return (sbyte)GetValue64(leaf);
        }

        public bool GetValueBool(int leaf)
        {
            return GetValue64(leaf) != 0;
        }

        public long GetValue64ByName(int branch, string name)
        {
            return GetValue64(GetLeaf(branch, name));
        }

        public void AddBranchObserver(int branch, IPropertyObserver observer)
        {
            // Adding the same observer to the same branch twice is ignored, as is a handle that is
            // out of range.
            if (CheckBranchNode(branch) && branch < _Branches.Count && !_Branches[branch].Observers.Contains(observer))
            {
                _Branches[branch].Observers.Add(observer);
            }
        }

        public void AddLeafObserver(int leaf, IPropertyObserver observer)
        {
            Node node = Leaf(leaf);
            if (node != null && !node.Observers.Contains(observer))
            {
                node.Observers.Add(observer);
            }
        }

        public void RemoveObserver(int leaf, IPropertyObserver observer)
        {
            // Looks the handle up among leaves only.
            Node node = Leaf(leaf);
            if (node != null)
            {
                node.Observers.Remove(observer);
            }
        }

        /// <summary>
        /// Sets a leaf named by its path from the root. The leaf's observers and those of the
        /// branches above it are called at the next FlushObserversCalls if the value changed.
        /// </summary>
        public bool SetValue(string path, long value)
        {
            int leaf = Resolve(1, path, true);
            Node node = Leaf(leaf);
            if (node == null)
            {
                return false;
            }
            // OldValue is overwritten on every set, even when the value is unchanged, so setting
            // the same value twice leaves both fields holding it.
            node.OldValue = node.Value;
            node.Value = value;
            if (node.OldValue != value)
            {
                Notify(node.Observers, leaf);
                // Follows Parent links up to the root, whose Parent is 0. For example, a leaf
                // under branch 5, which sits under the root, notifies branch 5 and then branch 1.
                for (int branch = node.Parent; CheckBranchNode(branch); branch = _Branches[branch].Parent)
                {
                    Notify(_Branches[branch].Observers, branch);
                }
            }
            return true;
        }

        private void Notify(List<IPropertyObserver> observers, int node)
        {
            foreach (IPropertyObserver observer in observers)
            {
                KeyValuePair<IPropertyObserver, int> call = new KeyValuePair<IPropertyObserver, int>(observer, node);
                // The check compares the observer and the handle together. One observer watching
                // two leaves therefore gets one call per leaf, while several changes to the same
                // leaf before a flush still give a single call.
                if (!_Calls.Contains(call))
                {
                    _Calls.Add(call);
                }
            }
        }

        public void FlushObserversCalls()
        {
            if (_Calls.Count == 0)
            {
                return;
            }
            List<KeyValuePair<IPropertyObserver, int>> calls = _Calls;
            // The queue is replaced with a new list before any observer is called. Observers that
            // set values during the flush then queue calls for the next flush instead of changing
            // the list being walked.
            _Calls = new List<KeyValuePair<IPropertyObserver, int>>();
            foreach (KeyValuePair<IPropertyObserver, int> call in calls)
            {
                call.Key.Update(call.Value);
            }
        }
    }
}
