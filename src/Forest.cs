/*
 * Holds event trees and a separate flat list of nodes in a serialized asset, each list filled by
 * its own Add method. Init replaces both with empty lists and must run on a fresh asset before
 * adding, since the constructor leaves them unset.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = System.Object;

namespace MyLife
{
    //森林
    public class Forest : SerializedScriptableObject
    {
        [SerializeField]
        public List<Tree> Trees;

        [SerializeField]public List<Node> m_Nodes;

        public Forest()
        {
        }

        public void Init()
        {
            Trees = new List<Tree>();
            m_Nodes = new List<Node>();
        }

        public void AddTree(Tree tree)
        {
            if (this == null)
            {
                return;
            }

            Trees.Add(tree);
        }

        public void AddNode(Node node)
        {
            m_Nodes.Add(node);
        }
    }
}
