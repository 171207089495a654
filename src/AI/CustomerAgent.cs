/*
 * Adapts a NavMeshAgent and an optional Animator to the agent interface, so stopping or resuming
 * movement also switches the animator's Walking flag.
 */
using UnityEngine;
using UnityEngine.AI;

namespace AI {
	public class CustomerAgent : IAgent, IEntity {
		private readonly NavMeshAgent _agent;
		private readonly Animator _animator;
		public CustomerAgent(NavMeshAgent agent, Animator animator) {
			_agent = agent;
			_animator = animator;
		}
		
		public bool HasPath => _agent.hasPath;
		public bool EnabledAgent {
			get => _agent.enabled;
			set => _agent.enabled = value;
		}
		public bool SetDestination(Vector3 target) {
			return _agent.SetDestination(target);
		}
		public bool IsStopped {
			get => _agent.isStopped;
			set {
				// Unity only accepts isStopped on an enabled agent, so it is skipped when
				// disabled; the animator is updated either way.
				if (_agent.enabled) {
					_agent.isStopped = value;
				}
				if (_animator != null) {
					_animator.SetBool("Walking", !value);
				}
			}
		}
	}
}
