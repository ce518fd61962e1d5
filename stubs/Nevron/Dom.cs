// Stand-in for Nevron Diagram (Nevron.Dom): the node interfaces, node lists and node event arguments of the document object model.
using System;
using System.Collections.Generic;

namespace Nevron.Dom
{
    public interface INElement
    {
        string Name { get; set; }
    }

    public interface INNode : INElement
    {
        INNode ParentNode { get; }
    }

    [Serializable]
    public class NNodeList : List<INNode>
    {
        public NNodeList()
        {
        }

        public NNodeList(IEnumerable<INNode> nodes)
            : base(nodes)
        {
        }
    }

    public class NNodeEventArgs : EventArgs
    {
        public NNodeEventArgs(INNode node)
        {
            Node = node;
        }

        public INNode Node { get; private set; }
    }

    public class NChildNodeEventArgs : NNodeEventArgs
    {
        public NChildNodeEventArgs(INNode node, INNode child)
            : base(node)
        {
            Child = child;
        }

        public INNode Child { get; private set; }
    }

    public delegate void NodeEventHandler(NNodeEventArgs args);

    public delegate void ChildNodeEventHandler(NChildNodeEventArgs args);
}
