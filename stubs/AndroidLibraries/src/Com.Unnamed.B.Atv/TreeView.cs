// Stand-in for the tree view library (Com.Unnamed.B.Atv.Model, .View): TreeNode holds a value, its
// children and a view holder that makes the node's view; AndroidTreeView lays the nodes out as
// nested views, a tap on a node calls its click listener and opens or closes its children.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;
using AView = Android.Views.View;
using AViewStates = Android.Views.ViewStates;

namespace Com.Unnamed.B.Atv.Model
{
    public class TreeNode : Java.Lang.Object
    {
        private readonly List<TreeNode> children = new List<TreeNode>();
        private int lastId;

        public TreeNode(Java.Lang.Object value) { Value = value; }

        /// <summary>A new root (a node with no value that is never shown).</summary>
        public static TreeNode InvokeRoot() => new TreeNode(null);

        public Java.Lang.Object Value { get; }

        public int Id { get; private set; }

        public TreeNode Parent { get; private set; }

        public IList<TreeNode> Children => children.ToList();

        public bool IsRoot => Parent == null;

        public bool IsLeaf => children.Count == 0;

        public bool IsExpanded { get; internal set; }

        public int Level => Parent == null ? 0 : Parent.Level + 1;

        /// <summary>The ids from the top node down, joined by ':'.</summary>
        public string Path => Parent == null || Parent.IsRoot ? Id.ToString() : Parent.Path + ":" + Id;

        public BaseNodeViewHolder ViewHolder { get; private set; }

        public ITreeNodeClickListener ClickListener { get; private set; }

        public TreeNode SetViewHolder(BaseNodeViewHolder viewHolder)
        {
            ViewHolder = viewHolder;
            if (viewHolder != null) viewHolder.Node = this;
            return this;
        }

        public TreeNode SetClickListener(ITreeNodeClickListener listener)
        {
            ClickListener = listener;
            return this;
        }

        public TreeNode AddChild(TreeNode child)
        {
            child.Parent = this;
            child.Id = ++lastId;
            children.Add(child);
            return this;
        }

        public interface ITreeNodeClickListener
        {
            void OnClick(TreeNode node, Java.Lang.Object value);
        }

        /// <summary>Makes a node's view; the tree asks it once, the first time the node is shown.</summary>
        public abstract class BaseNodeViewHolder : Java.Lang.Object
        {
            private AView view;

            protected BaseNodeViewHolder(Context context) { Context = context; }

            public Context Context { get; }

            public TreeNode Node { get; internal set; }

            public global::Com.Unnamed.B.Atv.View.AndroidTreeView TreeView { get; internal set; }

            public AView View => view ??= CreateNodeView(Node, Node.Value);

            public abstract AView CreateNodeView(TreeNode node, Java.Lang.Object value);

            /// <summary>Told when the node opens (true) or closes (false).</summary>
            public virtual void Toggle(bool active) { }
        }
    }
}

namespace Com.Unnamed.B.Atv.View
{
    using Com.Unnamed.B.Atv.Model;

    public class AndroidTreeView : Java.Lang.Object
    {
        private readonly Context context;
        private readonly TreeNode root;
        private readonly Dictionary<TreeNode, LinearLayout> childLayouts = new Dictionary<TreeNode, LinearLayout>();
        private LinearLayout view;
        private TreeNode.ITreeNodeClickListener defaultListener;

        public AndroidTreeView(Context context, TreeNode root)
        {
            this.context = context;
            this.root = root;
        }

        /// <summary>The tree's view: the top nodes, each followed by its (closed) children.</summary>
        public AView View
        {
            get
            {
                if (view != null) return view;
                view = new LinearLayout(context) { Orientation = Orientation.Vertical };
                foreach (var node in root.Children) AddNode(view, node);
                return view;
            }
        }

        public void SetDefaultNodeClickListener(TreeNode.ITreeNodeClickListener listener) => defaultListener = listener;

        private void AddNode(LinearLayout parent, TreeNode node)
        {
            var holder = node.ViewHolder;
            holder.TreeView = this;
            var box = new LinearLayout(context) { Orientation = Orientation.Vertical };
            var nodeView = holder.View;
            box.AddView(nodeView);
            var childBox = new LinearLayout(context) { Orientation = Orientation.Vertical, Visibility = node.IsExpanded ? AViewStates.Visible : AViewStates.Gone };
            box.AddView(childBox);
            childLayouts[node] = childBox;
            foreach (var child in node.Children) AddNode(childBox, child);
            nodeView.Click += (s, e) =>
            {
                var listener = node.ClickListener ?? defaultListener;
                listener?.OnClick(node, node.Value);
                if (!node.IsLeaf) ToggleNode(node);
            };
            parent.AddView(box);
        }

        public void ToggleNode(TreeNode node)
        {
            if (node.IsExpanded) CollapseNode(node); else ExpandNode(node);
        }

        public void ExpandNode(TreeNode node) => SetExpanded(node, true);

        public void CollapseNode(TreeNode node) => SetExpanded(node, false);

        private void SetExpanded(TreeNode node, bool expanded)
        {
            node.IsExpanded = expanded;
            if (childLayouts.TryGetValue(node, out var box)) box.Visibility = expanded ? AViewStates.Visible : AViewStates.Gone;
            node.ViewHolder?.Toggle(expanded);
        }
    }
}
