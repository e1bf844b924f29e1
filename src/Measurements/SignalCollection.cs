/*
 * Stores signals and tree nodes together in one flat list, where each element's ParentID names the
 * ID of the node above it. Signals copies the ISignal elements into a fresh list on every call,
 * and the lookup and child queries scan the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.ModelDesk.PlotManagerInterfaces;

namespace torneTec.ModelDesk.PlotManager.Measurements
{
    [Serializable]
    public class SignalCollection : System.Collections.ObjectModel.Collection<ITreeElement>, ISignalCollection
    {
        //---------------------------------------------
        // constructors
        //---------------------------------------------

        public SignalCollection()
            : base()
        {
        }

        public SignalCollection(String name)
            : this()
        {
            this.Name = name;

        }

        //---------------------------------------------
        // public properties
        //---------------------------------------------

        public String Name { get; set; }

        /// <summary>
        /// Enumarete all signals of this collection/tree.
        /// Safe function !
        /// </summary>
        public List<ISignal> Signals { get { return this.OfType<ISignal>().ToList(); } }

        //---------------------------------------------
        // public methods
        //---------------------------------------------

        public void AddSignals(IEnumerable<ISignal> SignalsEnumeration)
        {
            // A null sequence adds nothing, and duplicates are not checked.
            if (SignalsEnumeration != null)
            {
                foreach (ISignal signalCurrent in SignalsEnumeration)
                {
                    base.Add(signalCurrent);
                }
            }

        }

        public ISignal FindSignalByFullPath(String FullPath)
        {
                // Returns the first signal whose path matches exactly and case-sensitively, or
                // null if none does.
                return Signals.FirstOrDefault(item => item.FullPath == FullPath);
        }

        /// <summary>
        /// Return all children of an speciefie parent
        /// If recursive is used the method continues to collect all the children down to the leaves of the tree
        /// </summary>
        public List<ITreeElement> GetChildrenOf(ITreeElement Parent, bool recursive)
        {
            List<ITreeElement> collector = new List<ITreeElement>();
            // A null parent or one not held here yields an empty list instead of an error.
            if ((Parent != null) && (this.Contains(Parent)))
            {
                collector.AddRange(this.Where(item => item.ParentID == Parent.ID));

                if (recursive == true)
                {
                    // Only tree nodes are descended into; ToList takes a snapshot because
                    // collector grows inside the loop. With node N and signal S under the parent
                    // and signal T under N, the result is N, S, T.
                    foreach (ISignalTreeNode NodeCurrent in collector.OfType<ISignalTreeNode>().ToList())
                    {
                        collector.AddRange(GetChildrenOf(NodeCurrent, true));
                    }
                }
            }
            return collector;

        }
    }
}
