using System.Collections.Generic;

namespace Incoming.Script
{
    /// <summary>
    /// Base of every data-table node. fullUICommand is the whole UI line of the node and
    /// updateUICommand the part of it that the node's last change touched.
    /// </summary>
    public class PELVITIXNode
    {
        public int id;

        protected PELVITIXNode() { }

        /// <summary>
        /// Nodes that no UI list shows keep the empty line.
        /// </summary>
        public virtual string fullUICommand
        {
            get { return string.Empty; }
        }

        public string updateUICommand { get; protected set; }

        /// <summary>
        /// Takes the '_'-separated values of the node's save line, id first.
        /// </summary>
        public virtual void LoadSaveInfos(string[] _params) { }

        /// <summary>
        /// The list must be sorted by id. Returns null when the id is not in it.
        /// </summary>
        public static T BinarySearchPELVITIXNode<T>(List<T> _list, int _id) where T : PELVITIXNode
        {
            int low = 0;
            int high = _list.Count - 1;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                int middleID = _list[middle].id;
                if (middleID == _id)
                {
                    return _list[middle];
                }
                if (middleID < _id)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }
            return null;
        }
    }
}
