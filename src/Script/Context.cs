using System.Collections.Generic;

namespace Script
{
    public class Context
    {
        public Node[] Nodes { get; set; }

        /// <summary>
        /// Every node runs exactly once per call, since the count must reach Nodes.Length. An empty
        /// array runs nothing.
        /// </summary>
        public void RunInterpreter()
        {
            /// reset the step of all nodes to 0
            for (int i = 0; i < Nodes.Length; i++)
            {
                Nodes[i].Step = 0;
            }

            Stack<int> stack = new Stack<int>();
            int count = 0;

            /// execute until all nodes results are defined
            while (count < Nodes.Length)
            {
                int first = -1;

                /// start from the top of the list
                for (int i = 0; i < Nodes.Length; i++)
                {
                    /// if the node has not been iterated yet continue
                    if (Nodes[i].Step == 0)
                    {
                        // The first node not yet run is kept as a fallback.
                        if (first == -1) first = i;

                        /// push the current node first
                        stack.Push(i);

                        foreach (Node node in Nodes[i].InputNodes)
                        {
                            /// continue if node or valid node
                            if (node != null && node.Step == 0)
                            {
                                /// remove the current node
                                stack.Pop();
                                break;
                            }
                        }
                    }
                }

                /// prevent bad behaviour and force execution of all nodes
                if (stack.Count == 0) stack.Push(first);

                /// execute iteration and continue
                while (stack.Count > 0)
                {
                    /// execute node
                    Nodes[stack.Pop()].Run();

                    ++count;
                }
            }
        }
    }
}
