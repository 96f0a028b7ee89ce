using System;

namespace Script
{
	/// <summary>
	/// Results are computed by the interpreter in Context. Each node caches its last result for the
	/// nodes reading it.
	/// </summary>
	public abstract class Node
	{
		private uint step = 0;

        /// counts how often this node has run
        /// in the current interpreter pass

        public uint Step
        {
            get { return step; }
            set { step = value; }
        }

        /// exposes the inputs for
        /// resetting step

        public Node[] InputNodes
        {
            get { return inputs; }
            set { inputs = value; }
        }

        /// exposes the outputs for
        /// resetting step

        public Node[] OutputNodes
        {
            get { return outputs; }
            set { outputs = value; }
        }

        /// determines in this nodes value is defined

        public bool HasValue
        {
            get { return result != null; }
        }

        /// if the object wraps another objects value
        /// that is null

        public bool ValueIsNull
        {
            get
            {
                // A value whose ToString is "null" also counts as null.
                return !HasValue || Value.ToString() == "null";
            }
        }

        /// the object value continued from above

        public object Value
        {
            get { return result; }
        }
		
		private Context context = null;
        
        /// each node stores its the value from
        /// of its Impl() to save recompilation

		private object result = null;

        /// all nodes must implement this method
        /// to execute a command

		protected abstract object Impl();
		
		
		/// <summary>
		/// The value is cast to T, and a mismatched type throws. A null input, or one without a
		/// value, gives defaultVal.
		/// </summary>
		protected T GetArg<T>(int id, [System.Runtime.InteropServices.Optional] T defaultVal)
		{
			bool validNode = InputNodes[id] != null ? InputNodes[id].HasValue : false;
			return validNode ? (T)InputNodes[id].Value : defaultVal;
		}

        /// hold the type information of each
        /// linked
        private Node[] inputs = new Node[0];
        private Node[] outputs = new Node[0];

		public void Run()
		{
			// Step counts the run even when the result ends up cleared.
			++Step;
			
			// Any missing or null-valued input skips Impl and makes this result null, which then
			// passes to downstream nodes. A node with no inputs always runs Impl.
			foreach (Node node in inputs)
            {
                if (node == null || node.ValueIsNull)
                {
                    result = null;
                    return;
                }
            }

            result = Impl();

        }
    }
	
	public class Constant<T> : Node
	{
		private T t;
		
		public Constant(T t)
		{
			this.t = t;
		}
		
		protected override object Impl ()
		{
			return t;
		}
	}

    public class Variable<T> : Node
	{
		private Func<T> func;
		
		/// <summary>
		/// func is called again on every run, so the value can change between passes.
		/// </summary>
		public Variable(Func<T> func)
		{
			this.func = func;
		}
		
		protected override object Impl ()
		{
			return func();
		}
	}

    //
    // Generic forms of Function<T>
    //

    public class Function<T, U> : Node
    {
        /// <summary>
        /// The last type argument is the result type. The others are read from InputNodes 0, 1, 2
        /// in order.
        /// </summary>
        private Func<T, U> func;

        public Function(Func<T, U> func)
        {
            this.func = func;
        }

        private T FirstArg
        {
            get
            {
                return GetArg<T>(0, default(T));
            }
        }

        protected override object Impl()
        {
            // Run reaches Impl only when every input has a value, so the default is not used on
            // that path.
            return func(FirstArg);
        }
    }

    public class Function<T, U, V> : Node
    {
        private Func<T, U, V> func;

        public Function(Func<T, U, V> func)
        {
            this.func = func;
        }

        private T FirstArg
        {
            get
            {
                return GetArg<T>(0, default(T));
            }
        }

        private U SecondArg
        {
            get
            {
                return GetArg<U>(1, default(U));
            }
        }

        protected override object Impl()
        {
            return func(FirstArg, SecondArg);
        }
    }

    public class Function<T, U, V, W> : Node
    {
        private Func<T, U, V, W> func;

        public Function(Func<T, U, V, W> func)
        {
            this.func = func;
        }

        private T FirstArg
        {
            get
            {
                return GetArg<T>(0, default(T));
            }
        }

        private U SecondArg
        {
            get
            {
                return GetArg<U>(1, default(U));
            }
        }

        private V ThirdArg
        {
            get
            {
                return GetArg<V>(2, default(V));
            }
        }

        protected override object Impl()
        {
            return func(FirstArg, SecondArg, ThirdArg);
        }
    }
}
