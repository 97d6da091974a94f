using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// Life events: the trees of Resources/Events/Forest fired by tag and shown as dialogs that
    /// the player answers option by option.
    /// </summary>
    public class EventTimeline : MonoSingleton<EventTimeline>
    {
        private Person m_Me;
        private Forest m_Forest;

        public void SetMe(Person me)
        {
            m_Me = me;
        }

        /// <summary>
        /// One roll in [0, 100) (or the chances' sum when larger) picks among the tag's trees whose
        /// root conditions pass, each taking its Chance; true when an event was shown.
        /// </summary>
        public bool RandomForEvent(string tag, DialogObj after = null)
        {
            return Fire(tag, after, false);
        }

        /// <summary>
        /// Shows one of the tag's trees whose root conditions pass, picked by their chances.
        /// </summary>
        public bool MustRandomForEvent(string tag, DialogObj after)
        {
            return Fire(tag, after, true);
        }

        private bool Fire(string tag, DialogObj after, bool must)
        {
            var condition = new Condition(m_Me);
            var trees = GetForest().Trees
                .Where(tree => tree.Tags.Contains(tag) && condition.CheckConditions(tree.Root.Data.Conditions)).ToList();
            int total = trees.Sum(tree => tree.Root.Data.Chance);
            double roll = MersenneTwister.MT19937.Real2() * (must ? total : System.Math.Max(total, 100));
            foreach (var tree in trees)
            {
                roll -= tree.Root.Data.Chance;
                if (roll < 0)
                {
                    Show(tree.Root, after, null);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Queues the node's dialog (right after `after` when given), then applies its effects and
        /// writes its content to the history in the first person.
        /// </summary>
        private void Show(Node node, DialogObj after, string title)
        {
            var data = node.Data;
            title = string.IsNullOrEmpty(data.Title) ? title : data.Title;
            var content = Localization.L.GetString(data.Content);
            var dialogObj = LovePanel.NewDialog(Localization.L.GetString("事件"), Localization.L.GetString(title), content);
            var current = new DialogObj(dialogObj, AnimType.Scale);
            var container = dialogObj.transform.Find("Dialog/OptionContainer");

            var condition = new Condition(m_Me);
            var children = node.Children.Where(child => condition.CheckConditions(child.Data.Conditions)).ToList();
            foreach (var child in children)
            {
                LovePanel.AddOption(container, child.Data.Option, () =>
                {
                    Destroy(dialogObj);
                    Show(child, current, title);
                });
            }

            if (children.Count == 0)
            {
                LovePanel.AddOption(container, "确定", () => Destroy(dialogObj));
            }

            if (after == null)
            {
                MonoSingleton<Dialog>.Instance().AddLast(current);
            }
            else
            {
                MonoSingleton<Dialog>.Instance().AddAfter(after, current);
            }

            if (data.Effects != null)
            {
                data.Effects.ForEach(effect => effect.Invoke(null));
            }

            MonoSingleton<HistoryRecord>.Instance().Append(content.Replace("你", "我"));
        }

        private Forest GetForest()
        {
            if (m_Forest == null)
            {
                m_Forest = ScriptableObject.CreateInstance<Forest>();
                m_Forest.Init();
                foreach (var root in Resources.Load<ForestData>("Events/Forest").Trees)
                {
                    var tree = ScriptableObject.CreateInstance<Tree>();
                    tree.Init();
                    tree.Tags.AddRange(root.Tags);
                    tree.SetRoot(AddNode(tree, root));
                    m_Forest.AddTree(tree);
                }
            }

            return m_Forest;
        }

        private Node AddNode(Tree tree, ForestData.NodeData data)
        {
            var node = new Node(data);
            tree.AddNode(node);
            m_Forest.AddNode(node);
            if (data.Children != null)
            {
                data.Children.ForEach(child => node.AddChildNode(AddNode(tree, child)));
            }

            return node;
        }
    }

    /// <summary>
    /// JSON form of the event forest: each tree is its root node, with the tree's Tags, each node
    /// an Event with its Children nested.
    /// </summary>
    public class ForestData : ScriptableObject
    {
        public List<NodeData> Trees;

        public class NodeData : Event
        {
            public List<string> Tags;
            public List<NodeData> Children;
        }
    }
}
