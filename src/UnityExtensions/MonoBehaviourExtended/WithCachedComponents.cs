/*
 * Abstract MonoBehaviour base that gives subclasses internal shortcuts for the world position, the
 * forward vector, and destroying the whole GameObject that holds the component.
 */
using UnityEngine;

namespace UnityExtensions.MonoBehaviourExtended {
	public abstract class WithCachedComponents : MonoBehaviour {
		Rigidbody _rigidbody;
		Transform _transform;
		Renderer _renderer;
		Animation _animation;
		Animator _animator;
		Camera _camera;
		Collider _collider;
		GameObject _gameObject;
		AudioSource _audio;

		internal Vector3 CurrentPosition { get { return transform.position; } }
		internal Vector3 ForwardDirection { get { return transform.forward; } }

		internal void DestroyWithGameObject() { Destroy(gameObject); }
	}
}
