namespace torneTec.ModelDesk.PlotManager.General
{
    using System;
    using System.Collections.ObjectModel;
    using torneTec.ModelDesk.PlotManagerInterfaces;

    /// <summary>
    /// The model data access trace path class.
    /// </summary>
    public class TracePath : ITracePath
    {
        /// <summary>
        /// The m_path.
        /// </summary>
        private string m_path = string.Empty;

        /// <summary>
        /// The m_index.
        /// </summary>
        private int m_index;

        /// <summary>
        /// Initializes a new instance of the <see cref="TracePath"/> class. 
        /// The standard constructor.
        /// </summary>
        /// <param name="measurement">
        /// The measurement.
        /// </param>
        /// <param name="subArrayIndex">
        /// The sub array index.
        /// </param>
        public TracePath(IMeasurement measurement, int subArrayIndex)
        {
            // The result of Initialize is ignored. With a null measurement or a negative index the
            // path simply stays empty.
            this.Initialize(measurement, subArrayIndex);
        }

        /// <summary>
        /// Gets or sets the complete path.
        /// </summary>
        public string CompletePath
        {
            get
            {
                return this.m_path;
            }

            set
            {
                this.m_path = value;
            }
        }

        /// <summary>
        /// Gets or sets the model name.
        /// </summary>
        public string ModelName
        {
            get
            {
                return this.GetPathItem(0);
            }

            set
            {
                this.ReplacePathItem(0, value);
            }
        }

        /// <summary>
        /// Update the path's index.
        /// </summary>
        /// <param name="TotalCount">
        /// The Total Count.
        /// </param>
        public void UpdateIndex(int TotalCount)
        {
            // The index is zero-padded to as many digits as TotalCount has. For example,
            // TotalCount 250 and index 7 give "007", and TotalCount 9 gives "7".
            string indexString = this.m_index.ToString("D" + TotalCount.ToString(System.Globalization.CultureInfo.InvariantCulture).Length.ToString());
            
            // Every "$INDEX_BASE$" placeholder is replaced. After the first call none is left, so
            // later calls change nothing.
            this.m_path = this.m_path.Replace("$INDEX_BASE$", indexString);            
        }

        /// <summary>
        /// Returns the complete path.
        /// </summary>
        /// <returns>
        /// The to string.
        /// </returns>
        public override string ToString()
        {
            return this.CompletePath;
        }

        /// <summary>
        /// Gets the number of path items
        /// </summary>
        private int PathItems
        {
            get
            {
                return this.GetPathItems().Length;
            }
        }

        /// <summary>
        /// Initialize this TracePath instance.
        /// </summary>
        /// <param name="measurement">
        /// The measurement.
        /// </param>
        /// <param name="subArrayIndex">
        /// The sub array index.
        /// </param>
        /// <returns>
        /// true, if successfully initialized, false otherwise.
        /// </returns>
        private bool Initialize(IMeasurement measurement, int subArrayIndex)
        {
            if ((measurement == null) || (subArrayIndex < 0))
            {
                return false;
            }

            bool success = true;

            // Initialization starts from the measurement's base path, which all the following
            // steps rewrite.
            this.m_path = measurement.BaseTracePath;
            this.m_index = subArrayIndex;

            // The appended text contains a slash, so it becomes two separate path items on the
            // next split.
            this.AppendPathItem("signal_structure/SignalFilterGain");
            if (subArrayIndex >= 0)
            {
                success &= this.AppendPathItem("Out1[$INDEX_BASE$]");
            }
            else
            {
                success = false;
            }

            // The first item of the base path is overwritten with "Model Root". This step must
            // come before the insertions at position 0 below, or it would hit a different item.
            success &= this.ReplacePathItem(0, "Model Root");

            // Insert the MCN name if it exist
            if (!string.IsNullOrEmpty(measurement.ModelComponentName))
            {
                // Each insert at position 0 goes in front of the previous one. The final order is
                // platform prefix, application, model component, "Model Root", and then the rest.
                success &= this.InsertPathItem(0, measurement.ModelComponentName);
            }

            // Insert the Processing Unit if it exist
            if (!string.IsNullOrEmpty(measurement.ApplicationName))
            {
                // The application name is stored in lower case.
                success &= this.InsertPathItem(0, measurement.ApplicationName.ToLower());
            }

            // The prefix ends with "/", so the join puts an extra separator after it. For base
            // "M/x", application "Cpu" and component "C", the result is "Platform()://cpu/C/Model
            // Root/x/signal_structure/SignalFilterGain/Out1[$INDEX_BASE$]".
            success &= this.InsertPathItem(0, "Platform():/");

            return success;
        }

        /// <summary>
        /// Split the completePath in a collection.
        /// </summary>
        /// <returns>
        /// The Split collection.
        /// </returns>
        private string[] GetPathItems()
        {
            char[] signs = "/".ToCharArray();
            // Empty segments from doubled or leading slashes are kept as empty items, so item
            // positions count them.
            return this.m_path.Split(signs);
        }

        /// <summary>
        /// Get the path item.
        /// </summary>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <returns>
        /// The get path item.
        /// </returns>
        private string GetPathItem(int index)
        {
            string result = string.Empty;
            string[] pathItems = this.GetPathItems();

            // An index past the end returns an empty string instead of throwing.
            if (index < pathItems.Length)
            {
                result = pathItems[index];
            }

            return result;
        }

        /// <summary>
        /// Replace the given path item by another string.
        /// </summary>
        /// <param name="index">
        /// Index of the model item.
        /// </param>
        /// <param name="newString">
        /// New Component name.
        /// </param>
        /// <returns>
        /// true, if replaced, false otherwise.
        /// </returns>
        private bool ReplacePathItem(int index, string newString)
        {
            bool replaced = false;
            string[] pathItems = this.GetPathItems();

            // A null or empty replacement is ignored and the path stays unchanged.
            if (index < pathItems.Length && !string.IsNullOrEmpty(newString))
            {
                pathItems[index] = newString;
                this.SetCompletePath(pathItems);
                replaced = true;
            }

            return replaced;
        }

        /// <summary>
        /// Append a new path item.
        /// </summary>
        /// <param name="newItemString">
        /// The new path item.
        /// </param>
        /// <returns>
        /// true, if appended, false otherwise.
        /// </returns>
        private bool AppendPathItem(string newItemString)
        {
            return this.InsertPathItem(this.PathItems, newItemString);
        }

        /// <summary>
        /// Insert a new pathitem at a given position.
        /// </summary>
        /// <param name="index">
        /// Insert position.
        /// </param>
        /// <param name="newItemString">
        /// Path item which will to be inserted.
        /// </param>
        /// <returns>
        /// True, if successfully inserted, false otherwise.
        /// </returns>
        private bool InsertPathItem(int index, string newItemString)
        {
            bool inserted = false;

            // A null or empty item is never inserted, and the path is not rebuilt.
            if (!string.IsNullOrEmpty(newItemString))
            {
                string[] pathItems = this.GetPathItems();

                Collection<string> newPath = new Collection<string>();

                for (int i = 0; i < pathItems.Length; i++)
                {
                    if (index == i)
                    {
                        newPath.Add(newItemString);
                        inserted = true;
                    }

                    newPath.Add(pathItems[i]);
                }

                // An index at or beyond the item count appends at the end.
                if (!inserted)
                {
                    // add at end
                    newPath.Add(newItemString);
                    inserted = true;
                }

                this.SetCompletePath(newPath);
            }

            return inserted;
        }

        /// <summary>
        /// Setting the internal path.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <returns>
        /// The set complete path.
        /// </returns>
        private string SetCompletePath(string[] items)
        {
            this.m_path = string.Empty;

            foreach (string item in items)
            {
                this.m_path += item;
                this.m_path += "/";
            }

            // All trailing slashes are removed, including any from empty last items. For example,
            // items "a" and "" give "a".
            this.m_path = this.m_path.TrimEnd("/".ToCharArray());
            return this.m_path;
        }

        /// <summary>
        /// Setting the internal path.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <returns>
        /// The set complete path.
        /// </returns>
        private string SetCompletePath(Collection<string> items)
        {
            string[] pathItems = new string[items.Count];
            // The collection is copied into an array so both overloads share one join routine.
            items.CopyTo(pathItems, 0);
            return this.SetCompletePath(pathItems);
        }
    }
}
