/*
 * Interfaces named after Unity message methods, grouped in nested classes. MonoBehaviourInterface
 * inherits the enable and disable interfaces, so both sets can be reached through it.
 */
namespace UnityEngine {
	public class UnityObjectInterface {
		public interface IDisable {
			void OnDisable();
		}

		public interface IEnable {
			void OnEnable();
		}
	}

	public class MonoBehaviourInterface : UnityObjectInterface {
		public interface IAwake {
			void Awake();
		}

		public interface IFixedUpdate {
			void FixedUpdate();
		}

		public interface IStart {
			void Start();
		}

		public interface IUpdate {
			void Update();
		}
	}
}
