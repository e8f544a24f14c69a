/*
 * Walks TrayItem trees through Children. GetLeaves collects the childless nodes under one root,
 * and FlattenTrayItems lists every node under several roots in depth-first pre-order.
 */
using PJService.Data.Nodes;
using System.Collections.Generic;
using System.Linq;


namespace PJService.Data
{
    public static class TrayItemUtilities
    {
        public static IList<TrayItem> GetLeaves(TrayItem root)
        {
            if (root == null)
            {
                return null;
            }

            var result = new List<TrayItem>();
            var toVisit = new Stack<TrayItem>();
            toVisit.Push(root);
            // An explicit stack avoids recursion, and since children are pushed in order and
            // popped in reverse, sibling leaves come out last first.
            while (toVisit.Count > 0)
            {
                var node = toVisit.Pop();
                if (node.Children.Count == 0)
                {
                    result.Add(node);
                }
                else
                {
                    foreach (var child in node.Children)
                    {
                        toVisit.Push(child);
                    }
                }
            }

            return result;
        }

        public static IList<TrayItem> FlattenTrayItems(IEnumerable<TrayItem> rootItems)
        {
            var result = new List<TrayItem>();

            // Each node is added before its children, so A with children B (child D) and C gives
            // A, B, D, C.
            void Traverse(TrayItem item)
            {
                result.Add(item);

                if (item.Children != null)
                {
                    foreach (var child in item.Children)
                    {
                        Traverse(child);
                    }
                }
            }

            foreach (var root in rootItems)
            {
                Traverse(root);
            }

            // Returns an array, so the list is fixed-size and Add throws NotSupportedException.
            return result.ToArray();
        }
    }
}
