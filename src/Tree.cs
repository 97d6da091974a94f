/*
 * Stores one event tree as a serialized asset: Tags, a Root node and a flat Nodes list that
 * RemoveNode and RemoveAll work through. Nodes carry an Event in Data and link to each other
 * through Parent and Children, which AddChildNode keeps in step. Init must run on a fresh asset
 * before AddNode, since the constructor leaves the lists unset.
 */
using System;
using System.Collections.Generic;
using MyLife;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MyLife
{
    //事件树
    public class Tree : SerializedScriptableObject
    {
        
        [SerializeField]
        public List<string> Tags;
        
        /// <summary>
        /// 根
        /// </summary>
        [SerializeField] public Node Root;

        /// <summary>
        /// 节点列表
        /// </summary>
        [SerializeField] public List<Node> Nodes;

        public Tree()
        {
        }

        public void Init()
        {
            Root = null;
            Nodes = new List<Node>();
            Tags = new List<string>();
        }

        /// <summary>
        /// 设置根节点
        /// </summary>
        /// <param name="node"></param>
        public void SetRoot(Node node)
        {
            // SetRoot does not add the node to Nodes; a root that should be listed needs a
            // separate AddNode call.
            Root = node;
        }

        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="node"></param>
        public void AddNode(Node node)
        {
            Nodes.Add(node);
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="node"></param>
        public void RemoveNode(Node node)
        {
            // Removal drops the node from Nodes and from its parent's Children only; its own
            // Parent field and its children are left as they were.
            Nodes.Remove(node);
            if (node.Parent != null)
            {
                node.Parent.RemoveChildNode(node);
            }
        }

        /// <summary>
        /// 删除全部节点
        /// </summary>
        public void RemoveAll()
        {
            // Looping over a copy lets RemoveNode change Nodes while the loop runs.
            foreach (var node in new List<Node>(Nodes))
            {
                RemoveNode(node);
            }
        }
    }

//节点
    public class Node
    {
        [SerializeField] public Node Parent;

        [SerializeField] public Event Data;

        [SerializeField] public List<Node> Children;


        public Node(Event data)
        {
            Parent = null;
            Data = data;
            Children = new List<Node>();
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="node"></param>
        public void AddChildNode(Node node)
        {
            // The Contains check keeps duplicates out of Children. When a node is added, its
            // Parent is set to this node, and any previous parent's Children list is not touched.
            if (!Children.Contains(node))
            {
                Children.Add(node);
                node.Parent = this;
            }
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="nodes"></param>
        public void AddChildNodes(List<Node> nodes)
        {
            foreach (var node in nodes)
            {
                AddChildNode(node);
            }
        }

        /// <summary>
        /// 删除子节点
        /// </summary>
        /// <param name="node"></param>
        public void RemoveChildNode(Node node)
        {
            Children.Remove(node);
        }
    }
}
