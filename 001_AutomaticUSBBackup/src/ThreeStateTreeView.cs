/*
 * Adds a third checkbox state to WinForms tree nodes, so a selection tree can show folders as
 * fully chosen, not chosen, or partly chosen. State is the node's own record. Each state change
 * also updates the built-in Checked box. Toggle is the entry point: it changes the clicked node
 * and its subtree, may push checks into siblings under a checked ancestor, and then walks up the
 * parent chain recomputing each ancestor from its children. Toggle expects the node to sit in a
 * ThreeStateTreeView, and its helpers expect every node involved to be a ThreeStateTreeNode.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace AutomaticUSBBackup
{
    // Convenience type.
    public enum CheckBoxState
    {
        /// <summary>
        /// The values are bit flags. Checked is 0x04 | 0x02 = 6, so it contains the Indeterminate
        /// bit, and OR-ing Checked nodes together stays Checked.
        /// </summary>
        Unchecked = 0x01,
        Indeterminate = 0x02,
        Checked = 0x04 | Indeterminate //automatically include Indeterminate in checked values
    }

    public class ThreeStateTreeNode : TreeNode
    {
        /// <summary>
        /// Starts as Unchecked, which matches the DefaultValue declared on State.
        /// </summary>
        private CheckBoxState mState = CheckBoxState.Unchecked;

        public static ImageList indeterminateList;
        public static ImageList checkedList;

        public ThreeStateTreeNode()
            : base()
        {
            CommonConstructor();
        }

        public ThreeStateTreeNode(string text)
            : base(text)
        {
            CommonConstructor();
        }

        public ThreeStateTreeNode(string text, ThreeStateTreeNode[] children)
            : base(text, children)
        {
            CommonConstructor();
        }

        public ThreeStateTreeNode(string text, int imageIndex, int selectedImageIndex)
            : base(text, imageIndex, selectedImageIndex)
        {
            CommonConstructor();
        }

        public ThreeStateTreeNode(string text, int imageIndex, int selectedImageIndex, ThreeStateTreeNode[] children)
            : base(text, imageIndex, selectedImageIndex, children)
        {
            CommonConstructor();
        }

        private void CommonConstructor()
        {
        }

        [TypeConverterAttribute(typeof(CheckBoxState))]
        [CategoryAttribute("Three State TreeView")]
        [DescriptionAttribute("The current state of the node's checkbox, Unchecked, Checked, or Indeterminate")]
        [Editor("Nordelia.Research.Windows.Components.CheckBoxState", typeof(CheckBoxState))]
        [DefaultValue(CheckBoxState.Unchecked)]
        public CheckBoxState State
        {
            get { return this.mState; }
            set
            {
                // Setting an equal value does nothing. The box is kept in step only when the node
                // is in a tree that shows checkboxes, and it is ticked only for Checked.
                if (this.mState != value)
                {
                    this.mState = value;
                    if (this.TreeView != null && this.TreeView.CheckBoxes)
                    {
                        this.Checked = (this.mState == CheckBoxState.Checked);
                    }
                }
            }
        }

        private bool canCheck = true;
        public bool CanCheck
        {
            get { return canCheck; }
            set { canCheck = value; }
        }

        private CheckBoxState SiblingsState
        {
            get
            {
                // A root node or an only child reports its own state without looking further.
                if (this.Parent == null || this.Parent.Nodes.Count == 1)
                {
                    return this.State;
                }

                CheckBoxState ret = new CheckBoxState();
                ThreeStateTreeNode node;

                foreach (TreeNode tn in this.Parent.Nodes)
                {
                    node = tn as ThreeStateTreeNode;
                    if (node != null)
                    {
                        // OR-ing merges the flags; for example, siblings that are all Checked keep
                        // ret at 6, and siblings that are all Unchecked keep it at 1.
                        ret |= node.State;
                    }

                    //if we find one that is indeterminate, then the parent goes back to
                    //indeterminate
                    if (ret == CheckBoxState.Indeterminate)
                    {
                        // Stops early only when the running value is exactly 2, meaning every
                        // state seen so far was Indeterminate.
                        break;
                    }
                }

                // If no sibling is a ThreeStateTreeNode, ret stays 0, which has no named value, so
                // Unchecked is returned instead.
                if (ret == new CheckBoxState())
                {
                    return CheckBoxState.Unchecked;
                }
                else
                {
                    return ret;
                }
            }
        }


        public void Toggle()
        {
            this.Toggle(this.State);
        }

        public void Toggle(CheckBoxState fromState)
        {
            ThreeStateTreeView treeView = this.TreeView as ThreeStateTreeView;

            // BeginUpdate and EndUpdate bracket all the changes below, so the tree repaints once
            // rather than once per node.
            treeView.BeginUpdate();
            // Handle which State gets set for each existing State    
            switch (fromState)
            {
                case CheckBoxState.Unchecked:
                    // Checking a node marks its descendants Indeterminate, not Checked.
                    this.State = CheckBoxState.Checked;
                    this.Checked = this.State != CheckBoxState.Unchecked;
                    MakeChildrenHaveState(CheckBoxState.Indeterminate);
                    break;                
                // Unchecking a node unchecks its whole subtree.
                case CheckBoxState.Checked:
                    this.State = CheckBoxState.Unchecked;
                    this.Checked = this.State != CheckBoxState.Unchecked;
                    MakeChildrenHaveState(CheckBoxState.Unchecked);
                    break;
                case CheckBoxState.Indeterminate:
                    // For a directory that's partially checked, now we need to recursively, all the
                    // checked parents need to have their checked state roll down into parent's sibling directories also.
                    if (HasAParentThatIsChecked())
                    {
                        MakeAllSubdirsUnderCheckedAlsoChecked();
                    }
                    this.State = CheckBoxState.Unchecked;
                    this.Checked = this.State != CheckBoxState.Unchecked;
                    MakeChildrenHaveState(CheckBoxState.Unchecked);
                    break;
            }
            // Each ancestor is recomputed from its children, so after a toggle the ancestors end
            // up Indeterminate or Unchecked here, never Checked.
            UpdateParentNodesStates();
            treeView.EndUpdate();
        }

        /// <summary>
        /// Walks up until it finds a Checked ancestor or passes the root.
        /// </summary>
        private bool HasAParentThatIsChecked()
        {
            if (this.Parent != null)
            {
                if ((Parent as ThreeStateTreeNode).State == CheckBoxState.Checked)
                    return true;
                else
                {
                    return (Parent as ThreeStateTreeNode).HasAParentThatIsChecked();
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Marks this node and all its siblings Checked, then repeats one level up until it reaches
        /// a parent already Checked. Example: A is checked, with child B and grandchild C. Toggling
        /// an Indeterminate C checks C and its siblings, then B and its siblings, and stops at A.
        /// Toggle then unchecks C, and the recompute leaves B and A Indeterminate.
        /// </summary>
        private void MakeAllSubdirsUnderCheckedAlsoChecked()
        {
            if (this.Parent != null)
            {
                foreach (TreeNode tn in this.Parent.Nodes)
                {
                    ThreeStateTreeNode node = tn as ThreeStateTreeNode;
                    node.State = CheckBoxState.Checked;
                    node.Checked = this.State != CheckBoxState.Unchecked;
                }
                if ((Parent as ThreeStateTreeNode).State != CheckBoxState.Checked)
                    (Parent as ThreeStateTreeNode).MakeAllSubdirsUnderCheckedAlsoChecked();
            }
        }

        /// <summary>
        /// Applies S to every descendant, depth first. A child with empty Text is skipped along
        /// with everything below it.
        /// </summary>
        private void MakeChildrenHaveState(CheckBoxState S)
        {
            foreach (TreeNode tn in this.Nodes)
            {
                if (tn.Text != "")
                {
                    ThreeStateTreeNode node = tn as ThreeStateTreeNode;                    
                    node.State = S;
                    node.Checked = this.State != CheckBoxState.Unchecked;
                    node.MakeChildrenHaveState(S);
                }
            }
        }

        // Propogate parent state changes back up the parent chain as appropriate
        private void UpdateParentNodesStates()
        {
            // Stops at the root, where Parent is null, or at a parent that isn't a
            // ThreeStateTreeNode.
            ThreeStateTreeNode node = this.Parent as ThreeStateTreeNode;
            
            if (node != null)
            {
                node.SetStateAccordingToChildren();
                node.UpdateParentNodesStates();
            }
        }

        // If any child is not unchecked, set this node to indeterminate,
        // otherwise set it to unchecked
        private void SetStateAccordingToChildren()
        {
            // A node with no children ends Unchecked.
            this.State = CheckBoxState.Unchecked;
            foreach (TreeNode tn in this.Nodes)
            {
                ThreeStateTreeNode node = tn as ThreeStateTreeNode;
                if (node.State != CheckBoxState.Unchecked)
                {
                    this.State = CheckBoxState.Indeterminate;
                }
            }
            // Unlike the State setter, this also ticks the box for Indeterminate, so a partly
            // selected parent is shown ticked.
            this.Checked = this.State != CheckBoxState.Unchecked;
        }

    }
}
