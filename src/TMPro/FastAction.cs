using System;
using System.Collections.Generic;

namespace TMPro
{
    /// <summary>
    /// Lite version of event/Action with no parameters.
    /// </summary>
    [Serializable]
    public class FastAction
    {
        private LinkedList<Action> delegates = new LinkedList<Action>();
        /// <summary>
        /// Maps each listener to its list node, so Remove needs no list search and duplicates are
        /// caught.
        /// </summary>
        private Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        /// <summary>
        /// Add a new listener
        /// </summary>
        /// <param name="rhs">the method name, implicitly converted to Action </param>
        public void Add(Action rhs)
        {
            // A listener already present is ignored, so each one runs once per Call. Delegates
            // compare by target and method, and a null listener throws in the dictionary.
            if (this.lookup.ContainsKey(rhs))
                return;
            this.lookup[rhs] = this.delegates.AddLast(rhs);
        }

        /// <summary>
        /// Remove an existing listener
        /// </summary>
        /// <param name="rhs">the method name</param>
        public void Remove(Action rhs)
        {
            LinkedListNode<Action> node;
            // Removing an unknown listener does nothing.
            if (!this.lookup.TryGetValue(rhs, out node))
                return;
            this.lookup.Remove(rhs);
            this.delegates.Remove(node);
        }

        /// <summary>
        /// Invoke all of registred methods
        /// </summary>
        public void Call()
        {
            // Listeners run in order of addition. One that removes itself during Call goes on to the
            // next it had, since a removed node's Next is cleared, while listeners added during Call
            // run in the same pass.
            for (LinkedListNode<Action> current = this.delegates.First, next; current != null; current = current.List != null ? current.Next : next)
            {
                next = current.Next;
                current.Value();
            }
        }
    }

    /// <summary>
    /// Lite version of event/Action with one T parameter.
    /// </summary>
    [Serializable]
    public class FastAction<A>
    {
        /// <summary>
        /// Same rules as FastAction, with every listener receiving the same argument.
        /// </summary>
        private LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();
        private Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

        /// <summary>
        /// Add a new listener
        /// </summary>
        /// <param name="rhs">the method name, implicitly converted to Action </param>
        public void Add(Action<A> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
                return;
            this.lookup[rhs] = this.delegates.AddLast(rhs);
        }

        /// <summary>
        /// Remove an existing listener
        /// </summary>
        /// <param name="rhs">the method name</param>
        public void Remove(Action<A> rhs)
        {
            LinkedListNode<Action<A>> node;
            if (!this.lookup.TryGetValue(rhs, out node))
                return;
            this.lookup.Remove(rhs);
            this.delegates.Remove(node);
        }

        /// <summary>
        /// Invoke all of registred methods
        /// </summary>
        /// <param name="a">the parameter passed to the listeners</param>
        public void Call(A a)
        {
            for (LinkedListNode<Action<A>> current = this.delegates.First, next; current != null; current = current.List != null ? current.Next : next)
            {
                next = current.Next;
                current.Value(a);
            }
        }
    }
}
