/*
 * Runs a quest as a list of nodes over the player's container. Start initializes every node and
 * advances to the first quest node, running each logic node before it at once. A quest node stays
 * enabled until it raises Processed; the handler then disables it and advances past it in the same
 * way. The quest is over when the index passes the last node.
 */
using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Quests.Logic
{
    public abstract class QuestElement
    {
        protected abstract void OnInitialize(IObjectContainer p_playerContainer);

        internal void Initialize(IObjectContainer p_playerContainer) => OnInitialize(p_playerContainer);
    }

    /// <summary>A step the player works on: enabled until it publishes that it is done, then disabled.</summary>
    public abstract class QuestNode : QuestElement
    {
        internal event Action Processed;

        protected virtual void OnEnabled(IObjectContainer p_playerContainer) { }
        protected virtual void OnDisabled(IObjectContainer p_playerContainer) { }
        public abstract string GetObjectiveText();
        protected abstract string SaveRegisterGuid();

        protected void PublishOnProcess() => Processed?.Invoke();

        internal void Enable(IObjectContainer p_playerContainer) => OnEnabled(p_playerContainer);
        internal void Disable(IObjectContainer p_playerContainer) => OnDisabled(p_playerContainer);
    }

    /// <summary>A step that does its work at once and lets the quest go on.</summary>
    public abstract class LogicNode : QuestElement
    {
        protected abstract void OnExecute(IObjectContainer p_playerContainer);

        internal void Execute(IObjectContainer p_playerContainer) => OnExecute(p_playerContainer);
    }

    /// <summary>Runs its nodes in order for the player.</summary>
    public class Quest
    {
        private readonly QuestElement[] _nodes;
        private IObjectContainer _player;
        /// <summary>
        /// Index of the node being worked on; it equals the node count once the quest is over.
        /// </summary>
        private int _current;

        public Quest(params QuestElement[] p_nodes) => _nodes = p_nodes;

        /// <summary>
        /// Null once the quest is over; it is also null while Proceed is running a logic node.
        /// </summary>
        public QuestNode CurrentNode => _current < _nodes.Length ? _nodes[_current] as QuestNode : null;
        public string ObjectiveText => CurrentNode?.GetObjectiveText();

        public void Start(IObjectContainer p_playerContainer)
        {
            _player = p_playerContainer;
            foreach (QuestElement node in _nodes)
            {
                node.Initialize(p_playerContainer);
            }
            Proceed();
        }

        private void Proceed()
        {
            // Logic nodes run one after another until a quest node is reached or the list ends.
            for (; _current < _nodes.Length; _current++)
            {
                if (_nodes[_current] is QuestNode questNode)
                {
                    // Subscribes before enabling, so a node that reports done during Enable is
                    // still handled.
                    questNode.Processed += ProcessedHandler;
                    questNode.Enable(_player);
                    return;
                }
                ((LogicNode)_nodes[_current]).Execute(_player);
            }
        }

        /// <summary>
        /// For the host's quest, Anna's node at index 0 reports done; it is disabled, the index
        /// moves to 1, the switch node runs, and the index ends at 2.
        /// </summary>
        private void ProcessedHandler()
        {
            QuestNode questNode = CurrentNode;
            questNode.Processed -= ProcessedHandler;
            questNode.Disable(_player);
            _current++;
            Proceed();
        }
    }
}
